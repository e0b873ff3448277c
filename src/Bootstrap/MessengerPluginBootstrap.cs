/*
 * Empty MvvmCross bootstrap action whose generic argument names the Messenger PluginLoader.
 */
using MvvmCross.Platform.Plugins;

namespace QuasaDex.Network.Droid.Bootstrap
{
    using MvvmCross.Plugins.Messenger;

    public class MessengerPluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
