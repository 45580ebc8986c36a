/*
 * Handshake hash built on IDigest that tracks hash algorithms and returns final hashes per
 * algorithm.
 */
using Org.BouncyCastle.Crypto;

namespace Tls;

internal interface ITlsMac : Org.BouncyCastle.Crypto.IDigest
{
    void Init(ITlsPeerContext context);

    /// <summary>
    /// Returns an ITlsMac that may be a different object, so callers continue with the returned
    /// one.
    /// </summary>
    ITlsMac NotifyPrfDetermined();

    void TrackHashAlgorithm(
        byte hashAlgorithm);

    void SealHashAlgorithms();
    ITlsMac StopTracking();

    Org.BouncyCastle.Crypto.IDigest ForkPrfHash();

    byte[] GetFinalHash(byte hashAlgorithm);
}
