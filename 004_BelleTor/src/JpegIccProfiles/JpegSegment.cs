namespace JpegIccProfiles
{
    /// <summary>
    /// Place of one box of an image file in its buffer: where it starts and how many bytes it
    /// spans, its 16-byte header included (JpegReader.ConcatenateSegments skips the header).
    /// </summary>
    internal struct JpegSegment
    {
        internal int StartIndex;

        internal int Length;
    }
}
