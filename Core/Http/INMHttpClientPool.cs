using System.Net.Http;

namespace QuasaDex.Network.Core.Http
{
    /// <summary>
    /// Hands out a shared HttpClient for a proxy and TLS configuration.
    /// </summary>
    public interface INMHttpClientPool
    {
        HttpClient GetHttpClient(NMWebProxy webProxy = null, NMTlsConfiguration tlsConfiguration = null);
    }
}
