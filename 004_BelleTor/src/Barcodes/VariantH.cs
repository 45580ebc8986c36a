namespace Barcodes;

/// <summary>
/// MSI check digit variants; 0 adds no check digit, as CheckDigitAlgorithm.None.
/// </summary>
internal enum VariantH : int
{
    Value0 = 0,
    INT_MSI_BARCODE_MOD10 = 1,
    INT_MSI_BARCODE_MOD11 = 2,
    INT_MSI_BARCODE_MOD11_MOD10 = 3,
    INT_MSI_BARCODE_MOD11_MOD11 = 4,
}
