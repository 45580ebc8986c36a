namespace Barcodes;

/// <summary>
/// int-backed values Aztec submodes; Upper is 0, the mode a symbol starts in.
/// </summary>
internal enum VariantD : int
{
    Upper = 0,
    Lower = 1,
    Mixed = 2,
    Punct = 3,
    Digit = 4,
    Byte = 5,
    ByteEx = 6,
    Flag = 7,
}
