/*
 * PNG encoder settings: filter methods, bit depths, chunk types, chunk filter flags, compression
 * levels, and the options contract that gathers them, where each nullable member can be left
 * unset.
 */
using System;

namespace Imaging.Png.Options
{
    /// <summary>
    /// None through Paeth are the five PNG filter types, numbered 0 to 4 as in the PNG standard;
    /// Adaptive (5) lies outside that range.
    /// </summary>
    internal enum PngFilterMethod
    {
        None = 0,

        Sub = 1,

        Up = 2,

        Average = 3,

        Paeth = 4,

        Adaptive = 5
    }

    internal enum PngTransparentMode
    {
        Value0 = 0,

        Value1 = 1
    }

    internal interface IPngMetadataOptions
    {
        bool IgnoreMetadata { get; }
    }

    internal interface IPngOptions
    {
        PngBitDepth? BitDepth { get; }

        SixLabors.ImageSharp.Formats.Png.iio? ColorType { get; }

        PngFilterMethod? FilterMethod { get; }

        /// <summary>
        /// Not nullable: an enum with no value set is zero, which is both Level0 and NoCompression.
        /// </summary>
        PngCompressionLevel CompressionLevel { get; }

        int TextCompressionThreshold { get; }

        float? Gamma { get; }

        eq.hbh Quantizer { get; }

        byte Threshold { get; }

        SixLabors.ImageSharp.Formats.Png.ijh? InterlaceMethod { get; }

        bool IgnoreMetadata { get; }

        PngChunkFilter? ChunkFilter { get; }

        PngTransparentMode TransparentColorMode { get; }
    }

    /// <summary>
    /// Each value is the bit count itself, so Bit8 casts to 8 and Bit16 to 16.
    /// </summary>
    internal enum PngBitDepth : byte
    {
        Bit1 = 1,

        Bit2 = 2,

        Bit4 = 4,

        Bit8 = 8,

        Bit16 = 16
    }

    /// <summary>
    /// None is 0; All is -1, every bit set, so it contains each of the four flags and any that
    /// might be added.
    /// </summary>
    [Flags]
    internal enum PngChunkFilter
    {
        None = 0,

        Flag1 = 1,

        Flag2 = 2,

        Flag4 = 4,

        Flag8 = 8,

        All = -1
    }

    /// <summary>
    /// Each value is a four-byte PNG chunk type packed into a 32-bit unsigned integer; every chunk
    /// type has a distinct value.
    /// </summary>
    internal enum PngChunkType : uint
    {
        Data = 1229209940u,

        End = 1229278788u,

        Header = 1229472850u,

        Palette = 1347179589u,

        Exif = 1700284774u,

        Gamma = 1732332865u,

        Physical = 1883789683u,

        Text = 1950701684u,

        CompressedText = 2052348020u,

        InternationalText = 1767135348u,

        Transparency = 1951551059u,

        Time = 1950960965u,

        Background = 1649100612u,

        EmbeddedColorProfile = 1766015824u,

        SignificantBits = 1933723988u,

        StandardRgbColorSpace = 1934772034u,

        Histogram = 1749635924u,

        SuggestedPalette = 1934642260u,

        Chromaticity = 1665684045u,

        ProprietaryApple = 1130840649u
    }

    /// <summary>
    /// EditorBrowsable Never hides the enum from code completion. Named levels share numbers with
    /// LevelN members, so a switch cannot list both as separate cases, since duplicate case labels
    /// do not compile.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal enum PngCompressionLevel
    {
        Level0 = 0,

        /// <summary>
        /// Same value as Level0; likewise BestSpeed is 1, DefaultCompression 6 and BestCompression
        /// 9.
        /// </summary>
        NoCompression = 0,

        Level1 = 1,

        BestSpeed = 1,

        Level2 = 2,

        Level3 = 3,

        Level4 = 4,

        Level5 = 5,

        Level6 = 6,

        DefaultCompression = 6,

        Level7 = 7,

        Level8 = 8,

        Level9 = 9,

        BestCompression = 9
    }
}
