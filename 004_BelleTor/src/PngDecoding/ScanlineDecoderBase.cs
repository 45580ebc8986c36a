/*
 * Holds the row-level work shared by the scanline decoders: it reverses the five PNG filter types
 * one row at a time, computes the Paeth predictor, counts filter bytes for interlaced data and
 * builds a transparency byte array. In UnfilterRow, callers pass the inflated buffer, a byte
 * offset they own by reference, and the previous unfiltered row; it returns the next unfiltered
 * row and advances the offset. Subclasses implement Decode and read the PngFile through ImageData.
 */
using Drawing;

namespace PngDecoding
{
    abstract class ScanlineDecoderBase
    {
        PngFile imageData;
        internal abstract PixelImage Decode(FormatCode format);

        internal ScanlineDecoderBase(PngFile pngFile)
        {
            imageData = pngFile;
        }

        internal PngFile ImageData { get { return imageData; } }
        /// <summary>
        /// Returns null when Transparency is null, when source is neither gray nor paletted, or
        /// when target is neither gray nor color; for a gray source the Transparency array itself
        /// is returned.
        /// </summary>
        internal byte[] GetTransparencyPalette(FormatCode source, FormatCode target)
        {
            byte[] _Raw = null;

            if (imageData.Transparency != null)
            {
                switch (source)
                {
                    case FormatCode.ImageTypeGray:
                        if (target == FormatCode.ImageTypeGray || target == FormatCode.ImageTypeColor)
                            _Raw = imageData.Transparency;
                        break;
                    case FormatCode.ImageTypePaleted:
                        // For each Transparency entry equal to 0 with a valid palette index, that
                        // entry's three colour bytes are written twice each, so 10, 20, 30 becomes
                        // 10, 10, 20, 20, 30, 30. A later match overwrites an earlier one, and
                        // null remains if nothing matches.
                        byte[] _od = null;
                        if (target == FormatCode.ImageTypeGray || target == FormatCode.ImageTypeColor)
                        {
                            for (int index = 0; index < ImageData.Transparency.Length; index++)
                            {
                                // The bound keeps index * 3 + 2 inside Palettte: with 12 palette
                                // bytes only indexes 0 to 3 pass.
                                if (ImageData.Transparency[index] == 0 && index <= ((ImageData.Palettte.Length /3)-1))
                                {
                                    if (_od == null)
                                        _od = new byte[6];
                                    _od[0] = ImageData.Palettte[index * 3];
                                    _od[1] = ImageData.Palettte[index * 3];

                                    _od[2] = ImageData.Palettte[(index * 3)+1];
                                    _od[3] = ImageData.Palettte[(index * 3)+1];

                                    _od[4] = ImageData.Palettte[(index * 3)+2];
                                    _od[5] = ImageData.Palettte[(index * 3)+2];

                                }
                            }

                        }
                        _Raw = _od;
                        break;
                }
            }
            return _Raw;
        }
        /// <summary>
        /// peixel is bytes per pixel, peixelIndex the row's pixel count, lstColor the previous
        /// unfiltered row or null, and offset ends just past the bytes consumed. A filter type
        /// outside 0 to 4 matches no case, so only the type byte is consumed and a zero-filled row
        /// is returned.
        /// </summary>
        internal byte[] UnfilterRow(byte[] Raw, int peixel, byte[] lstColor, int peixelIndex, ref int offset)
        {
            // A row of an empty interlace pass has no filter byte.
            if (peixelIndex == 0)
                return new byte[0];
            byte[] _ReceivedRaw = new byte[peixelIndex * peixel];
            byte _FilterType = Raw[offset++];

            switch (_FilterType)
            {
                case 0:
                    for (int i = 0; i < _ReceivedRaw.Length; i++)
                        _ReceivedRaw[i] = Raw[offset++];
                    break;

                // Sub copies the first pixel's bytes as they are, and each later byte adds the
                // byte one pixel to its left; % 256 wraps, so 200 + 100 gives 44.
                case 1:
                    for (int i = 0; i < _ReceivedRaw.Length; i++)
                    {
                        if (i < peixel)
                            _ReceivedRaw[i] = Raw[offset++];
                        else
                            _ReceivedRaw[i] = (byte)((Raw[offset++] + _ReceivedRaw[i - peixel]) % 256);
                    }
                    break;

                // Up adds the byte directly above; with no previous row the stored bytes are used
                // unchanged.
                case 2:
                    for (int i = 0; i < _ReceivedRaw.Length; i++)
                    {
                        if (lstColor == null)
                            _ReceivedRaw[i] = Raw[offset++];
                        else
                            _ReceivedRaw[i] = (byte)((Raw[offset++] + lstColor[i]) % 256);
                    }
                    break;

                // Average adds the integer mean of left and above, treating a missing neighbour as
                // 0. Left 200 and above 100 give 150, and the sum is taken in int so it cannot
                // wrap before halving.
                case 3:
                    for (int i = 0; i < _ReceivedRaw.Length; i++)
                    {
                        if (lstColor == null)
                        {
                            if (i >= peixel)
                                _ReceivedRaw[i] = (byte)((Raw[offset++] + (_ReceivedRaw[i - peixel]) / 2) % 256);
                            else
                                _ReceivedRaw[i] = Raw[offset++];
                        }
                        else
                        {
                            if (i < peixel)
                                _ReceivedRaw[i] = (byte)((Raw[offset++] + (lstColor[i]) / 2) % 256);
                            else
                                _ReceivedRaw[i] = (byte)((Raw[offset++] + (_ReceivedRaw[i - peixel] + lstColor[i]) / 2) % 256);


                        }

                    }
                    break;

                // Without a row above, Paeth reduces to the left byte, and for the first pixel
                // with a row above it reduces to the byte above, so those cases skip
                // PaethPredictor.
                case 4:
                    for (int i = 0; i < _ReceivedRaw.Length; i++)
                    {
                        if (lstColor == null)
                        {
                            if (i >= peixel)
                                _ReceivedRaw[i] = (byte)((Raw[offset++] + (_ReceivedRaw[i - peixel])) % 256);
                            else
                                _ReceivedRaw[i] = Raw[offset++];
                        }
                        else
                        {
                            if (i < peixel)
                                _ReceivedRaw[i] = (byte)((Raw[offset++] + (lstColor[i])) % 256);
                            else
                                _ReceivedRaw[i] = (byte)((Raw[offset++] + PaethPredictor(_ReceivedRaw[i - peixel], lstColor[i], lstColor[i - peixel])) % 256);
                        }

                    }
                    break;
            }

            return _ReceivedRaw;
        }
        /// <summary>
        /// Picks the neighbour nearest to left + above - upperLeft, with ties favouring left, then
        /// above. With left 10, above 20 and upperLeft 15, pa = 5, pb = 5 and pc = 0, so 15 is
        /// returned.
        /// </summary>
        internal int PaethPredictor(byte left, byte above, byte upperLeft)
        {
            int pa = above - upperLeft;

            int pb = left - upperLeft;

            int pc = (left + above) - (upperLeft + upperLeft);

            if (pa < 0)
                pa = pa * -1;

            if (pb < 0)
                pb = pb * -1;

            if (pc < 0)
                pc = pc * -1;

            if (pa <= pb && pa <= pc)
                return left;

            if (pb <= pc)
                return above;

            return upperLeft;
        }

        /// <summary>
        /// Sums the row counts of all seven passes, one filter byte per row, using the same
        /// formulas as the passes. The first term covers passes 1 and 2 together. For height 10 the
        /// terms are 4, 1, 3, 2, 5 and 5, totalling 20.
        /// </summary>
        internal uint GetInterlacedFilterBytes(int height)
        {
            int len = 0;

            int sets1 = height / 8;
            int extra1 = (height % 8) < 1 ? 0 : 1;
            len = len + ((sets1 + extra1)*2);

            int sets2 = height / 8;
            int extra2 = (height % 8) < 5 ? 0 : 1;
            len = len + ((sets2 + extra2) * 1);

            int sets3 = height / 8;
            int extra3 = (height % 8) < 5 ? 0 : 1;
            len = len + ((sets3 + extra3) * 2); len = len + ((height % 8) >= 1 && (height % 8) < 5 ? 1 : 0);

            int sets4 = height / 8;
            int extra4 = (height % 8) < 7 ? 0 : 1;
            len = len + ((sets4 + extra4) * 2); len = len + ((height % 8) >= 3 && (height % 8) < 7 ? 1 : 0);

            len = len + (((height / 8) + ((height % 8) < 7 ? 0 : 1)) * 4) + ((height % 8) >= 5 && (height % 8) < 7 ? 3 : 0) + ((height % 8) >= 3 && (height % 8) < 5 ? 2 : 0) + ((height % 8) >= 1 && (height % 8) < 3 ? 1 : 0);

            len = len + ((height / 8 + ((height % 8) == 8 ? 1 : 0)) * 4) + ((height % 8) >= 6 && (height % 8) < 8 ? 3 : 0) + ((height % 8) >= 4 && (height % 8) < 6 ? 2 : 0) + ((height % 8) >= 2 && (height % 8) < 4 ? 1 : 0);


            return (uint)(len);
        }
    }
}
