/*
 * Builds a new HttpClient with its own handler on every call. The handler routes through a proxy
 * only when one is given, and it asks for gzip or deflate decompression only where the handler
 * supports it.
 */
using System.Net;
using System.Net.Http;
using QuasaDex.Network.Core.Http;

namespace QuasaDex.Network.Droid
{
    public class NMDefaultHttpClientFactory : INMDefaultHttpClientFactory
    {
        public HttpClient CreateHttpClient(NMWebProxy webProxy = null, NMTlsConfiguration tlsConfiguration = null)
        {
            var handler = new HttpClientHandler();
            if (webProxy != null)
            {
                handler.Proxy = new WebProxy(webProxy.Host, webProxy.Port);
            }

            if (handler.SupportsAutomaticDecompression)
            {
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            return new HttpClient(handler);
        }
    }
}
