// Stand-in for Xamarin.Android's Android.Content and Android.App: the members this project calls.
using System;
using Android.Content;
using Android.Net;

namespace Android.Content
{
    /// <summary>The device as an app sees it: hands out its system services.</summary>
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";

        private readonly ConnectivityManager _connectivityManager = new ConnectivityManager();

        public Java.Lang.Object GetSystemService(string name)
        {
            return name == ConnectivityService ? _connectivityManager : null;
        }
    }

    /// <summary>A broadcast that a receiver is handed.</summary>
    public class Intent : Java.Lang.Object
    {
    }

    /// <summary>Receives broadcasts.</summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>Declares a broadcast receiver in the manifest.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Exported { get; set; }
    }
}

namespace Android.App
{
    /// <summary>Declares the broadcasts a receiver takes.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
        }

        public int Priority { get; set; }
    }

    /// <summary>The running app; Context is its device, replaced by a host or test for a new one.</summary>
    public class Application
    {
        public static Context Context { get; set; } = new Context();
    }
}
