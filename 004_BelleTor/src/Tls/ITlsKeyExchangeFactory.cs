/*
 * Receives the server certificate and returns client credentials for a certificate request.
 */
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsKeyExchangeFactory
{
    void NotifyServerCertificate(Certificate certificate);
    ITlsPeerCertificate GetClientCredentials(CertificateRequest request);
}
