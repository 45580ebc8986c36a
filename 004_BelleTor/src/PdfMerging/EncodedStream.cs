/*
 * Serves a PDF stream whose bytes stay in a shared ByteSource at a given offset, with Length bytes
 * taken from the base class. SetOffset must be called before any read or write. GetRawData first
 * decrypts in place when an encrypted-data reader is present. Raw and decoded reads both go
 * through DecodeData, which runs an optional ASCII85 or ASCIIHex stage and then Flate or LZW over
 * either that output or the source bytes. The write methods copy the undecoded bytes straight from
 * the source.
 */
using System;

namespace PdfMerging
{
    internal class EncodedStream : StreamObject
    {
        /// <summary>
        /// This is a shared byte buffer that this stream only indexes into. GetRawData may
        /// overwrite its bytes when it decrypts.
        /// </summary>
        private Pdf.Parsing.ByteSource source;
        private int offset;

        internal EncodedStream(Pdf.Parsing.ByteSource source, DocumentReaderBase reader, EntryNode node) : base(reader, node, -1)
        {
            this.source = source;
        }

        internal void SetOffset(int value)
        {
            offset = value;
        }

        /// <summary>
        /// Decodes ASCII85 from start until a '~' byte or a short final group. The buffer is sized
        /// Length*4+4 because a single 'z' expands to four bytes, the largest ratio. It is then
        /// trimmed to the bytes actually written.
        /// </summary>
        private byte[] DecodeAscii85(int start)
        {
            byte[] buffer = new byte[Length * 4 + 4];
            int position = SkipWhitespace(start);
            int count = 0;
            while (source.Data[position] != 126)
            {
                if (source.Data[position] == 122)
                {
                    // The byte 'z' stands for a whole group of four zero bytes.
                    WriteZeroGroup(buffer, ref position, ref count);
                }
                else if (!DecodeAscii85Group(buffer, ref position, ref count))
                {
                    break;
                }
            }

            byte[] result = new byte[count];
            Array.Copy(buffer, result, count);
            return result;
        }

        /// <summary>
        /// Treats every byte at or below 32, that is space and all control bytes, as whitespace.
        /// </summary>
        private int SkipWhitespace(int position)
        {
            while (source.Data[position] <= 32)
            {
                position++;
            }
            return position;
        }

        private void WriteZeroGroup(byte[] buffer, ref int position, ref int count)
        {
            buffer[count++] = 0;
            buffer[count++] = 0;
            buffer[count++] = 0;
            buffer[count++] = 0;
            position++;
            position = SkipWhitespace(position);
        }

        /// <summary>
        /// Reads up to five base-85 digits, weighted by 85^4, 85^3, 85^2, 85 and 1, and skips
        /// whitespace between them. If '~' follows the second, third or fourth digit, the partial
        /// group is flushed as one, two or three bytes, and false stops the caller's loop. A full
        /// group writes four bytes and returns true.
        /// </summary>
        private bool DecodeAscii85Group(byte[] buffer, ref int position, ref int count)
        {
            int digits = 1;
            uint value = (source.Data[position++] - 33u) * 52200625u;
            position = SkipWhitespace(position);
            value += (source.Data[position++] - 33u) * 614125u;
            position = SkipWhitespace(position);
            if (source.Data[position] == 126)
            {
                WriteAscii85Bytes(buffer, ref count, value, digits);
                position = SkipWhitespace(position);
                return false;
            }
            digits++;
            value += (source.Data[position++] - 33u) * 7225u;
            position = SkipWhitespace(position);
            if (source.Data[position] == 126)
            {
                WriteAscii85Bytes(buffer, ref count, value, digits);
                position = SkipWhitespace(position);
                return false;
            }
            digits++;
            value += (source.Data[position++] - 33u) * 85u;
            position = SkipWhitespace(position);
            if (source.Data[position] == 126)
            {
                WriteAscii85Bytes(buffer, ref count, value, digits);
                position = SkipWhitespace(position);
                return false;
            }
            digits++;
            value += source.Data[position++] - 33u;
            WriteAscii85Bytes(buffer, ref count, value, digits);
            position = SkipWhitespace(position);
            return true;
        }

        /// <summary>
        /// Here digits is the number of bytes to emit. For a short group, the weight of the first
        /// missing digit is added so the truncated value rounds up, and then bytes are taken from
        /// the most significant end. Example: '!!' sums to 0, plus 614125 gives 0x00095EED, and the
        /// single byte written is 0x00.
        /// </summary>
        private void WriteAscii85Bytes(byte[] buffer, ref int count, uint value, int digits)
        {
            if (digits == 1)
            {
                value += 614125u;
            }
            if (digits == 2)
            {
                value += 7225u;
            }
            if (digits == 3)
            {
                value += 85u;
            }
            buffer[count++] = (byte)((value & 4278190080u) >> 24);
            if (digits == 1)
            {
                return;
            }
            buffer[count++] = (byte)((value & 16711680u) >> 16);
            if (digits == 2)
            {
                return;
            }
            buffer[count++] = (byte)((value & 65280u) >> 8);
            if (digits == 3)
            {
                return;
            }
            buffer[count++] = (byte)(value & 255u);
        }

        internal override byte[] GetEncodedData()
        {
            // Returns a copy of the stored bytes with no decryption or filter decoding.
            byte[] encoded = new byte[Length];
            Array.Copy(source.Data, offset, encoded, 0, Length);
            return encoded;
        }

        internal override byte[] GetRawData()
        {
            // Decrypt works in place on the shared source and returns the plaintext length. That
            // length replaces Length, so later reads and writes use the decrypted span.
            if (EncryptedDataReader != null)
            {
                EncryptedLength = EncryptedDataReader.Decrypt(source.Data, offset, Length);
                Length = EncryptedLength;
            }
            return DecodeData(0);
        }

        internal override byte[] GetDecodedData()
        {
            // Asks for one extra trailing zero byte.
            return DecodeData(1);
        }

        /// <summary>
        /// Here extraBytes is the number of zero bytes appended after the decoded data on the
        /// Flate, LZW and unfiltered paths. The ASCII85-only and ASCIIHex-only paths return without
        /// them.
        /// </summary>
        private byte[] DecodeData(int extraBytes)
        {
            // An empty stream yields just extraBytes zero bytes.
            if (Length == 0)
            {
                return new byte[extraBytes];
            }

            byte[] data = null;
            if (IsAscii85Encoded)
            {
                data = DecodeAscii85(offset);
                // Returns here unless a Flate or LZW stage still has to run over the ASCII85
                // output.
                if (!IsZipped && !IsLZWEncoded)
                {
                    return data;
                }
            }
            if (IsAsciiHexEncoded)
            {
                byte[] encoded = new byte[Length];
                Array.Copy(source.Data, offset, encoded, 0, Length);
                Compression.Filters.AsciiHexDecoder asciiHexDecode = new Compression.Filters.AsciiHexDecoder();
                data = asciiHexDecode.Decode(encoded, 0);
                if (!IsZipped && !IsLZWEncoded)
                {
                    return data;
                }
            }
            // Flate reads the output of the ASCII stage when there was one, otherwise the raw span
            // in the source.
            if (IsZipped)
            {
                byte[] buffer = new byte[Length * 4];
                Compression.Filters.FlateDecoder flateDecoder = new Compression.Filters.FlateDecoder();

                if (IsAscii85Encoded || IsAsciiHexEncoded)
                {
                    flateDecoder.SetInput(data, 0, data.Length);
                }
                else
                {
                    flateDecoder.SetInput(source.Data, offset, Length);
                }
                int count = flateDecoder.Inflate(buffer);

                // A completely filled buffer may mean more output remains. Inflation then
                // continues into fresh buffers of the same size until one comes back partly
                // filled, and all chunks are joined. Example: Length 100 gives 400-byte buffers;
                // 900 bytes of output fill two buffers and leave 100 in a third, so data is
                // 400*2+100+extraBytes long.
                if (count == buffer.Length)
                {
                    System.Collections.ArrayList chunks = new System.Collections.ArrayList(4);
                    while (count >= buffer.Length)
                    {
                        chunks.Add(buffer);
                        buffer = new byte[buffer.Length];
                        count = flateDecoder.Inflate(buffer);
                    }

                    data = new byte[buffer.Length * chunks.Count + count + extraBytes];
                    int index = 0;
                    foreach (byte[] chunk in chunks)
                    {
                        Array.Copy(chunk, 0, data, index++ * buffer.Length, buffer.Length);
                    }
                    Array.Copy(buffer, 0, data, index * buffer.Length, count);
                }
                else
                {
                    data = new byte[count + extraBytes];
                    Array.Copy(buffer, data, count);
                }
            }
            if (IsLZWEncoded)
            {
                Compression.Filters.LzwDecoder lzwDecode;
                // LZW reads the ASCII stage output when present, otherwise the source span. Its
                // result is copied into a new array with extraBytes to spare.
                if (IsAscii85Encoded || IsAsciiHexEncoded)
                {
                    lzwDecode = new Compression.Filters.LzwDecoder(data, 0, Length * 4);
                }
                else
                {
                    lzwDecode = new Compression.Filters.LzwDecoder(source.Data, offset, Length * 4);
                }

                data = new byte[lzwDecode.Length + extraBytes];
                Array.Copy(lzwDecode.Data, data, lzwDecode.Length);
            }
            else if (!IsZipped && !IsAscii85Encoded && !IsAsciiHexEncoded)
            {
                data = new byte[Length + extraBytes];
                Array.Copy(source.Data, offset, data, 0, Length);
            }

            return data;
        }

        /// <summary>
        /// Writes the base class entries, then the length key with the current Length, then the
        /// stored stream bytes. Excluded objects write nothing.
        /// </summary>
        internal override void WriteTo(Core.BelleTor.IO.PdfWriter writer)
        {
            if (Include)
            {
                writer.WriteDictionaryOpen();
                WriteEntries(writer);
                writer.WriteName(lengthKey);
                writer.WriteStreamLength(Length);
                writer.WriteDictionaryClose();
                WriteStreamData(writer);
            }
        }

        /// <summary>
        /// Metadata streams go through WriteUnencryptedStream only when the target document has
        /// security settings that leave metadata unencrypted. Every other stream goes through
        /// WriteStream.
        /// </summary>
        internal void WriteStreamData(Core.BelleTor.IO.PdfWriter writer)
        {
            if (Type != PdfDictionaryType.Metadata)
            {
                writer.WriteStream(source.Data, offset, Length);
                return;
            }

            if (writer.Document.Security == null)
            {
                writer.WriteStream(source.Data, offset, Length);
                return;
            }

            if (writer.Document.Security.IsEncryptMetadata)
            {
                writer.WriteStream(source.Data, offset, Length);
                return;
            }

            writer.WriteUnencryptedStream(source.Data, offset, Length);
        }

        /// <summary>
        /// Expects the caller to have opened the dictionary and written the other entries. This
        /// method adds the length key, closes the dictionary and writes the stream encrypted.
        /// </summary>
        internal override void WriteContent(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteName(lengthKey);
            // The declared length is Length plus 16 plus padding up to the next multiple of 16,
            // which always adds 1 to 16 bytes. Example: Length 20 gives 20+16+12 = 48, and Length
            // 32 gives 32+16+16 = 64.
            writer.WriteNumber(Length + 16 + (16 - Length % 16));
            writer.WriteDictionaryClose();
            writer.WriteEncryptedStream(source.Data, offset, Length);
        }
    }
}
