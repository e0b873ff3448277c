using System.Net.Http;

namespace QuasaDex.Network.Core.Http
{
    /// <summary>
    /// Creates a new HttpClient for a proxy and TLS configuration.
    /// </summary>
    public interface INMDefaultHttpClientFactory
    {
        HttpClient CreateHttpClient(NMWebProxy webProxy = null, NMTlsConfiguration tlsConfiguration = null);
    }
}
