// Stand-in for Xamarin.Android's Android.Net: the members this project calls, plus the device's
// side. Every registered callback hears every network; requests are not matched.
using System.Collections.Generic;

namespace Android.Net
{
    /// <summary>Network transports, with Android's values.</summary>
    public enum TransportType
    {
        Cellular = 0,
        Wifi = 1,
        Ethernet = 3
    }

    /// <summary>Network capabilities, with Android's values.</summary>
    public enum NetCapability
    {
        Internet = 12
    }

    /// <summary>Legacy network types, with Android's values.</summary>
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1
    }

    /// <summary>A wrapper for a network; wrappers of the same network id are Java-equal.</summary>
    public class Network : Java.Lang.Object
    {
        internal readonly int NetId;

        internal Network(int netId)
        {
            NetId = netId;
        }

        public override bool Equals(Java.Lang.Object obj)
        {
            var other = obj as Network;
            return other != null && other.NetId == NetId;
        }
    }

    /// <summary>The transports a network runs over.</summary>
    public class NetworkCapabilities : Java.Lang.Object
    {
        private readonly TransportType[] _transports;

        internal NetworkCapabilities(TransportType[] transports)
        {
            _transports = transports;
        }

        public bool HasTransport(TransportType transportType)
        {
            return System.Array.IndexOf(_transports, transportType) >= 0;
        }
    }

    /// <summary>Legacy state of one network type.</summary>
    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool isAvailable, bool isConnected)
        {
            IsAvailable = isAvailable;
            IsConnected = isConnected;
        }

        public bool IsAvailable { get; }

        public bool IsConnected { get; }
    }

    /// <summary>Which networks a callback asks for.</summary>
    public class NetworkRequest : Java.Lang.Object
    {
        /// <summary>Builds a request.</summary>
        public class Builder : Java.Lang.Object
        {
            public Builder AddCapability(NetCapability capability)
            {
                return this;
            }

            public Builder AddTransportType(TransportType transportType)
            {
                return this;
            }

            public NetworkRequest Build()
            {
                return new NetworkRequest();
            }
        }
    }

    /// <summary>
    /// The device's networks: tells registered callbacks of each change, each call with a new
    /// Network wrapper, and answers capability and legacy state queries.
    /// </summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        private readonly Dictionary<int, NetworkCapabilities> _networks = new Dictionary<int, NetworkCapabilities>();
        private readonly Dictionary<ConnectivityType, NetworkInfo> _networkInfos = new Dictionary<ConnectivityType, NetworkInfo>();
        private readonly List<NetworkCallback> _callbacks = new List<NetworkCallback>();

        /// <summary>Hears network changes.</summary>
        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network)
            {
            }

            public virtual void OnCapabilitiesChanged(Network network, NetworkCapabilities networkCapabilities)
            {
            }

            public virtual void OnLost(Network network)
            {
            }
        }

        public NetworkCapabilities GetNetworkCapabilities(Network network)
        {
            return _networks.GetValueOrDefault(network.NetId);
        }

        public NetworkInfo GetNetworkInfo(ConnectivityType networkType)
        {
            return _networkInfos.GetValueOrDefault(networkType);
        }

        public void RegisterNetworkCallback(NetworkRequest request, NetworkCallback networkCallback)
        {
            _callbacks.Add(networkCallback);
        }

        /// <summary>Device side: brings network netId up over these transports, or changes them.</summary>
        public void SetNetworkTransports(int netId, params TransportType[] transports)
        {
            var isNew = !_networks.ContainsKey(netId);
            var networkCapabilities = new NetworkCapabilities(transports);
            _networks[netId] = networkCapabilities;
            foreach (var networkCallback in _callbacks)
            {
                if (isNew)
                {
                    networkCallback.OnAvailable(new Network(netId));
                }

                networkCallback.OnCapabilitiesChanged(new Network(netId), networkCapabilities);
            }
        }

        /// <summary>Device side: loses network netId.</summary>
        public void LoseNetwork(int netId)
        {
            if (_networks.Remove(netId))
            {
                foreach (var networkCallback in _callbacks)
                {
                    networkCallback.OnLost(new Network(netId));
                }
            }
        }

        /// <summary>Device side: sets the legacy state of a network type.</summary>
        public void SetNetworkInfo(ConnectivityType networkType, bool isAvailable, bool isConnected)
        {
            _networkInfos[networkType] = new NetworkInfo(isAvailable, isConnected);
        }
    }
}

namespace Android.Net.Wifi
{
    /// <summary>Wi-Fi broadcast action names.</summary>
    public static class WifiManager
    {
        public const string WifiStateChangedAction = "android.net.wifi.WIFI_STATE_CHANGED";
        public const string NetworkStateChangedAction = "android.net.wifi.STATE_CHANGE";
        public const string SupplicantConnectionChangeAction = "android.net.wifi.supplicant.CONNECTION_CHANGE";
    }
}
