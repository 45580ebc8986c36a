/*
 * GenerateValue yields local bytes, ReceivePeerValue takes the peer's, and CalculateSecret returns
 * the result.
 */
namespace Tls;

internal interface ITlsHandshake
{
    void Begin();
    void ReceivePeerValue(
        byte[] peerValue);

    byte[] GenerateValue();
    byte[] CalculateSecret();
}
