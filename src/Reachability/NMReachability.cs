/*
 * Keeps NMReachabilityService's connected flag and network type current across Android versions.
 * The service is built with the application context. Before Lollipop it reads the initial state
 * directly; from Lollipop on it registers NMReachabilityServiceNetworkCallbacks for
 * Internet-capable Wi-Fi or cellular networks. Before Lollipop, updates arrive instead through the
 * broadcast receiver, which resolves the registered service from MvvmCross and writes fresh values
 * into it. On later versions the receiver returns at once. Callers read the cached state through
 * the async methods.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using MvvmCross.Platform;
using QuasaDex.Network.Core.Reachability;

namespace QuasaDex.Network.Droid.Reachability
{
    /// <summary>
    /// Exported=true lets broadcasts from outside the app, including system ones, reach this
    /// receiver.
    /// </summary>
    [BroadcastReceiver(Exported=true)]
    [IntentFilter(
        new []
        {
            ConnectivityManager.ConnectivityAction, 
            global::Android.Net.Wifi.WifiManager.WifiStateChangedAction, 
            global::Android.Net.Wifi.WifiManager.NetworkStateChangedAction, 
            global::Android.Net.Wifi.WifiManager.SupplicantConnectionChangeAction
        },
        Priority = 996 // Priority just below system events
    )]
    public class NMConnectivityChangedBroadcastReceiver : BroadcastReceiver
    {

        public override void OnReceive(Context context, Intent intent)
        {
            // NMReachabilityServiceNetworkCallbacks handles connectivity change on Lolipop+
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                return;
            }

            // The service is resolved on each broadcast, so a broadcast that arrives before the
            // plugin has registered it only logs an error.
            var reachabilityMonitoringService = GetReachabilityMonitoringService();
            if (reachabilityMonitoringService != null)
            {
                reachabilityMonitoringService.IsConnected = IsConnected(context);
                reachabilityMonitoringService.ConnectedNetworkType = GetConnectedNetworkType(context);
            }
            else
            {
                Mvx.Error("Could not resolve ReachabilityMonitoringService for updating connectivity information");
            }
        }
        
        // Reads the per-type NetworkInfo. Either Wi-Fi or mobile being both available and
        // connected counts, and a missing info object counts as not connected.
        public static bool IsConnected(Context context)
        {
            var connectivityManager = (ConnectivityManager) context.GetSystemService(Context.ConnectivityService);
            var wifiInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Wifi);
            var mobileInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Mobile);

            return ((wifiInfo != null) && wifiInfo.IsAvailable && wifiInfo.IsConnected) ||
                ((mobileInfo != null) && mobileInfo.IsAvailable && mobileInfo.IsConnected);
        }
        
        public static NMConnectedNetworkType GetConnectedNetworkType(Context context)
        {
            var connectivityManager = (ConnectivityManager) context.GetSystemService(Context.ConnectivityService);
            var wifiInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Wifi);
            var mobileInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Mobile);

            // Wi-Fi is tested first, so with both up the reported type is Wifi.
            if ((wifiInfo != null) && wifiInfo.IsAvailable && wifiInfo.IsConnected)
            {
                return NMConnectedNetworkType.Wifi;
            }

            if ((mobileInfo != null) && mobileInfo.IsAvailable && mobileInfo.IsConnected)
            {
                return NMConnectedNetworkType.Mobile;
            }

            return NMConnectedNetworkType.None;
        }
        
        private NMReachabilityService GetReachabilityMonitoringService()
        {
            INMReachabilityService result;
            if (!Mvx.TryResolve(out result))
            {
                return null;
            }

            // A registered INMReachabilityService of a different class also yields null here.
            return result as NMReachabilityService;
        }
    }
    
    public class NMReachabilityService : AbstractNMReachabilityService
    {
        private NMReachabilityServiceNetworkCallbacks _networkCallbacks = null;

        public NMReachabilityService(Context applicationContext)
        {
            StartMonitoringReachabilityChanges(applicationContext);
        }

        /// <summary>
        /// Answers from the cached flag without probing the network, so the value is only as fresh
        /// as the last callback or broadcast.
        /// </summary>
        public override Task<bool> IsInternetConnectionAvailableAsync()
        {
            return Task.FromResult(IsConnected);
        }
        
        public override Task<NMConnectedNetworkType> GetConnectedNetworkTypeAsync()
        {
            return Task.FromResult(ConnectedNetworkType);
        }

        protected override void RunOnMainThread(Action callback)
        {
            // Posting to the main looper defers the callback. Exceptions it throws are logged as a
            // warning instead of propagating on the UI thread.
            var handler = new Handler(Looper.MainLooper); 
            handler.Post(() =>
            {
                try
                {
                    callback();
                }
                catch (Exception exception)
                {
                    Mvx.Warning("Uncaught exception masked in NMReachabilityService: {0}", exception);
                }   
            });            
        }
        
        private void StartMonitoringReachabilityChanges(Context applicationContext)
        {
            InitializeConnectivityState(applicationContext);
            RegisterForNetworkCallbacks(applicationContext);

            // IsStarted is set only after the initial state is read and any callbacks are
            // registered.
            IsStarted = true;
        }
        
        private void InitializeConnectivityState(Context context)
        {
            // subsequent connectivity changes handled with version dependent callbacks
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                // Needed only before Lollipop; later versions keep the base class's state until
                // the network callbacks first report.
                IsConnected = NMConnectivityChangedBroadcastReceiver.IsConnected(context);
                ConnectedNetworkType = NMConnectivityChangedBroadcastReceiver.GetConnectedNetworkType(context);
            }
        }
        
        private void RegisterForNetworkCallbacks(Context context)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                return;
            }

            // Kept in a field so the service holds a reference to the registered callback object.
            _networkCallbacks = new NMReachabilityServiceNetworkCallbacks(this);

            var connectivityManager = (ConnectivityManager) context.GetSystemService(Context.ConnectivityService);
            // Asks for networks with Internet capability; listing two transport types lets a
            // network with either Wi-Fi or cellular transport match.
            var builder = new NetworkRequest.Builder()
                .AddCapability(NetCapability.Internet)
                .AddTransportType(TransportType.Wifi)
                .AddTransportType(TransportType.Cellular);

            var networkRequest = builder.Build();
            connectivityManager.RegisterNetworkCallback(networkRequest, _networkCallbacks);
        }
    }
}
