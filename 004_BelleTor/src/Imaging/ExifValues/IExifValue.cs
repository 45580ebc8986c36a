/*
 * EXIF value contract with a settable typed Value, nine tag id constants from 0 to 8, and a
 * three-bit flag set.
 */
using System;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;

namespace Imaging.ExifValues
{
    /// <summary>
    /// Each EXIF value is an htk and also a factory of htk.
    /// </summary>
    internal interface IExifValue<TValue> : Imaging.Core.IFactory<htk>, htk
    {
        TValue Value { get; set; }
    }

    internal static class ExifTagIds
    {
        public const ushort Id0 = 0;

        public const ushort Id1 = 1;

        public const ushort Id2 = 2;

        public const ushort Id3 = 3;

        public const ushort Id4 = 4;

        public const ushort Id5 = 5;

        public const ushort Id6 = 6;

        public const ushort Id7 = 7;

        public const ushort Id8 = 8;
    }

    /// <summary>
    /// All is the OR of the three single bits: 1 | 2 | 4 = 7.
    /// </summary>
    [Flags]
    internal enum ExifFlags
    {
        None = 0,

        Flag1 = 1,

        Flag2 = 2,

        Flag4 = 4,

        All = 7
    }
}
