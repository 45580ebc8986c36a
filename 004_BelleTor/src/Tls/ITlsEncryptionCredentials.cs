/*
 * Peer certificate holder that derives agreement bytes from the peer's public key.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsEncryptionCredentials : ITlsPeerCertificate
{
    byte[] GenerateAgreement(AsymmetricKeyParameter peerPublicKey);
}
