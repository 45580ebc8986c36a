using Org.BouncyCastle.Math.EC;

namespace CryptoOps;

/// <summary>
/// Produces a new ECPoint from an existing node and a Bouncy Castle numeric value.
/// </summary>
internal interface IOperationFactory
{
    ECPoint Create(ECPoint node, Org.BouncyCastle.Math.BigInteger value);
}
