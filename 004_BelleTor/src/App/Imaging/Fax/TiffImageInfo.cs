namespace App.Imaging.Fax
{
    /// <summary>
    /// What a TIFF image directory says of its image: size (ImageWidth 256, ImageLength 257), bits
    /// per sample (258, 1 when absent), samples per pixel (277, Components, 1 when absent) and
    /// PhotometricInterpretation (262). Interpolate asks viewers to smooth the image when scaled.
    /// </summary>
    internal class TiffImageInfo
    {
        internal TiffImageInfo(TiffDirectory directory)
        {
            Width = directory.FindTag(256U) ? (int)directory.ReadUnsignedValue() : 0;
            Height = directory.FindTag(257U) ? (int)directory.ReadUnsignedValue() : 0;
            BitsPerSample = directory.FindTag(258U) ? directory.ReadShortArray() : new uint[] { 1U };
            Components = directory.FindTag(277U) ? directory.ReadUnsignedValue() : 1U;
            PhotometricInterpretation = directory.FindTag(262U) ? directory.ReadShortValue() : 0;
        }

        internal int Width { get; }

        internal int Height { get; }

        internal uint[] BitsPerSample { get; }

        internal uint Components { get; }

        internal int PhotometricInterpretation { get; }

        internal bool Interpolate { get; set; }
    }
}
