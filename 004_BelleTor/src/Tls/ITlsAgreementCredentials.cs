/*
 * Peer certificate holder that can also turn an encrypted secret back into bytes.
 */
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsAgreementCredentials : ITlsPeerCertificate
{
    byte[] DecryptSecret(byte[] encryptedSecret);
}
