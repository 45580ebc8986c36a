/*
 * Signing, digest and entropy contracts: sources that create stream calculators, an engine that
 * makes and checks signatures as BigInteger values, an entropy provider and its factory, digest
 * result sources, and a resettable digest that a derivation function can create.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;

namespace Security.Drbg
{
    internal interface IAlgorithmInfo
    {
        object AlgorithmDetails { get; }

        int DigestLength { get; }

        IStreamCalculator CreateCalculator();
    }

    internal interface IRandomEngine
    {
        string AlgorithmName { get; }

        void Init(bool forSigning, ICipherParameters parameters);

        /// <summary>
        /// A signature comes back as a BigInteger array, while VerifySignature takes r and s as two
        /// separate values.
        /// </summary>
        BigInteger[] GenerateSignature(byte[] message);

        bool VerifySignature(byte[] message, BigInteger r, BigInteger s);
    }

    /// <summary>
    /// Order exists only on this subtype, so code that needs it must hold an IOrderedRandomEngine.
    /// </summary>
    internal interface IOrderedRandomEngine : IRandomEngine
    {
        BigInteger Order { get; }

    }

    internal interface IEntropyProvider
    {
        bool IsPredictionResistant { get; }

        byte[] GetEntropy();

        int EntropySize { get; }

    }

    internal interface IEntropySourceFactory
    {
        IEntropyProvider CreateProvider(int bitsRequired);
    }

    /// <summary>
    /// This source and IDigestSourceDetails differ only in the input they take: a byte range here,
    /// a whole array there.
    /// </summary>
    internal interface IDigestSourceInfo
    {
        object AlgorithmDetails { get; }

        IBlockResult Create(byte[] data, int offset, int length);
    }

    internal interface IDigestSourceDetails
    {
        object AlgorithmDetails { get; }

        IBlockResult Create(byte[] data);
    }

    internal interface IStreamDigest
    {
        void Init(ICipherParameters parameters);

        string AlgorithmName { get; }

        int GetSize();

        void Update(byte input);

        void BlockUpdate(byte[] input, int offset, int length);

        int DoFinal(byte[] output, int offset);

        void Reset();
    }

    internal interface IDigestStreamSource : IDerivationFunction
    {
        IStreamDigest CreateDigest();
    }

    internal interface IDetailsSource
    {
        object AlgorithmDetails { get; }

        IStreamCalculator CreateCalculator();
    }
}
