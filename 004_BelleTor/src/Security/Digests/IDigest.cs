/*
 * Authenticated cipher contracts: IDigest is initialized for one direction, takes associated data
 * and message bytes, writes output, finishes with DoFinal and gives a MAC, and IDigestWithCounter
 * adds a block size and the underlying block cipher.
 */
namespace Security.Digests
{
    internal interface IDigestWithCounter : IDigest
    {
        int GetBlockSize();

        Org.BouncyCastle.Crypto.IBlockCipher GetUnderlyingCipher();
    }

    internal interface IDigest
    {
        string AlgorithmName { get; }

        void Init(bool forEncryption, Org.BouncyCastle.Crypto.ICipherParameters parameters);

        void ProcessAadByte(byte input);

        void ProcessAadBytes(byte[] input, int offset, int length);

        int ProcessByte(byte input, byte[] output, int outputOffset);

        int ProcessBytes(byte[] input, int inputOffset, int length, byte[] output, int outputOffset);

        int DoFinal(byte[] output, int offset);

        byte[] GetMac();

        int GetUpdateOutputSize(int length);

        int GetOutputSize(int length);

        void Reset();
    }
}
