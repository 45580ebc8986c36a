/*
 * Represents a PDF string token, either literal in parentheses or hexadecimal, by its offset and
 * length in a shared ByteSource. GetRawBytes decodes the token once and caches the result. It also
 * decrypts when the reader's data is encrypted and the security settings do not limit encryption
 * to file attachments. GetText turns those bytes into text and caches that too.
 * GetUndecryptedBytes decodes again without decrypting. WriteTo copies the original token when
 * neither side is encrypted; otherwise it writes the decrypted bytes through WriteText.
 */
using System;
using Core.BelleTor.IO;

namespace PdfMerging
{
    internal class StringObject : StringObjectBase
    {
        internal StringObject(Pdf.Parsing.ByteSource source, DocumentReaderBase reader, int offset, int length)
        {
            this.source = source;
            this.reader = reader;
            this.offset = offset;
            this.length = length;
        }

        internal override string GetText()
        {
            if (textDecoded)
            {
                return text;
            }
            bytes = GetRawBytes();
            // Leading bytes FE FF mark UTF-16 big-endian text. They are skipped and the rest is
            // decoded as UTF-16BE; anything else goes to PdfTextDecoder.
            if (bytes.Length > 1 && bytes[0] == 254 && bytes[1] == 255)
            {
                text = System.Text.Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
            }
            else
            {
                text = PdfTextDecoder.Decode(bytes);
            }

            textDecoded = true;
            return text;
        }

        internal override byte[] GetRawBytes()
        {
            if (bytes != null)
            {
                return bytes;
            }
            // A leading '(' marks a literal string, whose capacity excludes the two parentheses.
            // Otherwise it is a hex string, where (length-1)/2 bounds the byte count. Example: a
            // hex token <4142> of length 6 gives capacity 2.
            if (source[offset] == 40)
            {
                bytes = DecodeLiteral(offset + 1, length - 2);
            }
            else
            {
                bytes = DecodeHex(offset + 1, (length - 1) / 2);
            }

            // When Decrypt reports a nonzero length, the cached array is resized to it; a result
            // of zero leaves the array as it is.
            if (reader.DataEncrypted && reader.Document.Security != null && !reader.Document.Security.EncryptOnlyFileAttachments)
            {
                int decryptedLength = reader.Decrypt(bytes, 0, bytes.Length);
                if (decryptedLength != 0)
                {
                    Array.Resize(ref bytes, decryptedLength);
                }
            }

            return bytes;
        }

        internal override byte[] GetUndecryptedBytes()
        {
            // The cached bytes are undecrypted only when the reader's data is not encrypted.
            // Otherwise the token is decoded again from the source.
            if (bytes != null && !reader.DataEncrypted)
            {
                return bytes;
            }
            byte[] undecrypted;
            if (source[offset] == 40)
            {
                undecrypted = DecodeLiteral(offset + 1, length - 2);
            }
            else
            {
                undecrypted = DecodeHex(offset + 1, (length - 1) / 2);
            }

            return undecrypted;
        }

        internal override void WriteTo(PdfWriter writer)
        {
            if (Include)
            {
                // If the source was encrypted or the output has security settings, the decrypted
                // bytes go through WriteText. Otherwise the token's original bytes are copied
                // without encryption, keeping its exact form.
                if (reader.DataEncrypted || writer.Document.Security != null)
                {
                    writer.WriteText(GetRawBytes());
                    return;
                }

                writer.WriteTextRawWithoutEncryption(source.Data, offset, length);
            }
        }

        /// <summary>
        /// Decodes from just after '(' up to the matching ')', counting nesting depth so balanced
        /// inner parentheses stay in the text. Escaped parentheses go through the escape branch and
        /// never change the depth.
        /// </summary>
        private byte[] DecodeLiteral(int position, int capacity)
        {
            byte[] buffer = new byte[capacity];
            int count = 0;
            int depth = 1;
            bool escaped = false;
            while (depth > 0)
            {
                if (escaped)
                {
                    byte current = source[position];

                    switch (current)
                    {
                        // The escapes \b, \f, \n, \r and \t map to their control bytes.
                        case 98:
                            buffer[count++] = 8;
                            position++;
                            break;
                        case 102:
                            buffer[count++] = 12;
                            position++;
                            break;
                        case 110:
                            buffer[count++] = 10;
                            position++;
                            break;
                        case 114:
                            buffer[count++] = 13;
                            position++;
                            break;
                        case 116:
                            buffer[count++] = 9;
                            position++;
                            break;
                        // A backslash before a carriage return is dropped together with that
                        // return.
                        case 13:
                            position++;
                            break;
                        default:
                            // Up to three digit bytes are combined in base 8, and the result is
                            // kept as a byte. Example: \101 gives 65. Any other escaped byte, such
                            // as a backslash or a parenthesis, is copied as itself.
                            if (source[position] >= 48 && source[position] <= 57)
                            {
                                int octal = source[position++] - 48;
                                if (source[position] >= 48 && source[position] <= 57)
                                {
                                    octal *= 8;
                                    octal += source[position++] - 48;
                                    if (source[position] >= 48 && source[position] <= 57)
                                    {
                                        octal *= 8;
                                        octal += source[position++] - 48;
                                    }
                                }
                                buffer[count++] = (byte)octal;
                            }
                            else
                            {
                                buffer[count++] = source[position++];
                            }
                            break;
                    }

                    escaped = false;
                    continue;
                }

                byte next = source[position];
                if (next == 92)
                {
                    escaped = true;
                    position++;
                    continue;
                }
                if (next == 40)
                {
                    depth++;
                }
                else if (next == 41)
                {
                    depth--;
                }
                // The ')' that brings depth to zero is not copied, and it ends the loop.
                if (depth > 0)
                {
                    buffer[count++] = source[position++];
                }
            }
            byte[] result = new byte[count];
            Array.Copy(buffer, 0, result, 0, count);
            return result;
        }

        /// <summary>
        /// Reads hex digit pairs until '&gt;', skipping whitespace. An odd final digit is paired
        /// with '0', so &lt;A&gt; gives 0xA0.
        /// </summary>
        private byte[] DecodeHex(int position, int capacity)
        {
            byte[] buffer = new byte[capacity];
            int count = 0;
            while (source[position] != 62)
            {
                byte high = 0;
                position = source.SkipWhiteSpace(position);
                high = source[position++];
                position = source.SkipWhiteSpace(position);
                if (source[position] == 62)
                {
                    buffer[count++] = CombineHexDigits(high, 48);
                    break;
                }
                buffer[count++] = CombineHexDigits(high, source[position++]);
                position = source.SkipWhiteSpace(position);
            }
            byte[] result = new byte[count];
            Array.Copy(buffer, 0, result, 0, count);
            return result;
        }

        private byte CombineHexDigits(byte high, byte low)
        {
            return (byte)(HexValue(high) << 4 | HexValue(low));
        }

        /// <summary>
        /// Maps '0'-'9' to 0-9 and 'A'-'F' to 10-15; any higher byte is reduced by 87, so 'a' (97)
        /// gives 10.
        /// </summary>
        private int HexValue(byte digit)
        {
            if (digit <= 57)
            {
                return (int)(digit - 48);
            }
            if (digit <= 70)
            {
                return (int)(digit - 55);
            }
            return (int)(digit - 87);
        }

        internal override int Length
        {
            get
            {
                return length;
            }
        }

        internal override int StartOffset
        {
            get
            {
                return offset;
            }
        }

        /// <summary>
        /// This value comes from the document's indirect object collection, not from this string.
        /// </summary>
        internal override long LastEofPosition
        {
            get
            {
                return this.reader.Document.IndirectObjects.LastEofPosition;
            }
        }

        private Pdf.Parsing.ByteSource source;
        private DocumentReaderBase reader;
        private int offset;
        private int length;
        private string text;
        private byte[] bytes;
        private bool textDecoded;
    }
}
