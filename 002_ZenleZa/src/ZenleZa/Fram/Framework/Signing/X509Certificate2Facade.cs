/*
 * Wraps an X509Certificate2 behind IX509Certificate2Facade and exposes it only within this
 * assembly through Cert, which the constructor sets once.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using ZenleZa.Fram.Framework.COM;

namespace ZenleZa.Fram.Framework.Signing
{
    public class X509Certificate2Facade : IX509Certificate2Facade, IDisposable
    {
        internal X509Certificate2 Cert { get; private set; }

        public X509Certificate2Facade(X509Certificate2 cert)
        {
            Cert = cert;
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }     
    }
}
