// Stand-in for MvvmCross 5's plug-in types and Android globals: the members this project calls.
using Android.Content;

namespace MvvmCross.Platform.Plugins
{
    /// <summary>A plug-in that registers its services when loaded.</summary>
    public interface IMvxPlugin
    {
        void Load();
    }

    /// <summary>Loads a plug-in into the container.</summary>
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    /// <summary>A bootstrap step of the app's setup that loads the plug-in TPlugin.</summary>
    public class MvxPluginBootstrapAction<TPlugin> where TPlugin : IMvxPluginLoader, new()
    {
        public virtual void Run()
        {
            new TPlugin().EnsureLoaded();
        }
    }
}

namespace MvvmCross.Platform.Droid
{
    /// <summary>What the app's Android setup hands to plug-ins.</summary>
    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }
    }
}
