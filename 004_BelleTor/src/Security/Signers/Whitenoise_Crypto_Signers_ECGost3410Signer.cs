using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace Security.Signers
{
    internal interface ISigner
    {
        anj[] Decode(anj n, byte[] encoding);

        byte[] Encode(anj n, anj r, anj s);
    }

    internal interface IDeterministicSigner
    {
        bool IsDeterministic { get; }

        void Init(anj n, amb random);

        /// <summary>
        /// This overload takes the private value and the message, the inputs for deriving the value
        /// returned by NextK from them instead of from a random source.
        /// </summary>
        void Init(anj n, anj d, byte[] message);

        anj NextK();
    }
}
