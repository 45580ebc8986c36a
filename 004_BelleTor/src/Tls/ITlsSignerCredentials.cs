/*
 * Credentials that sign a hash and state the signature and hash algorithm used.
 */
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsSignerCredentials : ITlsPeerCertificate
{
    byte[] GenerateCertificateSignature(byte[] hash);
    SignatureAndHashAlgorithm SignatureAndHashAlgorithm { get; }
}
