/*
 * Checks each service the plug-in registers, resolving it from the container on a fresh device.
 * xUnit builds a new instance per test, so the constructor sets that device up each time. The
 * factory test plays an HTTP proxy on a loopback socket; the other tests use no network.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Android.OS;
using MvvmCross.Platform;
using QuasaDex.Network.Core.BasicAuth;
using QuasaDex.Network.Core.DataTransferMonitor;
using QuasaDex.Network.Core.Http;
using QuasaDex.Network.Core.Reachability;
using Xunit;

namespace QuasaDex.Network.Tests
{
    /// <summary>Loading the plug-in, and the services it registers that need no device network.</summary>
    public class PluginTests
    {
        public PluginTests()
        {
            Device.Start(BuildVersionCodes.Lollipop);
            Device.LoadPlugin();
        }

        [Fact]
        public void Load_RegistersFactoryPerResolveAndOtherServicesOnce()
        {
            // NotSame shows a new factory on each Resolve; each Same shows one shared instance.
            Assert.NotSame(Mvx.Resolve<INMDefaultHttpClientFactory>(), Mvx.Resolve<INMDefaultHttpClientFactory>());
            Assert.Same(Mvx.Resolve<INMHttpClientPool>(), Mvx.Resolve<INMHttpClientPool>());
            Assert.Same(Mvx.Resolve<INMDataTransferMonitorService>(), Mvx.Resolve<INMDataTransferMonitorService>());
            Assert.Same(Mvx.Resolve<INMReachabilityService>(), Mvx.Resolve<INMReachabilityService>());
            Assert.Same(Mvx.Resolve<INMBasicAuthService>(), Mvx.Resolve<INMBasicAuthService>());
        }

        [Fact]
        public async Task Factory_SendsThroughProxyAndDecompressesGzip()
        {
            // Port 0 lets the OS pick a free port, read back from LocalEndpoint for the proxy
            // settings.
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            var webProxy = new NMWebProxy("127.0.0.1", ((IPEndPoint) proxy.LocalEndpoint).Port);
            // The .invalid host can't be resolved, so the request can only succeed through the
            // proxy; the task stays unawaited until the proxy below has answered.
            var response = Mvx.Resolve<INMDefaultHttpClientFactory>().CreateHttpClient(webProxy).GetStringAsync("http://quasadex.invalid/status");
            var body = new MemoryStream();
            // leaveOpen true keeps body usable after disposing the GZip stream, which is what
            // flushes the compressed bytes.
            using (var gzip = new GZipStream(body, CompressionMode.Compress, true))
            {
                gzip.Write(Encoding.ASCII.GetBytes("online"));
            }

            using (var connection = await proxy.AcceptTcpClientAsync())
            {
                var request = new byte[4096];
                var length = await connection.GetStream().ReadAsync(request);
                // Through a proxy the request line carries the absolute URI, which shows the
                // client used the proxy.
                Assert.StartsWith("GET http://quasadex.invalid/status HTTP/1.1\r\n", Encoding.ASCII.GetString(request, 0, length));
                // Content-Length is the compressed size, so the body reads "online" only if the
                // client decompresses gzip.
                var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Encoding: gzip\r\nContent-Length: " + body.Length + "\r\n\r\n");
                await connection.GetStream().WriteAsync(head.Concat(body.ToArray()).ToArray());
                Assert.Equal("online", await response);
            }

            proxy.Stop();
        }

        [Fact]
        public void Pool_ReusesClientPerProxyAndTlsConfiguration()
        {
            var pool = Mvx.Resolve<INMHttpClientPool>();
            var client = pool.GetHttpClient(new NMWebProxy("proxy.invalid", 8080));
            // Two separate NMWebProxy objects with the same host and port give the same client, so
            // the pool compares their values, not references.
            Assert.Same(client, pool.GetHttpClient(new NMWebProxy("proxy.invalid", 8080)));
            Assert.NotSame(client, pool.GetHttpClient(new NMWebProxy("proxy.invalid", 8081)));
            // Adding a TLS configuration, even with the same proxy, gives a different client.
            Assert.NotSame(client, pool.GetHttpClient(new NMWebProxy("proxy.invalid", 8080), new NMTlsConfiguration()));
        }

        [Fact]
        public void DataTransferMonitor_CountsSessionsAndIgnoresEndWithNoneOpen()
        {
            var monitor = Mvx.Resolve<INMDataTransferMonitorService>();
            monitor.StartSession();
            monitor.StartSession();
            monitor.EndSession();
            // Two starts and one end leave 1.
            Assert.Equal(1, monitor.ActiveSessionCount);
            monitor.EndSession();
            Assert.Equal(0, monitor.ActiveSessionCount);
            // A third end with none open keeps the count at 0.
            monitor.EndSession();
            Assert.Equal(0, monitor.ActiveSessionCount);
        }

        [Fact]
        public void BasicAuth_EncodesCredentialsAndRejectsColonInUserName()
        {
            var basicAuth = Mvx.Resolve<INMBasicAuthService>();
            // The expected header is the scheme, a space, then the Base64 of the user name and
            // password joined by a colon.
            Assert.Equal("Basic QWxhZGRpbjpvcGVuIHNlc2FtZQ==", basicAuth.CreateAuthorizationHeader("Aladdin", "open sesame").ToString());
            // Only the user name is checked, so a colon in the password is accepted.
            Assert.Throws<System.ArgumentException>(() => basicAuth.CreateAuthorizationHeader("Ala:ddin", "open sesame"));
        }
    }
}
