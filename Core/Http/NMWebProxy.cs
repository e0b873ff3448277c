namespace QuasaDex.Network.Core.Http
{
    /// <summary>
    /// A proxy's host and port.
    /// </summary>
    public class NMWebProxy
    {
        public NMWebProxy(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; private set; }

        public int Port { get; private set; }
    }
}
