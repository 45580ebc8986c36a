/*
 * Record protection. GetPlaintextLimit converts a ciphertext size limit into a plaintext one, and
 * Encode and Decode each take a sequence number, a record type and a buffer slice and return a
 * byte array.
 */
namespace Tls;

internal interface ITlsCipher
{
    int GetPlaintextLimit(int ciphertextLimit);
    byte[] EncodePlaintext(
        long sequenceNumber,
        byte type,
        byte[] buffer,
        int offset,
        int length);

    byte[] DecodeCiphertext(
        long sequenceNumber,
        byte type,
        byte[] buffer,
        int offset,
        int length);
}
