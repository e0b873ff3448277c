/*
 * Registers the Android network services with the MvvmCross container when the plugin loads. Most
 * are built lazily on first resolve, while the reachability service is created at once, so
 * monitoring starts immediately.
 */
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using QuasaDex.Network.Core.BasicAuth;
using QuasaDex.Network.Core.DataTransferMonitor;
using QuasaDex.Network.Core.Http;
using QuasaDex.Network.Core.Reachability;
using QuasaDex.Network.Droid.Reachability;

namespace QuasaDex.Network.Droid
{

    public class Plugin : IMvxPlugin
    {

        public void Load()
        {
            // The Android globals must already be registered, because their application context
            // feeds the reachability service.
            var globals = Mvx.Resolve<MvvmCross.Platform.Droid.IMvxAndroidGlobals>();
                
            Mvx.RegisterType<INMDefaultHttpClientFactory, NMDefaultHttpClientFactory>();
            Mvx.LazyConstructAndRegisterSingleton<INMHttpClientPool, NMHttpClientPool>();
            Mvx.LazyConstructAndRegisterSingleton<INMDataTransferMonitorService, NMDataTransferMonitorService>();
            Mvx.RegisterSingleton<INMReachabilityService>(new NMReachabilityService(globals.ApplicationContext));
            Mvx.LazyConstructAndRegisterSingleton<INMBasicAuthService, NMBasicAuthService>();
        }
    }
}
