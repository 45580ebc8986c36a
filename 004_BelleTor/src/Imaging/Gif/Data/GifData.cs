/*
 * GIF data pieces: a palette entry as red, green and blue bytes, frame disposal methods, a logical
 * header's width and height, and small numbered enums.
 */
namespace Imaging.Gif.Data
{
    internal enum GifFlags
    {
        Flag1 = 1,

        Flag2 = 2,

        Flag4 = 4
    }

    internal struct GifPaletteEntry
    {
        public byte Red;

        public byte Green;

        public byte Blue;
    }

    /// <summary>
    /// Backed by byte; Unspecified is zero and so the default disposal.
    /// </summary>
    internal enum GifDisposal : byte
    {
        Unspecified = 0,

        NotDispose = 1,

        RestoreToBackground = 2,

        RestoreToPrevious = 3
    }

    internal enum GifExtension : uint
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal struct GifLogicalHeader
    {
        public short Width;

        public ushort Height;
    }
}
