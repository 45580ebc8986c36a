namespace Barcodes;

/// <summary>
/// Two values, 0 and 1.
/// </summary>
internal enum VariantJ : int
{
    Value0 = 0,
    Value1 = 1,
}
