using System;
using Graphics.BelleTor.Imaging;

namespace App.Imaging.Fax {
    /// <summary>
    /// Joins the Group 4 coded strips of a TIFF into one CCITT stream for a PDF image: a strip is
    /// coded against an all-white line above it, so the first line of each strip after the first is
    /// coded again in horizontal mode (which needs no reference line), and the rest of the strip
    /// follows as it is; one end-of-facsimile-block closes the stream.
    /// </summary>
    internal class StripDecoder {
        // Codes (most significant bit first) and their lengths in bits of the white and black run
        // lengths 0 to 63 and of the make-up lengths 64 to 2560 in steps of 64 (ITU-T T.4); the
        // ones from 1792 on are common to both colours.
        private static readonly int[,] WhiteTerminatingCodes = {
            { 53, 8 }, { 7, 6 }, { 7, 4 }, { 8, 4 }, { 11, 4 }, { 12, 4 }, { 14, 4 }, { 15, 4 },
            { 19, 5 }, { 20, 5 }, { 7, 5 }, { 8, 5 }, { 8, 6 }, { 3, 6 }, { 52, 6 }, { 53, 6 },
            { 42, 6 }, { 43, 6 }, { 39, 7 }, { 12, 7 }, { 8, 7 }, { 23, 7 }, { 3, 7 }, { 4, 7 },
            { 40, 7 }, { 43, 7 }, { 19, 7 }, { 36, 7 }, { 24, 7 }, { 2, 8 }, { 3, 8 }, { 26, 8 },
            { 27, 8 }, { 18, 8 }, { 19, 8 }, { 20, 8 }, { 21, 8 }, { 22, 8 }, { 23, 8 }, { 40, 8 },
            { 41, 8 }, { 42, 8 }, { 43, 8 }, { 44, 8 }, { 45, 8 }, { 4, 8 }, { 5, 8 }, { 10, 8 },
            { 11, 8 }, { 82, 8 }, { 83, 8 }, { 84, 8 }, { 85, 8 }, { 36, 8 }, { 37, 8 }, { 88, 8 },
            { 89, 8 }, { 90, 8 }, { 91, 8 }, { 74, 8 }, { 75, 8 }, { 50, 8 }, { 51, 8 }, { 52, 8 },
        };

        private static readonly int[,] BlackTerminatingCodes = {
            { 55, 10 }, { 2, 3 }, { 3, 2 }, { 2, 2 }, { 3, 3 }, { 3, 4 }, { 2, 4 }, { 3, 5 },
            { 5, 6 }, { 4, 6 }, { 4, 7 }, { 5, 7 }, { 7, 7 }, { 4, 8 }, { 7, 8 }, { 24, 9 },
            { 23, 10 }, { 24, 10 }, { 8, 10 }, { 103, 11 }, { 104, 11 }, { 108, 11 }, { 55, 11 }, { 40, 11 },
            { 23, 11 }, { 24, 11 }, { 202, 12 }, { 203, 12 }, { 204, 12 }, { 205, 12 }, { 104, 12 }, { 105, 12 },
            { 106, 12 }, { 107, 12 }, { 210, 12 }, { 211, 12 }, { 212, 12 }, { 213, 12 }, { 214, 12 }, { 215, 12 },
            { 108, 12 }, { 109, 12 }, { 218, 12 }, { 219, 12 }, { 84, 12 }, { 85, 12 }, { 86, 12 }, { 87, 12 },
            { 100, 12 }, { 101, 12 }, { 82, 12 }, { 83, 12 }, { 36, 12 }, { 55, 12 }, { 56, 12 }, { 39, 12 },
            { 40, 12 }, { 88, 12 }, { 89, 12 }, { 43, 12 }, { 44, 12 }, { 90, 12 }, { 102, 12 }, { 103, 12 },
        };

        private static readonly int[,] WhiteMakeupCodes = {
            { 27, 5 }, { 18, 5 }, { 23, 6 }, { 55, 7 }, { 54, 8 }, { 55, 8 }, { 100, 8 }, { 101, 8 },
            { 104, 8 }, { 103, 8 }, { 204, 9 }, { 205, 9 }, { 210, 9 }, { 211, 9 }, { 212, 9 }, { 213, 9 },
            { 214, 9 }, { 215, 9 }, { 216, 9 }, { 217, 9 }, { 218, 9 }, { 219, 9 }, { 152, 9 }, { 153, 9 },
            { 154, 9 }, { 24, 6 }, { 155, 9 }, { 8, 11 }, { 12, 11 }, { 13, 11 }, { 18, 12 }, { 19, 12 },
            { 20, 12 }, { 21, 12 }, { 22, 12 }, { 23, 12 }, { 28, 12 }, { 29, 12 }, { 30, 12 }, { 31, 12 },
        };

        private static readonly int[,] BlackMakeupCodes = {
            { 15, 10 }, { 200, 12 }, { 201, 12 }, { 91, 12 }, { 51, 12 }, { 52, 12 }, { 53, 12 }, { 108, 13 },
            { 109, 13 }, { 74, 13 }, { 75, 13 }, { 76, 13 }, { 77, 13 }, { 114, 13 }, { 115, 13 }, { 116, 13 },
            { 117, 13 }, { 118, 13 }, { 119, 13 }, { 82, 13 }, { 83, 13 }, { 84, 13 }, { 85, 13 }, { 90, 13 },
            { 91, 13 }, { 100, 13 }, { 101, 13 }, { 8, 11 }, { 12, 11 }, { 13, 11 }, { 18, 12 }, { 19, 12 },
            { 20, 12 }, { 21, 12 }, { 22, 12 }, { 23, 12 }, { 28, 12 }, { 29, 12 }, { 30, 12 }, { 31, 12 },
        };

        private byte[] data = new byte[1024];
        private int bitLength;

        internal StripDecoder(TiffDirectory directory, uint[] offsets, uint[] byteCounts, bool reverseBits, int width, int height, int rowsPerStrip) {
            if (offsets == null || byteCounts == null || offsets.Length != byteCounts.Length) {
                throw new FaxDecodeException("Image Not Supported.");
            }
            int rowsLeft = height;
            for (int i = 0; i < offsets.Length; i++) {
                if ((long)offsets[i] + byteCounts[i] > directory.FileLength) {
                    throw new FaxDecodeException("Image Not Supported.");
                }
                byte[] strip = new byte[byteCounts[i]];
                directory.ReadBytesInto(offsets[i], strip, 0, strip.Length);
                if (reverseBits) {
                    for (int j = 0; j < strip.Length; j++) {
                        strip[j] = PdfImageNames.BitReverseTable[strip[j]];
                    }
                }
                int rows = Math.Min(rowsPerStrip, rowsLeft);
                rowsLeft -= rows;
                Group4FaxDecoder decoder = new Group4FaxDecoder(strip, width, rows, i > 0, offsets.Length);
                if (i > 0) {
                    WriteHorizontalLine(decoder);
                }
                // The rest of the strip after its first line (all of the first strip), up to its
                // end-of-facsimile-block.
                byte[] rest = new byte[strip.Length + 2];
                int bits = decoder.CopyRemaining(rest, 0);
                for (int bit = 0; bit < bits; bit++) {
                    WriteBits((rest[bit >> 3] >> (7 - (bit & 7))) & 1, 1);
                }
            }
            // End of facsimile block: two end-of-line codes.
            WriteBits(1, 12);
            WriteBits(1, 12);
        }

        /// <summary>
        /// The joined stream.
        /// </summary>
        internal byte[] Data {
            get { return data; }
        }

        /// <summary>
        /// Its length in bytes.
        /// </summary>
        internal int Length {
            get { return (bitLength + 7) / 8; }
        }

        /// <summary>
        /// The strip's first line in horizontal mode: its runs, white and black in turn.
        /// </summary>
        private void WriteHorizontalLine(Group4FaxDecoder decoder) {
            for (int i = 0; i < decoder.Length; i += 2) {
                WriteBits(1, 3);
                WriteRun(decoder[i], WhiteTerminatingCodes, WhiteMakeupCodes);
                WriteRun(i + 1 < decoder.Length ? decoder[i + 1] : 0, BlackTerminatingCodes, BlackMakeupCodes);
            }
        }

        private void WriteRun(int length, int[,] terminating, int[,] makeup) {
            while (length >= 2560 + 64) {
                WriteBits(makeup[39, 0], makeup[39, 1]);
                length -= 2560;
            }
            if (length >= 64) {
                int index = length / 64 - 1;
                WriteBits(makeup[index, 0], makeup[index, 1]);
                length -= (index + 1) * 64;
            }
            WriteBits(terminating[length, 0], terminating[length, 1]);
        }

        private void WriteBits(int code, int count) {
            for (int i = count - 1; i >= 0; i--) {
                if ((bitLength >> 3) >= data.Length) {
                    Array.Resize(ref data, data.Length * 2);
                }
                if (((code >> i) & 1) != 0) {
                    data[bitLength >> 3] |= (byte)(0x80 >> (bitLength & 7));
                }
                bitLength++;
            }
        }
    }
}
