/*
 * GenerateEphemeral returns local bytes; CalculateSecret combines them with the peer's value.
 */
namespace Tls;

internal interface ITlsPrfProvider
{
    byte[] GenerateEphemeral();
    byte[] CalculateSecret(
        byte[] peerValue);
}
