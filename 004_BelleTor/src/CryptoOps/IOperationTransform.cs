using Org.BouncyCastle.Math.EC;

namespace CryptoOps;

/// <summary>
/// Maps one ECPoint to another ECPoint of the same type.
/// </summary>
internal interface IOperationTransform
{
    ECPoint Transform(ECPoint input);
}
