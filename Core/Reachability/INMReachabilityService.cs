using System.Threading.Tasks;

namespace QuasaDex.Network.Core.Reachability
{
    /// <summary>
    /// Answers whether the device is connected, and how.
    /// </summary>
    public interface INMReachabilityService
    {
        Task<bool> IsInternetConnectionAvailableAsync();

        Task<NMConnectedNetworkType> GetConnectedNetworkTypeAsync();
    }
}
