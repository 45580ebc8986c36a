/*
 * Exposes the Bouncy Castle Certificate held by credentials.
 */
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsPeerCertificate
{
    Certificate Certificate { get; }
}
