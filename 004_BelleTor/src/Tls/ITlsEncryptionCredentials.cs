using Security.Drbg;

namespace Tls;

/// <summary>
/// Derives agreement bytes from the peer's public key.
/// </summary>
internal interface ITlsEncryptionCredentials : ITlsPeerCertificate
{
    byte[] GenerateAgreement(axg peerPublicKey);
}
