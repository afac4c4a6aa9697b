/*
 * Pairs a Chilkat certificate with the issuer name and serial number read from a Windows
 * certificate when constructed, and exposes the Chilkat certificate internally. Disposing releases
 * the Chilkat certificate at most once.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace ZenleZa.Fram.Framework.Signing
{
    public class ChilkatCertFacade : IX509Certificate2Facade, IDisposable
    {
        public readonly string IssuerName;
        public readonly string SerialNumber;
        private bool disposedValue;

        public ChilkatCertFacade(Chilkat.Cert chilkatCertificate, X509Certificate2 windowsCertificate)
        {
            IssuerName = windowsCertificate.IssuerName.Name;
            // The serial number from X509Certificate2 is a hex string; it is stored here as
            // converted by ToDecimalString.
            SerialNumber = PodpisElektroniczny.ToDecimalString(windowsCertificate.SerialNumber);
            ChilkatCertificate = chilkatCertificate ?? throw new ArgumentNullException(nameof(chilkatCertificate));
        }

        internal Chilkat.Cert ChilkatCertificate { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The Chilkat certificate is released only on the explicit Dispose path.
                if (disposing)
                {
                    if (ChilkatCertificate != null)
                        ChilkatCertificate.Dispose();
                }
                // Set on every path, so repeated Dispose calls do nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
