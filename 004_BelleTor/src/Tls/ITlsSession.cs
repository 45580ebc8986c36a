/*
 * Resumable session with an ID, parameters and an Invalidate call.
 */
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsSession
{
    SessionParameters GetParameters();
    byte[] SessionID { get; }
    void Invalidate();
    bool IsResumable { get; }
}
