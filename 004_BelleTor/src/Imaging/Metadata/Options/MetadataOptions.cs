/*
 * Option contracts: a flag to ignore metadata, and a quality that can be null, read or set, with
 * an optional color type from eight byte-backed values.
 */
namespace Imaging.Metadata.Options
{
    internal interface IMetadataOptions
    {
        bool IgnoreMetadata { get; }
    }

    internal interface IImageQualityOptions
    {
        int? Quality { get; set; }

        ColorTypeOption? ColorType { get; }
    }

    internal enum ColorTypeOption : byte
    {
        Option0 = 0,

        Option1 = 1,

        Option2 = 2,

        Option3 = 3,

        Option4 = 4,

        Option5 = 5,

        Option6 = 6,

        Option7 = 7
    }
}
