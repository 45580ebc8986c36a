/*
 * Two numbered enums; MetadataModeA is byte-backed and DecodingMode int-backed.
 */
namespace Imaging.Metadata.Modes
{
    internal enum MetadataModeA : byte
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum DecodingMode
    {
        Value0 = 0,

        Value1 = 1
    }
}
