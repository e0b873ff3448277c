namespace QuasaDex.Network.Core.Http
{
    /// <summary>
    /// A TLS configuration for an HttpClient; it holds no settings yet, and each one is distinct.
    /// </summary>
    public class NMTlsConfiguration
    {
    }
}
