/*
 * Caches one factory-made HttpClient per proxy host, proxy port and TLS configuration object, so
 * callers with equal settings share that client.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace QuasaDex.Network.Core.Http
{
    /// <summary>
    /// Makes one HttpClient through the factory per proxy host and port and TLS configuration,
    /// and hands the same one back for them afterwards.
    /// </summary>
    public class NMHttpClientPool : INMHttpClientPool
    {
        private readonly INMDefaultHttpClientFactory _httpClientFactory;
        private readonly Dictionary<Tuple<string, int?, NMTlsConfiguration>, HttpClient> _httpClients =
            new Dictionary<Tuple<string, int?, NMTlsConfiguration>, HttpClient>();

        public NMHttpClientPool(INMDefaultHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        public HttpClient GetHttpClient(NMWebProxy webProxy = null, NMTlsConfiguration tlsConfiguration = null)
        {
            // Tuple equality compares host and port by value but NMTlsConfiguration by reference,
            // so two new NMWebProxy("h", 80) share a client while each new TLS configuration gets
            // its own; no proxy keys as (null, null, tls).
            var key = Tuple.Create(webProxy?.Host, webProxy?.Port, tlsConfiguration);
            // Holding the lock across the factory call keeps two threads from both creating a
            // client for one key, where the second Add would throw.
            lock (_httpClients)
            {
                HttpClient httpClient;
                if (!_httpClients.TryGetValue(key, out httpClient))
                {
                    httpClient = _httpClientFactory.CreateHttpClient(webProxy, tlsConfiguration);
                    _httpClients.Add(key, httpClient);
                }

                return httpClient;
            }
        }
    }
}
