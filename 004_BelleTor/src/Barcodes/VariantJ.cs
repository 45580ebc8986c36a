namespace Barcodes;

/// <summary>
/// EAN-13 left-digit parity.
/// </summary>
internal enum VariantJ : int
{
    Odd = 0,
    Even = 1,
}
