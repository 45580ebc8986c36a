/*
 * Callbacks and settings shared by both handshake sides. They cover the close handle, cancellation
 * and timeout, the extended-master-secret and Unix-time switches, the cipher and compression in
 * use, and raised and received alerts. Completion of the handshake is also reported here.
 */
using System;

namespace Tls;

internal interface ITlsContext
{
    void NotifyCloseHandle(ITlsCloseable closeHandle);
    void Cancel();
    int GetHandshakeTimeout();
    bool RequiresExtendedMasterSecret();
    bool ShouldUseUnixTime();
    void NotifySecureRenegotiation(bool secure);

    ITlsStreamFactory GetCompression();

    ITlsCipher GetCipher();

    /// <summary>
    /// Raised alerts carry a message and a cause Exception, which received alerts lack.
    /// </summary>
    void NotifyAlertRaised(
        byte level,
        byte description,
        string message,
        Exception cause);

    void NotifyAlertReceived(byte level, byte description);
    void NotifyHandshakeComplete();
}
