/*
 * Enumerates QR data encodings, the four error correction levels from L, the lowest, to H, the
 * highest, and barcode data formats.
 */
namespace BelleTor.PageElements.BarCoding
{
    #region QR Codes

    internal enum QrEncoding
    {
        Numeric,
        Alphanumeric,
        Byte,
        Kanji,
        Auto
    }
    internal enum QrErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }
    internal enum BarcodeDataFormat
    {
        Gs1,
        Industry,
        None
    }
    #endregion
}
