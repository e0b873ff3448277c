/*
 * Runs the plug-in against the stub device. It registers itself as the Android globals, loads the
 * messenger and the plug-in, and prints every reachability message. It then turns each argument
 * into a device network change and prints the resulting state. "lost:N" drops network N, and
 * "name:N" with a TransportType name in any case brings N up over that transport or changes it.
 * Anything else is skipped.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;
using MvvmCross.Plugins.Messenger;
using QuasaDex.Network.Core.Reachability;
using QuasaDex.Network.Droid;
using QuasaDex.Network.Droid.Bootstrap;

namespace QuasaDex.Network.Example
{
    /// <summary>
    /// The host: loads the plug-in as an app's MvvmCross setup does, then plays the device, applying
    /// the network events of its command line.
    /// </summary>
    public class Program : IMvxAndroidGlobals
    {
        public Context ApplicationContext
        {
            get { return Application.Context; }
        }

        public static async Task Main(string[] args)
        {
            // Registered first, so anything that resolves IMvxAndroidGlobals during loading finds
            // it.
            Mvx.RegisterSingleton<IMvxAndroidGlobals>(new Program());
            // The messenger must be registered before the subscription below resolves it.
            new MessengerPluginBootstrap().Run();
            new Plugin().Load();
            Mvx.Resolve<IMvxMessenger>().Subscribe<NMReachabilityChangedMessage>(message =>
                Console.WriteLine("  message: connected={0} type={1}", message.IsConnected, message.ConnectedNetworkType));

            var connectivityManager = (ConnectivityManager) Application.Context.GetSystemService(Context.ConnectivityService);
            var reachability = Mvx.Resolve<INMReachabilityService>();
            foreach (var arg in args)
            {
                var parts = arg.Split(':');
                int netId = 0;
                TransportType transportType;
                // "wifi:1" gives two parts and netId 1; "wifi" alone or "wifi:x" gives isEvent
                // false and falls to the skip branch.
                var isEvent = parts.Length == 2 && int.TryParse(parts[1], out netId);
                if (isEvent && parts[0] == "lost")
                {
                    connectivityManager.LoseNetwork(netId);
                }
                else if (isEvent && Enum.TryParse(parts[0], true, out transportType))
                {
                    connectivityManager.SetNetworkTransports(netId, transportType);
                }
                else
                {
                    Console.WriteLine("{0}: not an event, skipped", arg);
                    continue;
                }

                // The looper runs posted actions in order, so once this marker runs, every action
                // queued before it has run, and any messages for this event print ahead of its
                // state line.
                var drained = new ManualResetEventSlim();
                new Handler(Looper.MainLooper).Post(drained.Set);
                drained.Wait();
                Console.WriteLine("{0}: connected={1} type={2}", arg,
                    await reachability.IsInternetConnectionAvailableAsync(), await reachability.GetConnectedNetworkTypeAsync());
            }
        }
    }
}
