using App.Operations;

namespace CryptoOps;

/// <summary>
/// Produces a new OperationNode from an existing node and a Bouncy Castle numeric value.
/// </summary>
internal interface IOperationFactory
{
    OperationNode Create(OperationNode node, Org.BouncyCastle.Math.anj value);
}
