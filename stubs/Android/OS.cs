// Stand-in for Xamarin.Android's Android.OS: the members this project calls; SdkInt is settable.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
    /// <summary>Android API levels.</summary>
    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21
    }

    /// <summary>The device's build; SdkInt is set by the host or test playing the device.</summary>
    public static class Build
    {
        /// <summary>The device's Android version.</summary>
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Lollipop;
        }
    }

    /// <summary>A message loop on a thread of its own that runs posted actions in order.</summary>
    public sealed class Looper
    {
        internal readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        private Looper()
        {
            _thread = new Thread(() =>
            {
                foreach (var action in Queue.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true };
            _thread.Start();
        }

        public static Looper MainLooper { get; } = new Looper();

        public bool IsCurrentThread
        {
            get { return Thread.CurrentThread == _thread; }
        }
    }

    /// <summary>Posts actions to a looper.</summary>
    public class Handler
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            _looper.Queue.Add(action);
            return true;
        }
    }
}
