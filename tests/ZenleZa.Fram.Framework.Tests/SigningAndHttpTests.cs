/*
 * Covers the certificate facades, the registration of the fake XPath Filter 2 transform with
 * CryptoConfig, and the default HTTP client factory. The last test drives the factory against a
 * local HttpListener that answers a single request with 204 and then stops, and checks the lines
 * the factory's client writes to the logger.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Threading.Tasks;
using Xunit;
using ZenleZa.Fram.Framework.Signing;
using ZenleZa.Fram.Framework.Utils;

namespace ZenleZa.Fram.Framework.Tests
{
    public class SigningAndHttpTests
    {
        [Fact]
        public void ChilkatFacadeKeepsTheIssuerAndTheSerialInDecimal()
        {
            // Self-signed, issued to CN=Urzad Testowy with the serial number 9F0102030405060708090A.
            var certificate = new X509Certificate2(Convert.FromBase64String(
                "MIIBfTCCASOgAwIBAgIMAJ8BAgMEBQYHCAkKMAoGCCqGSM49BAMCMBgxFjAUBgNVBAMMDVVyemFkIFRlc3Rvd3kwHhcNMjYxMjE0"
                + "MDIwMTI3WhcNMzYxMjExMDIwMTI3WjAYMRYwFAYDVQQDDA1VcnphZCBUZXN0b3d5MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAE"
                + "DHJRqxgUIx3SplkK7roqzvGi4n/yFb8xbFn1jFgbWgXWXjo532klpnviOV7ckBNMsbBkRYOdpDywfQNieb06xKNTMFEwHQYDVR0O"
                + "BBYEFHMpe/fbzZ1/kXvz7pquQnZlRfIUMB8GA1UdIwQYMBaAFHMpe/fbzZ1/kXvz7pquQnZlRfIUMA8GA1UdEwEB/wQFMAMBAf8w"
                + "CgYIKoZIzj0EAwIDSAAwRQIhAIAsmE4D9zIB59MkiLGwuq1ctJSghDyPA4jWS1Qj+IjSAiBiy3b9TKs4U+/HaG6cwLcIFedDzJv+"
                + "EgQIyw3gaCisKw=="));

            var facade = new ChilkatCertFacade(new Chilkat.Cert(), certificate);
            Assert.Equal("CN=Urzad Testowy", facade.IssuerName);
            // The Chilkat facade reports the serial number as the decimal form of the hexadecimal
            // serial stated above, not as hex.
            Assert.Equal("192223964796001261309135114", facade.SerialNumber);
            facade.Dispose();
            // A second Dispose must not throw.
            facade.Dispose();
            // A null Chilkat certificate is rejected at construction.
            Assert.Throws<ArgumentNullException>(() => new ChilkatCertFacade(null, certificate));
            Assert.IsAssignableFrom<IX509Certificate2Facade>(new X509Certificate2Facade(certificate));
        }

        [Fact]
        public void TheFakeXPathFilter2TransformIsRegisteredForItsUri()
        {
            FakeXmlDsigXPathFilter2Transform.Register();
            // Registering twice must not throw, and the mapping stays usable afterwards.
            FakeXmlDsigXPathFilter2Transform.Register();

            var transform = Assert.IsType<FakeXmlDsigXPathFilter2Transform>(CryptoConfig.CreateFromName(FakeXmlDsigXPathFilter2Transform.AlgorithmUri));
            Assert.Equal(FakeXmlDsigXPathFilter2Transform.AlgorithmUri, transform.Algorithm);
            // The transform's XML has no child elements, so it carries no filter expressions.
            Assert.Null(transform.GetXml().SelectSingleNode("*"));
        }

        [Fact]
        public void TheDefaultFactoryWritesEachRequestToTheLogger()
        {
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            // The listener serves exactly one request on a background thread; GetContext blocks
            // until the client's GET arrives.
            Task.Run(() =>
            {
                var context = listener.GetContext();
                context.Response.StatusCode = 204;
                context.Response.Close();
            });
            var logger = new TestLogger();

            // .Result blocks until the response is in, so both log lines exist before the
            // assertions run.
            var response = HttpClientUtils.DefaultFactory(logger).CreateClient().GetAsync($"http://localhost:{port}/zasob").Result;
            listener.Stop();

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            // The client logs one Debug line before sending and another with the status code once
            // the response arrives.
            Assert.Equal(new[] { $"fllDebug: GET http://localhost:{port}/zasob", $"fllDebug: GET http://localhost:{port}/zasob: 204" }, logger.Lines);
            // A null logger is accepted and still yields a client.
            Assert.NotNull(HttpClientUtils.DefaultFactory(null).CreateClient());
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system pick a free loopback port, which is read back and
            // then released for the listener.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
