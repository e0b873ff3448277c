/*
 * Resets the static stub device and container for each test. Start sets the Android version, gives
 * the app a new Context with its own ConnectivityManager, clears the container and registers the
 * globals, then returns that manager for the test to drive. LoadPlugin belongs after Start.
 */
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;
using QuasaDex.Network.Droid;
using QuasaDex.Network.Droid.Bootstrap;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuasaDex.Network.Tests
{
    /// <summary>
    /// Plays a new device and the app's setup for each test: the container and device are static.
    /// </summary>
    internal class Device : IMvxAndroidGlobals
    {
        public Context ApplicationContext
        {
            get { return Application.Context; }
        }

        public static ConnectivityManager Start(BuildVersionCodes sdkInt)
        {
            Build.VERSION.SdkInt = sdkInt;
            // A new Context brings a new ConnectivityManager, so callbacks registered in an
            // earlier test don't hear this test's network changes.
            Application.Context = new Context();
            Mvx.Initialize();
            Mvx.RegisterSingleton<IMvxAndroidGlobals>(new Device());
            return (ConnectivityManager) Application.Context.GetSystemService(Context.ConnectivityService);
        }

        public static void LoadPlugin()
        {
            new MessengerPluginBootstrap().Run();
            new Plugin().Load();
        }

        public static void DrainMainLooper()
        {
            var drained = new ManualResetEventSlim();
            new Handler(Looper.MainLooper).Post(drained.Set);
            // The looper runs actions in order, so the marker running means all earlier posts have
            // run; the test fails after five seconds instead of hanging.
            Assert.True(drained.Wait(5000));
        }
    }
}
