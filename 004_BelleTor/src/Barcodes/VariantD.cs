namespace Barcodes;

/// <summary>
/// int-backed values numbered consecutively from 0 to 7.
/// </summary>
internal enum VariantD : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
}
