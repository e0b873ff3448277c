/*
 * Tracks every network reported to this callback and folds them into one reachability state for
 * the shared NMReachabilityService. Each event refreshes the recorded transport type for the
 * affected network, or drops the network when it is lost. The best type is then recomputed across
 * all tracked networks. The result is written to the service as both IsConnected and
 * ConnectedNetworkType, so the service reflects the whole list rather than the last event.
 */
using System.Collections.Generic;
using Android.Net;
using QuasaDex.Network.Core.Reachability;
using QuasaDex.Network.Droid.Reachability;

namespace QuasaDex.Network.Droid
{
    public class NMReachabilityServiceNetworkCallbacks : ConnectivityManager.NetworkCallback
    {
        /// <summary>
        /// This service receives every recomputed state, and it is also the object that registers
        /// these callbacks.
        /// </summary>
        private readonly NMReachabilityService _reachabilityService;

        /// <summary>
        /// Holds one entry per tracked network, matched by Equals on the Network. Networks typed
        /// None are kept too, but they never raise the best type.
        /// </summary>
        private readonly IList<System.Tuple<global::Android.Net.Network, NMConnectedNetworkType>> _connectedNetworkTypes =
            new List<System.Tuple<global::Android.Net.Network, NMConnectedNetworkType>>();

        public NMReachabilityServiceNetworkCallbacks(NMReachabilityService reachabilityService)
        {
            _reachabilityService = reachabilityService;
        }

        public override void OnAvailable(global::Android.Net.Network network)
        {
            // network available but may not have connectivity
            base.OnAvailable(network);
            // OnAvailable carries no capabilities, so they are queried from the system. A null
            // result takes the removal branch, just as a lost network does.
            NetworkCapabilities networkCapabilities = GetCapabilitiesForNetwork(network);
            UpdateReachabilityForNetworkCapabilities(network, networkCapabilities);
        }

        public override void OnCapabilitiesChanged(global::Android.Net.Network network, NetworkCapabilities networkCapabilities)
        {
            base.OnCapabilitiesChanged(network, networkCapabilities);
            UpdateReachabilityForNetworkCapabilities(network, networkCapabilities);
        }

        public override void OnLost(global::Android.Net.Network network)
        {
            base.OnLost(network);
            // Null capabilities route into the removal branch. For example, with a Wi-Fi and a
            // cellular network tracked, losing the Wi-Fi leaves only the cellular entry and the
            // state becomes Mobile.
            UpdateReachabilityForNetworkCapabilities(network, null);
        }

        private NetworkCapabilities GetCapabilitiesForNetwork(global::Android.Net.Network network)
        {
            var connectivityManager = (ConnectivityManager) global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.ConnectivityService);
            return connectivityManager.GetNetworkCapabilities(network);
        }

        private void UpdateReachabilityForNetworkCapabilities(global::Android.Net.Network network, 
            NetworkCapabilities networkCapabilities)
        {
            if (networkCapabilities != null)
            {
                AddOrUpdateConnectedNetworkTypeForNetwork(network, GetConnectedNetworkTypeFromNetworkCapabilities(networkCapabilities));
            }
            else
            {
                RemoveConnectedNetworkTypeForNetwork(network);
            }

            var bestConnectedNetworkType = GetBestConnectedNetworkType();

            // IsConnected is derived from the best type, so a network whose transport is neither
            // Wi-Fi nor cellular counts as not connected.
            _reachabilityService.IsConnected = (bestConnectedNetworkType != NMConnectedNetworkType.None);
            _reachabilityService.ConnectedNetworkType = bestConnectedNetworkType;
        }

        private NMConnectedNetworkType GetConnectedNetworkTypeFromNetworkCapabilities(NetworkCapabilities networkCapabilities)
        {
            var connectedNetworkType = NMConnectedNetworkType.None;

            if (networkCapabilities != null)
            {
                // Wi-Fi is checked first, so a network reporting both transports is recorded as
                // Wifi.
                if (networkCapabilities.HasTransport(TransportType.Wifi))
                {
                    connectedNetworkType = NMConnectedNetworkType.Wifi;
                }
                else if (networkCapabilities.HasTransport(TransportType.Cellular))
                {
                    connectedNetworkType = NMConnectedNetworkType.Mobile;
                }
            }

            return connectedNetworkType;
        }

        private void AddOrUpdateConnectedNetworkTypeForNetwork(global::Android.Net.Network network, NMConnectedNetworkType connectedNetworkType)
        {
            var newNetworkTypeTuple = System.Tuple.Create(network, connectedNetworkType);

            // A linear scan that matches by Equals; -1 means the network is not yet tracked and
            // gets appended.
            int networkIndex = -1;
            for (int networkIdx = 0; networkIdx < _connectedNetworkTypes.Count; networkIdx++)
            {
                if (_connectedNetworkTypes[networkIdx].Item1.Equals(network))
                {
                    networkIndex = networkIdx;
                    break;
                }
            }

            if (networkIndex == -1)
            {
                _connectedNetworkTypes.Add(newNetworkTypeTuple);
            }
            else
            {
                _connectedNetworkTypes[networkIndex] = newNetworkTypeTuple;
            }
        }
        
        private NMConnectedNetworkType GetBestConnectedNetworkType()
        {
            var bestConnectedNetworkType = NMConnectedNetworkType.None;

            foreach (var connectedNetworkType in _connectedNetworkTypes)
            {
                // Relies on the numeric order of the NMConnectedNetworkType members: the tracked
                // type with the largest underlying value wins, and an empty list yields None.
                if (bestConnectedNetworkType < connectedNetworkType.Item2)
                {
                    bestConnectedNetworkType = connectedNetworkType.Item2;
                }
            }

            return bestConnectedNetworkType;
        }

        private void RemoveConnectedNetworkTypeForNetwork(global::Android.Net.Network network)
        {
            int networkIndex = -1;
            for (int networkIdx = 0; networkIdx < _connectedNetworkTypes.Count; networkIdx++)
            {
                if (_connectedNetworkTypes[networkIdx].Item1.Equals(network))
                {
                    networkIndex = networkIdx;
                    break;
                }
            }

            // Removing an untracked network does nothing, so repeated OnLost calls for the same
            // network leave the list unchanged.
            if (networkIndex != -1)
            {
                _connectedNetworkTypes.RemoveAt(networkIndex);
            }
        }
    }
}
