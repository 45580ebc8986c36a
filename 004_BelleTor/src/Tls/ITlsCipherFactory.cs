/*
 * Builds an ITlsCipher from a peer context and int encryption and MAC algorithm codes.
 */
namespace Tls;

internal interface ITlsCipherFactory
{
    ITlsCipher CreateCipher(
        ITlsPeerContext context,
        int encryptionAlgorithm,
        int macAlgorithm);
}
