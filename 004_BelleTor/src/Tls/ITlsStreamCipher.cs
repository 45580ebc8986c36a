/*
 * Closeable stream with send and receive limits; Receive waits up to waitMillis and returns an
 * int.
 */
namespace Tls;

internal interface ITlsStreamCipher : ITlsCloseable
{
    int GetReceiveLimit();
    int GetSendLimit();
    int Receive(
        byte[] buffer,
        int offset,
        int length,
        int waitMillis);

    void Send(
        byte[] buffer,
        int offset,
        int length);
}
