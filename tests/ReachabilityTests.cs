/*
 * Drives the stub device's network changes and checks both the reachability answers and the
 * published messages. Each test starts a new device and subscribes a handler that records each
 * message and throws on the first one, so the later entries also show that a failing subscriber
 * doesn't stop delivery. The Lollipop test feeds network callbacks. The pre-Lollipop test feeds
 * legacy NetworkInfo state through the broadcast receiver, then switches the version to Lollipop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using QuasaDex.Network.Core.Reachability;
using QuasaDex.Network.Droid.Bootstrap;
using QuasaDex.Network.Droid.Reachability;
using Xunit;

namespace QuasaDex.Network.Tests
{
    /// <summary>
    /// Reachability fed by network callbacks from Lollipop on, and by broadcasts before it.
    /// </summary>
    public class ReachabilityTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so this starts empty each time.
        /// </summary>
        private readonly List<string> _heard = new List<string>();

        [Fact]
        public async Task Lollipop_CallbacksKeepBestNetworkTypeAndPublishOnMainLooper()
        {
            var connectivityManager = Device.Start(BuildVersionCodes.Lollipop);
            Device.LoadPlugin();
            var log = new StringWriter();
            // The Mvx stub writes errors and warnings to standard error, so capturing it lets the
            // log be asserted.
            Console.SetError(log);
            Subscribe();

            // Wi-Fi network 1 gives True None, then True Wifi. Cellular network 2 publishes
            // nothing, since Wifi ranks higher. Losing 1 gives True Mobile.
            connectivityManager.SetNetworkTransports(1, TransportType.Wifi);
            connectivityManager.SetNetworkTransports(2, TransportType.Cellular);
            connectivityManager.LoseNetwork(1);
            await AssertState(true, NMConnectedNetworkType.Mobile);
            // The expected messages show that the Ethernet-only network 3 doesn't keep the device
            // connected. Losing 2 gives False Mobile, then False None. Only when 3 turns Wifi do
            // True None and True Wifi follow, and losing 3 gives False Wifi, then False None.
            connectivityManager.SetNetworkTransports(3, TransportType.Ethernet);
            connectivityManager.LoseNetwork(2);
            connectivityManager.SetNetworkTransports(3, TransportType.Wifi);
            connectivityManager.LoseNetwork(3);
            await AssertState(false, NMConnectedNetworkType.None);

            Device.DrainMainLooper();
            // The first entry is also the one whose delivery threw; it is still recorded because
            // Add runs before the throw.
            Assert.Equal("True None,True Wifi,True Mobile,False Mobile,False None,True None,True Wifi,False Wifi,False None", string.Join(",", _heard));
            // The first message's exception is expected to be caught and logged as a warning
            // rather than escape the main looper.
            Assert.Contains("mvx:Warning: Uncaught exception masked in NMReachabilityService: System.InvalidOperationException", log.ToString());
        }

        [Fact]
        public async Task PreLollipop_OnReceiveLogsWithoutServiceThenRefreshesSeededStateUntilLollipop()
        {
            var connectivityManager = Device.Start(BuildVersionCodes.Kitkat);
            var log = new StringWriter();
            Console.SetError(log);
            // The receiver is built and called before the plug-in loads, so this OnReceive finds
            // no service and is expected to log an error, not throw.
            var receiver = new NMConnectivityChangedBroadcastReceiver();
            receiver.OnReceive(Application.Context, new Intent());
            Assert.Contains("mvx:Error: Could not resolve ReachabilityMonitoringService", log.ToString());

            // Wi-Fi state set before loading is expected as the initial state with no message,
            // since the heard list starts at True Mobile.
            connectivityManager.SetNetworkInfo(ConnectivityType.Wifi, true, true);
            new MessengerPluginBootstrap().Run();
            Subscribe();
            // LoadPlugin runs the messenger bootstrap again, but the loader keeps the registered
            // messenger, so the subscription above survives.
            Device.LoadPlugin();
            await AssertState(true, NMConnectedNetworkType.Wifi);

            connectivityManager.SetNetworkInfo(ConnectivityType.Wifi, true, false);
            connectivityManager.SetNetworkInfo(ConnectivityType.Mobile, true, true);
            receiver.OnReceive(Application.Context, new Intent());
            connectivityManager.SetNetworkInfo(ConnectivityType.Mobile, false, true);
            // Mobile is connected but not available, and the expected False Mobile, then False
            // None, show that it counts as disconnected.
            receiver.OnReceive(Application.Context, new Intent());
            // Once the version reads Lollipop, this broadcast is expected to change nothing,
            // though Wi-Fi is connected again.
            Build.VERSION.SdkInt = BuildVersionCodes.Lollipop;
            connectivityManager.SetNetworkInfo(ConnectivityType.Wifi, true, true);
            receiver.OnReceive(Application.Context, new Intent());

            await AssertState(false, NMConnectedNetworkType.None);
            Device.DrainMainLooper();
            Assert.Equal("True Mobile,False Mobile,False None", string.Join(",", _heard));
        }

        private void Subscribe()
        {
            Mvx.Resolve<IMvxMessenger>().Subscribe<NMReachabilityChangedMessage>(message =>
            {
                // A message heard off the main looper is recorded as a marker instead, so the
                // order checks also check the thread.
                _heard.Add(Looper.MainLooper.IsCurrentThread ? message.IsConnected + " " + message.ConnectedNetworkType : "off the main looper");
                if (_heard.Count == 1)
                {
                    // Throws only on the first message, to check that a failing subscriber is
                    // contained.
                    throw new InvalidOperationException();
                }
            });
        }

        private static async Task AssertState(bool isConnected, NMConnectedNetworkType connectedNetworkType)
        {
            var reachability = Mvx.Resolve<INMReachabilityService>();
            Assert.Equal(isConnected, await reachability.IsInternetConnectionAvailableAsync());
            Assert.Equal(connectedNetworkType, await reachability.GetConnectedNetworkTypeAsync());
        }
    }
}
