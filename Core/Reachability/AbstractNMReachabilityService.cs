/*
 * Keeps the last known connection state in two properties that a platform subclass sets. Each
 * setter publishes only on a real change, and only after the subclass marks the service started.
 * The message reads both fields when it is built, so it carries the whole current state. Delivery
 * goes through the subclass's main-thread hook.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuasaDex.Network.Core.Reachability
{
    /// <summary>
    /// Holds the connectivity state; once started, publishes each change of it on the Messenger
    /// through the platform's main thread.
    /// </summary>
    public abstract class AbstractNMReachabilityService : INMReachabilityService
    {
        private bool _isConnected;
        private NMConnectedNetworkType _connectedNetworkType;

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                // Setting the value it already holds publishes nothing.
                if (_isConnected != value)
                {
                    _isConnected = value;
                    PublishReachabilityChanged();
                }
            }
        }

        public NMConnectedNetworkType ConnectedNetworkType
        {
            get { return _connectedNetworkType; }
            set
            {
                if (_connectedNetworkType != value)
                {
                    _connectedNetworkType = value;
                    PublishReachabilityChanged();
                }
            }
        }

        /// <summary>
        /// While this is false, changes are stored but not published, so a subclass can seed its
        /// initial state silently.
        /// </summary>
        public bool IsStarted { get; protected set; }

        public abstract Task<bool> IsInternetConnectionAvailableAsync();

        public abstract Task<NMConnectedNetworkType> GetConnectedNetworkTypeAsync();

        protected abstract void RunOnMainThread(Action callback);

        private void PublishReachabilityChanged()
        {
            if (!IsStarted)
            {
                return;
            }

            var message = new NMReachabilityChangedMessage(this, _isConnected, _connectedNetworkType);
            // The message is built on the calling thread; the messenger is resolved only when the
            // main thread runs the action.
            RunOnMainThread(() => Mvx.Resolve<IMvxMessenger>().Publish(message));
        }
    }
}
