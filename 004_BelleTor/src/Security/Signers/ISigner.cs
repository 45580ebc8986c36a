/*
 * Signature contracts: ISigner converts r and s to and from bytes for a given n, and
 * IDeterministicSigner yields k values after one of two Init overloads, one taking a random
 * source, the other d and a message.
 */
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace Security.Signers
{
    internal interface ISigner
    {
        BigInteger[] Decode(BigInteger n, byte[] encoding);

        byte[] Encode(BigInteger n, BigInteger r, BigInteger s);
    }

    internal interface IDeterministicSigner
    {
        bool IsDeterministic { get; }

        void Init(BigInteger n, SecureRandom random);

        void Init(BigInteger n, BigInteger d, byte[] message);

        BigInteger NextK();
    }
}
