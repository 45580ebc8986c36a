namespace CryptoOps;

/// <summary>
/// Maps one aqg to another aqg of the same type.
/// </summary>
internal interface IOperationTransform
{
    aqg Transform(aqg input);
}
