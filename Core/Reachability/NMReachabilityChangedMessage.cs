using MvvmCross.Plugins.Messenger;

namespace QuasaDex.Network.Core.Reachability
{
    /// <summary>
    /// Published on the Messenger when the connectivity state changes, carrying the new state.
    /// </summary>
    public class NMReachabilityChangedMessage : MvxMessage
    {
        public NMReachabilityChangedMessage(object sender, bool isConnected, NMConnectedNetworkType connectedNetworkType)
            : base(sender)
        {
            IsConnected = isConnected;
            ConnectedNetworkType = connectedNetworkType;
        }

        public bool IsConnected { get; private set; }

        public NMConnectedNetworkType ConnectedNetworkType { get; private set; }
    }
}
