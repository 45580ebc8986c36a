/*
 * Converts bytes into PDF417 byte-compaction codewords. Each full run of six bytes is read as one
 * big-endian number and written as five base-900 codewords by ToBase900, and a tail shorter than
 * six bytes is written as one codeword per byte. EncodeBytes compacts a whole array.
 * EncodeRemainder and EncodeBytesLimited stop at a codeword budget and write their progress back
 * into the shared CodewordEncoder (Start, ByteIndex, AllcodeCount) for a later call. Output goes
 * into an int array that Grow doubles when full, trimmed to the written count before it is
 * returned.
 */
using System;

namespace Barcodes
{
    internal class Pdf417ByteCompactor
    {
        /// <summary>
        /// Shared state. EncodeRemainder reads its Values, Start and CodeCount, and both budgeted
        /// methods write their progress back into it.
        /// </summary>
        private CodewordEncoder encoder;

        internal Pdf417ByteCompactor(CodewordEncoder encoder)
        {
            this.encoder = encoder;
        }

        internal int[] EncodeBytes(byte[] data)
        {
            // Starting size only; Grow doubles it whenever count reaches its length.
            int[] codewords = new int[128];
            int count = 0;
            int offset = 0;
            int remaining = data.Length;
            long value = 0L;
            int exponent;
            int[] group = new int[5];
            int[] result;
            for (int check = 0; check < data.Length; check++)
            {
                if (data[check] < 0 || data[check] > 255)
                {
                    throw new BarcodeDataException("Bytes are out of range");
                }
            }
            // Example with 8 bytes: the first pass turns bytes 0 to 5 into five codewords, and the
            // second copies bytes 6 and 7 as two codewords, seven in all. remaining then falls
            // below zero and the loop ends.
            while (remaining > 0)
            {
                if (remaining >= 6)
                {
                    value = 0L;
                    exponent = 5;
                    for (int pos = offset; pos < offset + 6; pos++)
                    {
                        // The byte at offset gets weight 256^5 and the sixth byte 256^0. Math.Pow
                        // is exact for these powers of two, and the total stays below 2^48.
                        value += data[pos] * (long)Math.Pow(256.0, exponent);
                        exponent--;
                    }
                    group = ToBase900(value);
                    for (int k = 0; k < group.Length; k++)
                    {
                        if (count < codewords.Length)
                        {
                            codewords[count] = group[k];
                            count++;
                        }
                        else
                        {
                            codewords = Grow(codewords);
                            codewords[count] = group[k];
                            count++;
                        }
                    }
                }
                else
                {
                    // A tail of one to five bytes is stored as raw byte values, each a codeword
                    // below 256.
                    for (int pos = offset; pos < data.Length; pos++)
                    {
                        if (count < codewords.Length)
                        {
                            codewords[count] = data[pos];
                            count++;
                        }
                        else
                        {
                            codewords = Grow(codewords);
                            codewords[count] = data[pos];
                            count++;
                        }
                    }
                }
                // After the tail branch this drives remaining to zero or below, which ends the
                // loop.
                remaining -= 6;
                offset += 6;
            }
            result = new int[count];
            Array.Copy(codewords, 0, result, 0, count);
            return result;
        }

        /// <summary>
        /// Compacts encoder.Values from encoder.Start onward into a budget of CodeCount - 1
        /// codewords, in steps of five, each step being one six-byte group or the whole tail.
        /// Example: CodeCount 12 gives a budget of 11, two steps and one padding codeword. With 20
        /// bytes left it writes 5 + 5 codewords plus one 900, and Start moves on by 12.
        /// </summary>
        internal int[] EncodeRemainder()
        {
            int count = 0;
            byte[] values = encoder.Values;
            int[] codewords = new int[128];
            long value = 0L;
            int exponent;
            int[] group = new int[5];
            int capacity = encoder.CodeCount;
            int start = encoder.Start;
            int remaining = values.Length - start;
            byte[] bytes = new byte[remaining];
            int offset = 0;
            int index = 0;
            int groups;
            int padding;
            int[] result;
            for (int pos = start; pos < values.Length; pos++)
            {
                bytes[index++] = values[pos];
            }
            for (int check = 0; check < bytes.Length; check++)
            {
                if (bytes[check] < 0 || bytes[check] > 255)
                {
                    throw new BarcodeDataException("Bytes are out of range");
                }
            }
            // One codeword of the budget is held back. The part of the budget that does not fill a
            // whole step of five becomes padding.
            capacity--;
            groups = capacity / 5;
            padding = capacity % 5;
            // With a budget below five no step fits, so the call throws BarcodeException instead
            // of returning nothing.
            if (groups <= 0)
            {
                throw new BarcodeException("Please increase the number of rows or columns in the barcode since the size is not enough to write any data into one or more of the barcodes.");
            }
            while (remaining > 0 && groups > 0)
            {
                if (remaining >= 6)
                {
                    value = 0L;
                    exponent = 5;
                    for (int pos = offset; pos < offset + 6; pos++)
                    {
                        value += bytes[pos] * (long)Math.Pow(256.0, exponent);
                        exponent--;
                    }
                    group = ToBase900(value);
                    for (int k = 0; k < group.Length; k++)
                    {
                        if (count < codewords.Length)
                        {
                            codewords[count] = group[k];
                            count++;
                        }
                        else
                        {
                            codewords = Grow(codewords);
                            codewords[count] = group[k];
                            count++;
                        }
                    }
                    remaining -= 6;
                    offset += 6;
                }
                else
                {
                    // The tail is written whole, whatever its length, and uses up one step just
                    // like a full group.
                    int written = 0;
                    for (int pos = offset; pos < bytes.Length; pos++)
                    {
                        if (count < codewords.Length)
                        {
                            codewords[count] = bytes[pos];
                            count++;
                            written++;
                        }
                        else
                        {
                            codewords = Grow(codewords);
                            codewords[count] = bytes[pos];
                            count++;
                            written++;
                        }
                    }
                    remaining -= written;
                    offset += written;
                }
                groups--;
            }
            // Padding with 900 is added only when every step was used, which includes the case
            // where the data ran out exactly on the last step.
            if (padding > 0 && groups == 0)
            {
                for (int k = 0; k < padding; k++)
                {
                    if (count < codewords.Length)
                    {
                        codewords[count] = 900;
                        count++;
                    }
                    else
                    {
                        codewords = Grow(codewords);
                        codewords[count] = 900;
                        count++;
                    }
                }
            }
            // Start is left on the first byte not yet compacted, and ByteIndex holds the number of
            // bytes this call consumed.
            encoder.Start = start + offset;
            encoder.ByteIndex = offset;
            result = new int[count];
            Array.Copy(codewords, 0, result, 0, count);
            return result;
        }

        /// <summary>
        /// Like EncodeBytes, but writes at most limit codewords. A six-byte group is taken only
        /// while five codewords still fit, and a tail is copied byte by byte until the budget is
        /// spent.
        /// </summary>
        internal int[] EncodeBytesLimited(byte[] data, int limit)
        {
            int[] codewords = new int[128];
            int count = 0;
            int offset = 0;
            int remaining = data.Length;
            long value = 0L;
            int exponent;
            int[] group = new int[5];
            int taken;
            int[] result;
            for (int check = 0; check < data.Length; check++)
            {
                if (data[check] < 0 || data[check] > 255)
                {
                    throw new BarcodeDataException("Bytes are out of range");
                }
            }
            while (remaining > 0 && limit > 0)
            {
                if (remaining >= 6)
                {
                    if (limit >= 5)
                    {
                        value = 0L;
                        exponent = 5;
                        for (int pos = offset; pos < offset + 6; pos++)
                        {
                            value += data[pos] * (long)Math.Pow(256.0, exponent);
                            exponent--;
                        }
                        group = ToBase900(value);
                        for (int k = 0; k < group.Length; k++)
                        {
                            if (count < codewords.Length)
                            {
                                codewords[count] = group[k];
                                count++;
                            }
                            else
                            {
                                codewords = Grow(codewords);
                                codewords[count] = group[k];
                                count++;
                            }
                        }
                        remaining -= 6;
                        offset += 6;
                        limit -= group.Length;
                    }
                    else
                    {
                        // With a full group pending but fewer than five codewords left, the rest
                        // of the budget becomes 900 padding. limit reaches 0 and offset does not
                        // move, so those six bytes stay unconsumed. Example: limit 4 with 8 bytes
                        // gives four 900s and Start 0.
                        int padded = 0;
                        for (; padded < limit; padded++)
                        {
                            if (count < codewords.Length)
                            {
                                codewords[count] = 900;
                                count++;
                            }
                            else
                            {
                                codewords = Grow(codewords);
                                codewords[count] = 900;
                                count++;
                            }
                        }
                        limit -= padded;
                    }
                }
                else
                {
                    taken = 0;
                    // Stops once the budget is spent, so part of the tail can remain unconsumed.
                    for (int pos = offset; pos < data.Length; pos++)
                    {
                        if (taken < limit)
                        {
                            if (count < codewords.Length)
                            {
                                codewords[count] = data[pos];
                                count++;
                            }
                            else
                            {
                                codewords = Grow(codewords);
                                codewords[count] = data[pos];
                                count++;
                            }
                            taken++;
                            continue;
                        }
                        break;
                    }
                    remaining -= taken;
                    offset += taken;
                    limit -= taken;
                }
            }
            // AllcodeCount receives the unused budget, which is 0 when it was filled. Start
            // receives the number of bytes consumed, counted within data and not within
            // encoder.Values. Example: limit 7 with 8 bytes gives 5 + 2 codewords, AllcodeCount 0
            // and Start 8.
            encoder.AllcodeCount = limit;
            encoder.Start = offset;
            result = new int[count];
            Array.Copy(codewords, 0, result, 0, count);
            return result;
        }

        /// <summary>
        /// Splits value into five base-900 digits, least significant first, then reverses them so
        /// the most significant comes first. 256^6 is below 900^5, so five digits always hold a
        /// six-byte value. Example: 901 gives 1, 1, 0, 0, 0, returned as 0, 0, 0, 1, 1.
        /// </summary>
        private int[] ToBase900(long value)
        {
            int[] digits = new int[5];
            int[] reversed = new int[5];
            int count = 0;
            int index = 0;
            long digit;
            int[] trimmed;
            for (int k = 0; k < 5; k++)
            {
                digit = value % 900L;
                value /= 900L;
                digits[count] = (int)digit;
                count++;
            }
            trimmed = new int[count];
            Array.Copy(digits, 0, trimmed, 0, count);
            reversed = new int[trimmed.Length];
            for (int k = trimmed.Length - 1; k >= 0; k--)
            {
                reversed[index] = trimmed[k];
                index++;
            }
            return reversed;
        }

        /// <summary>
        /// Doubles the array and keeps its contents. Callers write at index count right after
        /// calling it, and the doubled array always has room for that.
        /// </summary>
        private int[] Grow(int[] array)
        {
            int[] grown = new int[array.Length * 2];
            Array.Copy(array, 0, grown, 0, array.Length);
            return grown;
        }
    }
}
