namespace App.Imaging.Fax
{
    /// <summary>
    /// A bilevel (fax-coded) TIFF image: the constructor reads the strips of the image's directory
    /// (StripOffsets 273, StripByteCounts 279, RowsPerStrip 278, FillOrder 266) and joins them
    /// through DecodeStrip into the data written as the image stream. PhotometricInterpretation
    /// (262) 0, WhiteIsZero, means a 1 bit is black (BlackIsOne).
    /// </summary>
    internal abstract class ImageObjectBase : PdfImageNames
    {
        private readonly int width;
        private readonly int height;
        private readonly int rowsPerStrip;
        private readonly bool blackIsOne;
        private readonly byte[] data;

        protected ImageObjectBase(TiffDirectory directory, int width, int height)
        {
            this.width = width;
            this.height = height;
            rowsPerStrip = directory.FindTag(278U) ? (int)directory.ReadUnsignedValue() : height;
            // BlackIsZero (1) stores the coded white runs as black: the PDF filter inverts them (BlackIs1).
            blackIsOne = directory.FindTag(262U) && directory.ReadShortValue() == 1;
            bool reverseBits = directory.FindTag(266U) && directory.ReadShortValue() == 2;
            uint[] offsets = directory.FindTag(273U) ? directory.ReadIntArray() : null;
            uint[] byteCounts = directory.FindTag(279U) ? directory.ReadIntArray() : null;
            data = DecodeStrip(directory, offsets, byteCounts, reverseBits);
        }

        internal new int Width
        {
            get { return width; }
        }

        internal new int Height
        {
            get { return height; }
        }

        internal int RowsPerStrip
        {
            get { return rowsPerStrip; }
        }

        internal bool BlackIsOne
        {
            get { return blackIsOne; }
        }

        internal override byte[] GetImageData()
        {
            return data;
        }

        /// <summary>
        /// The strips one after another, each byte's bits reversed when reverseBits is set. A
        /// strip that runs past the end of the file throws.
        /// </summary>
        protected virtual byte[] DecodeStrip(TiffDirectory directory, uint[] offsets, uint[] byteCounts, bool reverseBits)
        {
            if (offsets == null || byteCounts == null || offsets.Length != byteCounts.Length)
            {
                throw new Graphics.BelleTor.Imaging.FaxDecodeException("Image Not Supported.");
            }
            long total = 0;
            for (int i = 0; i < byteCounts.Length; i++)
            {
                if ((long)offsets[i] + byteCounts[i] > directory.FileLength)
                {
                    throw new Graphics.BelleTor.Imaging.FaxDecodeException("Image Not Supported.");
                }
                total += byteCounts[i];
            }
            byte[] output = new byte[total];
            int position = 0;
            for (int i = 0; i < offsets.Length; i++)
            {
                directory.ReadBytesInto(offsets[i], output, position, (int)byteCounts[i]);
                position += (int)byteCounts[i];
            }
            if (reverseBits)
            {
                for (int i = 0; i < output.Length; i++)
                {
                    output[i] = BitReverseTable[output[i]];
                }
            }
            return output;
        }
    }
}
