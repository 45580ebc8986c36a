/*
 * TIFF option contracts: metadata reading choices, and encoder settings whose nullable members can
 * each be left unset, with a bits-per-pixel enum and two small numbered enums.
 */
namespace Imaging.Tiff.Options
{
    internal interface ITiffMetadataOptions
    {
        bool IgnoreMetadata { get; }

        Imaging.Metadata.Modes.DecodingMode DecodingMode { get; }
    }

    internal interface ITiffOptions
    {
        TiffBitsPerPixel? BitsPerPixel { get; }

        SixLabors.ImageSharp.Formats.Tiff.Constants.ifo? Compression { get; }

        Sequences.SequenceCode? CompressionLevel { get; }

        SixLabors.ImageSharp.Formats.Tiff.Constants.ifu? PhotometricInterpretation { get; }

        Options.OptionThree? HorizontalPredictor { get; }

        eq.hbh Quantizer { get; }
    }

    /// <summary>
    /// Each value is the bit count itself, so Bit24 casts to 24. No member is zero, so
    /// default(TiffBitsPerPixel) has no name and appears as 0.
    /// </summary>
    internal enum TiffBitsPerPixel
    {
        Bit1 = 1,

        Bit4 = 4,

        Bit6 = 6,

        Bit8 = 8,

        Bit10 = 10,

        Bit12 = 12,

        Bit14 = 14,

        Bit16 = 16,

        Bit24 = 24,

        Bit30 = 30,

        Bit36 = 36,

        Bit42 = 42,

        Bit48 = 48
    }

    internal enum TiffOrder
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2
    }

    internal enum TiffFlag
    {
        Value0 = 0,

        Value1 = 1
    }
}
