/*
 * JPEG encoding options: three nullable choices, each a byte-backed enum, so an options object can
 * leave any of them unset.
 */
namespace Imaging.Jpeg.Encoding
{
    internal enum EncodingKind : byte
    {
        Kind0 = 0,

        Kind1 = 1
    }

    internal interface IEncodingOptions
    {
        EncodingKind? Encoding { get; }

        JpegColorType? ColorType { get; }

        JpegComponentType? ComponentType { get; }
    }

    internal enum JpegColorType : byte
    {
        Type0 = 0,

        Type1 = 1,

        Type2 = 2
    }

    internal enum JpegComponentType : byte
    {
        Type0 = 0,

        Type1 = 1,

        Type2 = 2
    }
}
