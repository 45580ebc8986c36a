/*
 * Provides three JPEG decoding pieces: a settings holder per component, a Huffman lookup builder
 * and an integer inverse DCT. JpegComponent only stores what callers assign, including two
 * HuffmanTable references and the Dequant bytes. HuffmanTable turns sixteen per-length code counts
 * into canonical codes, a 512-slot Fast table, and per-length MaxCode and Delta tables. InverseDct
 * turns 64 coefficients into an 8 by 8 block of bytes in two passes. The first pass writes columns
 * into the shared Tmp2D buffer, the second writes rows into the destination, and all constants are
 * scaled by 4096.
 */
using System;

namespace JpegDecoding
{
    /// <summary>
    /// Setters store values unchecked and nothing is derived from anything else; unassigned
    /// references stay null and integers 0.
    /// </summary>
    internal class JpegComponent
    {
        private int id;
        private int dcPred;
        private HuffmanTable huffDc;
        private HuffmanTable huffAc;
        private byte[] dequant;
        private int blocksPerMcuVert;
        private int blocksPerMcuHorz;
        private int width;
        private int minReqWidth;
        private int minReqHeight;
        private int outPos;
        private int upsampler;

        internal JpegComponent(int id)
        {
            this.id = id;
        }

        internal int ID
        {
            get { return id; }
        }

        internal int DcPred
        {
            get { return dcPred; }
            set { dcPred = value; }
        }

        internal HuffmanTable HuffDC
        {
            get { return huffDc; }
            set { huffDc = value; }
        }

        internal HuffmanTable HuffAC
        {
            get { return huffAc; }
            set { huffAc = value; }
        }

        internal int MinReqWidth
        {
            get
            {
                return minReqWidth;
            }

            set
            {
                minReqWidth = value;
            }
        }

        internal int MinReqHeight
        {
            get
            {
                return minReqHeight;
            }

            set
            {
                minReqHeight = value;
            }
        }

        internal int Width
        {
            get
            {
                return width;
            }

            set
            {
                width = value;
            }
        }

        internal int BlocksPerMCUHorz
        {
            get
            {
                return blocksPerMcuHorz;
            }

            set
            {
                blocksPerMcuHorz = value;
            }
        }

        internal int BlocksPerMCUVert
        {
            get
            {
                return blocksPerMcuVert;
            }

            set
            {
                blocksPerMcuVert = value;
            }
        }

        internal byte[] Dequant
        {
            get
            {
                return dequant;
            }

            set
            {
                dequant = value;
            }
        }

        internal int OutPos
        {
            get
            {
                return outPos;
            }
        }

        internal int Upsampler
        {
            get
            {
                return upsampler;
            }

            set
            {
                upsampler = value;
            }
        }
    }

    internal class HuffmanTable
    {
        /// <summary>
        /// Fast gets 1 &lt;&lt; 9 = 512 slots; since this is a mutable static, a change affects
        /// only tables built afterwards.
        /// </summary>
        internal static int FastBits = 9;

        private byte[] fast;
        private byte[] values;
        private byte[] size;
        private int[] maxCode;
        private int[] delta;

        /// <summary>
        /// lengths[i] counts the codes that are i + 1 bits long and needs at least 16 entries;
        /// their total, at most 256 because huffcode has 256 slots, sizes Values and Size. Values
        /// is left all zero here, to be filled through the array the Values property returns.
        /// </summary>
        internal HuffmanTable(int[] lengths)
        {
            int codeLengthSum = 0;
            for (int i = 0; i < 16; ++i)
                codeLengthSum += lengths[i];
            fast = new byte[1 << FastBits];
            values = new byte[codeLengthSum];
            size = new byte[codeLengthSum];
            // Both are indexed by code length starting at 1, and MaxCode also uses slot 17.
            maxCode = new int[18];
            delta = new int[17];

            int p = 0;
            int n = 0;
            int k;
            // Writes one length per symbol, in order: lengths starting {0, 2, 1} give Size {2, 2,
            // 3}.
            for (; p < 16; ++p)
            {
                for (k = 0; k < lengths[p]; ++k)
                    size[n++] = (byte)(p + 1);
            }
            int[] huffcode = new int[256];
            int code = 0;
            k = 1;
            int j = 0;
            for (; k <= 16; ++k)
            {
                // For any length-k code, symbol index = code + Delta[k]. With {0, 2, 1}, the
                // length-2 codes are 0 and 1, the running code then doubles to 4, and Delta[3] = 2
                // - 4 = -2 maps code 4 to symbol 2.
                delta[k] = j - code;
                if ((j < codeLengthSum) && (size[j] == k))
                {
                    do
                    {
                        huffcode[j++] = code;
                        code += 1;
                    }
                    while ((j < codeLengthSum) && (size[j] == k));
                    // Catches too many codes for k bits: three length-1 codes reach code 2, and 2
                    // >= 1 << 1 throws.
                    if (code - 1 >= (1 << k))
                        throw new Graphics.BelleTor.Imaging.FaxDecodeException("Bad code length");
                }
                // Parsed as code << (16 - k), giving the first code past this length, left-aligned
                // to 16 bits; in the example, MaxCode[3] = 5 << 13 = 40960.
                maxCode[k] = code << 16 - k;
                code <<= 1;
            }
            // The loop ends with k at 17, so this slot becomes an int.MaxValue sentinel.
            maxCode[k] = int.MaxValue;
            // 255 marks the slots that no code of 9 bits or fewer reaches.
            for (int m = 0; m < fast.Length; ++m)
                fast[m] = byte.MaxValue;
            k = 0;
            // A code of length l up to 9 bits fills 1 << (9 - l) slots, starting at its code
            // shifted to 9 bits, and stores the symbol index rather than the value; code 4 of
            // length 3 fills slots 256 to 319 with 2.
            for (; k < j; k++)
            {
                int l = size[k];
                if (l <= FastBits)
                {
                    int v = huffcode[k] << FastBits - l;
                    for (int m = 1 << FastBits - l, x = 0; x < m; x++)
                        fast[v + x] = (byte)k;
                }
            }
        }

        internal int NumSymbols
        {
            get { return values.Length; }
        }

        internal byte[] Fast
        {
            get
            {
                return fast;
            }
        }

        internal byte[] Values
        {
            get
            {
                return values;
            }
        }

        internal byte[] Size
        {
            get
            {
                return size;
            }
        }

        internal int[] MaxCode
        {
            get
            {
                return maxCode;
            }
        }

        internal int[] Delta
        {
            get
            {
                return delta;
            }
        }
    }

    internal class InverseDct
    {
        public InverseDct()
        {
        }

        /// <summary>
        /// ToFixed multiplies by 4096 and rounds, so 0.5411961 becomes 2217.
        /// </summary>
        private static int Fix0541196100 = ToFixed(0.5411961);
        private static int FixMinus1847759065 = ToFixed(-1.847759065);
        private static int Fix0765366865 = ToFixed(0.765366865);
        private static int Fix1175875602 = ToFixed(1.175875602);
        private static int Fix0298631336 = ToFixed(0.298631336);
        private static int Fix2053119869 = ToFixed(2.053119869);
        private static int Fix3072711026 = ToFixed(3.072711026);
        private static int Fix1501321110 = ToFixed(1.50132111);
        private static int FixMinus0899976223 = ToFixed(-0.899976223);
        private static int FixMinus2562915447 = ToFixed(-2.562915447);
        private static int FixMinus1961570560 = ToFixed(-1.96157056);
        private static int FixMinus0390180644 = ToFixed(-0.390180644);
        /// <summary>
        /// Written by the column pass, read by the row pass and returned by Tmp2D, so one instance
        /// cannot decode two blocks at once.
        /// </summary>
        private int[] tmp2D = new int[64];

        internal int[] Tmp2D
        {
            get { return tmp2D; }
        }

        /// <summary>
        /// Column i reads data[i], data[i + 8] up to data[i + 56], so data needs 64 entries.
        /// Results go to the same positions in Tmp2D, leaving each row contiguous for WriteBlock.
        /// </summary>
        private void TransformColumns(short[] data)
        {
            int[] temp = this.tmp2D;
            int i = 0;
            int var;
            do
            {
                short s0 = data[i + 0];
                int d1 = data[i + 8];
                int d2 = data[i + 16];
                int d3 = data[i + 24];
                int d4 = data[i + 32];
                int d5 = data[i + 40];
                int d6 = data[i + 48];
                int d7 = data[i + 56];
                // Even part, from rows 0, 2, 4 and 6. + binds tighter than <<, so (s0 + d4) is
                // scaled by 4096 like the constants, and 512 rounds the later >> 10.
                int intermediate = (d2 + d6) * Fix0541196100;
                int ints0 = (s0 + d4 << 12) + 512;
                int ints4 = (s0 - d4 << 12) + 512;
                int int2 = intermediate + d6 * FixMinus1847759065;
                int int6 = intermediate + d2 * Fix0765366865;
                int int10 = ints0 + int6;
                int int13 = ints0 - int6;
                int int11 = ints4 + int2;
                int int12 = ints4 - int2;
                // Odd part, from rows 1, 3, 5 and 7; the Fix1175875602 product is shared by all
                // four odd outputs.
                intermediate = d7 + d1;
                ints0 = d5 + d3;
                ints4 = d7 + d3;
                int2 = d5 + d1;
                int6 = (ints4 + int2) * Fix1175875602;
                intermediate = int6 + intermediate * FixMinus0899976223;
                ints0 = int6 + ints0 * FixMinus2562915447;
                ints4 *= FixMinus1961570560;
                int2 *= FixMinus0390180644;
                int ints5 = d7 * Fix0298631336 + intermediate + ints4;
                int int3 = d5 * Fix2053119869 + ints0 + int2;
                int int4 = d3 * Fix3072711026 + ints0 + ints4;
                int int1 = d1 * Fix1501321110 + intermediate + int2;
                // Sums and differences pair rows 0/7, 1/6, 2/5 and 3/4; >> 10 leaves the values
                // scaled by 4 for the row pass.
                temp[i] = int10 + int1 >> 10;
                temp[i + 56] = int10 - int1 >> 10;
                temp[i + 8] = int11 + int4 >> 10;
                temp[i + 48] = int11 - int4 >> 10;
                temp[i + 16] = int12 + int3 >> 10;
                temp[i + 40] = int12 - int3 >> 10;
                temp[i + 24] = int13 + ints5 >> 10;
                temp[i + 32] = int13 - ints5 >> 10;
                var = i + 1;
                i = var;
            }
            while (var < 8);
        }

        /// <summary>
        /// The column pass must run first because the row loop reads Tmp2D. Each of the eight rows
        /// writes eight bytes and then moves destinationOffset on by destinationStride.
        /// </summary>
        internal void WriteBlock(byte[] destination, int destinationOffset, int destinationStride, short[] data)
        {
            TransformColumns(data);

            int[] temp = this.tmp2D;
            for (int i = 0; i < 64; i += 8)
            {
                // 4112 << 12 equals (1 << 16) + (128 << 17), so after Clamp drops 17 bits each
                // output is rounded and raised by 128; through ints0 and ints4 this reaches all
                // eight outputs.
                int intermediate = temp[i + 0] + 4112;
                int i1 = temp[i + 1];
                int i2 = temp[i + 2];
                int i3 = temp[i + 3];
                int i4 = temp[i + 4];
                int i5 = temp[i + 5];
                int i6 = temp[i + 6];
                int i7 = temp[i + 7];
                int ints2 = (i2 + i6) * Fix0541196100;
                int ints0 = intermediate + i4 << 12;
                int ints4 = intermediate - i4 << 12;
                int int2 = ints2 + i6 * FixMinus1847759065;
                int int6 = ints2 + i2 * Fix0765366865;
                int int10 = ints0 + int6;
                int int13 = ints0 - int6;
                int int11 = ints4 + int2;
                int int12 = ints4 - int2;
                intermediate = i7 + i1;
                ints0 = i5 + i3;
                ints4 = i7 + i3;
                int2 = i5 + i1;
                int6 = (ints4 + int2) * Fix1175875602;
                intermediate = int6 + intermediate * FixMinus0899976223;
                ints0 = int6 + ints0 * FixMinus2562915447;
                ints4 *= FixMinus1961570560;
                int2 *= FixMinus0390180644;
                int ints5 = i7 * Fix0298631336 + intermediate + ints4;
                int int3 = i5 * Fix2053119869 + ints0 + int2;
                int int4 = i3 * Fix3072711026 + ints0 + ints4;
                int int1 = i1 * Fix1501321110 + intermediate + int2;

                // A row that would pass the end of destination is skipped, but the offset still
                // advances for the next row.
                if (destinationOffset + 7 < destination.Length)
                {
                    destination[destinationOffset] = Clamp(int10 + int1);
                    destination[destinationOffset + 7] = Clamp(int10 - int1);
                    destination[destinationOffset + 1] = Clamp(int11 + int4);
                    destination[destinationOffset + 6] = Clamp(int11 - int4);
                    destination[destinationOffset + 2] = Clamp(int12 + int3);
                    destination[destinationOffset + 5] = Clamp(int12 - int3);
                    destination[destinationOffset + 3] = Clamp(int13 + ints5);
                    destination[destinationOffset + 4] = Clamp(int13 - ints5);
                }
                destinationOffset += destinationStride;
            }
        }

        /// <summary>
        /// 33423360 is 255 &lt;&lt; 17, so values from 0 up to it lose their low 17 bits, larger
        /// values give 255 and negatives give 0; for example, 128 &lt;&lt; 17 returns 128.
        /// </summary>
        private static byte Clamp(int x)
        {
            if (x >= 0)
            {
                if (x <= 33423360)
                    return (byte)(x >>> 17);
                else
                    return (byte)255;
            }
            else
                return (byte)0;
        }

        private static int ToFixed(double x)
        {
            return (int)Math.Round((x * 4096));
        }
    }
}
