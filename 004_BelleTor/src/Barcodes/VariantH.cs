namespace Barcodes;

/// <summary>
/// int-backed values 0 to 4.
/// </summary>
internal enum VariantH : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
