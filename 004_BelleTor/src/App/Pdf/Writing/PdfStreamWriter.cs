/*
 * Writes PDF string literals and stream bodies through a cipher, on top of the document writer's
 * buffered output. Strings go into the output buffer between parentheses, and each encrypted byte
 * passes through WriteEscapedTextByte; text can be written as UTF-16 behind a FE FF byte order
 * mark. Stream bodies flush the buffer first and are then encrypted straight into the output
 * stream, so each such method advances BytesWritten by hand. Every method branches on the
 * encryption method: RC4 encrypts byte by byte and keeps the size, while the other path encrypts
 * whole arrays and adds 16 bytes plus padding to a 16-byte multiple, the same growth
 * WriteStreamLength reports.
 */
using System;
using System.IO;
using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using Compression.Filters;
using Graphics.BelleTor;
using Pdf.Parsing;

namespace App.Pdf.Writing
{
	internal class PdfStreamWriter : PdfDocumentWriter
	{
		internal PdfStreamWriter(Stream stream, MergeContent content, WriterOptions options, MergeDocument document) : base(stream, content, options, document)
		{
		}

		internal override void WriteUtf16Bytes(byte[] data, bool unused)
		{
			this.EnsureBufferCapacity(data.Length * 4 + 4);
			// 40 and 41 are the ASCII codes for '(' and ')', which delimit a PDF literal string.
			this.OutputBuffer[this.BufferPosition++] = 40;
			// Restarts the cipher for the current object before any byte is encrypted, so the
			// string does not continue from the state the previous string or stream left.
			this.Cipher.Reset(this.CurrentObjectNumber);
			if (this.SecurityHandler.Encryption == EncryptionMethod.Rc4)
			{
				this.WriteEscapedTextByte(this.Cipher.Encrypt(254));
				this.WriteEscapedTextByte(this.Cipher.Encrypt(byte.MaxValue));
				for (int i = 0; i < data.Length; i++)
				{
					// Each input byte becomes a big-endian pair; shifting a byte right by 8 gives
					// 0, so 0x41 is written as 00 41.
					this.WriteEscapedTextByte(this.Cipher.Encrypt((byte)(data[i] >> 8)));
					this.WriteEscapedTextByte(this.Cipher.Encrypt(data[i]));
				}
			}
			else
			{
				// The non-RC4 cipher takes a whole array, so the mark and every pair are built
				// first and encrypted in one call.
				byte[] array = new byte[data.Length * 2 + 2];
				int num = 2;
				array[0] = 254;
				array[1] = byte.MaxValue;
				for (int j = 0; j < data.Length; j++)
				{
					array[num++] = (byte)(data[j] >> 8);
					array[num++] = data[j];
				}
				byte[] array2 = this.Cipher.Encrypt(array);
				this.EnsureBufferCapacity(array2.Length + 1);
				for (int k = 0; k < array2.Length; k++)
				{
					this.WriteEscapedTextByte(array2[k]);
				}
			}
			this.OutputBuffer[this.BufferPosition++] = 41;
			// A closing parenthesis is a delimiter, so the next token needs no separating space.
			this.NeedsSeparator = false;
		}

		public override void WriteText(byte[] text)
		{
			this.EnsureBufferCapacity(text.Length * 2 + 2);
			this.OutputBuffer[this.BufferPosition++] = 40;
			this.FlushBuffer();
			this.Cipher.Reset(this.CurrentObjectNumber);
			if (this.SecurityHandler.Encryption == EncryptionMethod.Rc4)
			{
				for (int i = 0; i < text.Length; i++)
				{
					this.WriteEscapedTextByte(this.Cipher.Encrypt(text[i]));
				}
			}
			else
			{
				byte[] array = this.Cipher.Encrypt(text);
				this.EnsureBufferCapacity(array.Length + 1);
				for (int j = 0; j < array.Length; j++)
				{
					this.WriteEscapedTextByte(array[j]);
				}
			}
			this.OutputBuffer[this.BufferPosition++] = 41;
			this.NeedsSeparator = false;
		}

		public override void WriteText(string text)
		{
			this.EnsureBufferCapacity(text.Length * 4 + 6);
			this.OutputBuffer[this.BufferPosition++] = 40;
			// num marks where the string content starts, so a UTF-16 fallback can overwrite the
			// single-byte output already written.
			int num = this.BufferPosition;
			bool flag = false;
			this.Cipher.Reset(this.CurrentObjectNumber);
			if (this.SecurityHandler.Encryption == EncryptionMethod.Rc4)
			{
				for (int i = 0; i < text.Length; i++)
				{
					byte b = ToPdfDocByte(text[i]);
					// A zero from ToPdfDocByte marks a character with no single-byte encoding,
					// so the whole string falls back to UTF-16.
					if (b == 0)
					{
						flag = true;
						break;
					}
					this.WriteEscapedTextByte(this.Cipher.Encrypt(b));
				}
				if (flag)
				{
					// Rewinding the position and resetting the cipher restarts the string as FE FF
					// followed by each character's high and low byte, e.g. 'A' gives 00 41.
					this.BufferPosition = num;
					this.Cipher.Reset(this.CurrentObjectNumber);
					this.WriteEscapedTextByte(this.Cipher.Encrypt(254));
					this.WriteEscapedTextByte(this.Cipher.Encrypt(byte.MaxValue));
					for (int j = 0; j < text.Length; j++)
					{
						this.WriteEscapedTextByte(this.Cipher.Encrypt((byte)(text[j] >> 8)));
						this.WriteEscapedTextByte(this.Cipher.Encrypt((byte)text[j]));
					}
				}
			}
			else
			{
				// Nothing is written on this path until every character has mapped, so on fallback
				// only the position and cipher need resetting.
				byte[] array = new byte[text.Length];
				for (int k = 0; k < text.Length; k++)
				{
					array[k] = ToPdfDocByte(text[k]);
					if (array[k] == 0)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					byte[] array2 = this.Cipher.Encrypt(array);
					this.EnsureBufferCapacity(array2.Length + 1);
					for (int l = 0; l < array2.Length; l++)
					{
						this.WriteEscapedTextByte(array2[l]);
					}
				}
				else
				{
					this.BufferPosition = num;
					this.Cipher.Reset(this.CurrentObjectNumber);
					byte[] array3 = new byte[text.Length * 2 + 2];
					int num2 = 2;
					array3[0] = 254;
					array3[1] = byte.MaxValue;
					for (int m = 0; m < text.Length; m++)
					{
						array3[num2++] = (byte)(text[m] >> 8);
						array3[num2++] = (byte)text[m];
					}
					// The UTF-16 array is encrypted whole and replaces array3, so the loop below
					// writes the cipher output.
					array3 = this.Cipher.Encrypt(array3);
					this.EnsureBufferCapacity(array3.Length * 2 + 1);
					for (int n = 0; n < array3.Length; n++)
					{
						this.WriteEscapedTextByte(array3[n]);
					}
				}
			}
			this.OutputBuffer[this.BufferPosition++] = 41;
			this.NeedsSeparator = false;
		}

		public override void WriteStream(byte[] data, int length)
		{
			this.WriteStream(data, 0, length);
		}

		internal override void WriteStreamContent(StreamSource source)
		{
			this.EnsureBufferCapacity(7);
			StreamBeginBytes.CopyTo(this.OutputBuffer, this.BufferPosition);
			this.BufferPosition += 7;
			this.FlushBuffer();
			// The source writes straight to the output stream and does not go through the buffer,
			// which is why it is flushed first.
			this.Cipher.Reset(this.CurrentObjectNumber);
			// The source writes straight to the output stream and bypasses the buffer, so
			// BytesWritten is advanced by hand below.
			source.WriteTo(this.OutputStream, this.Cipher);
			if (this.SecurityHandler.Encryption == EncryptionMethod.Rc4)
			{
				this.BytesWritten += source.Length;
			}
			else
			{
				// Example: a 20-byte body counts as 20 + 16 + 12 = 48 bytes; a 32-byte one as 32 +
				// 16 + 16 = 64, since an exact multiple still gains a full 16.
				this.BytesWritten += source.Length + 16 + (16 - source.Length % 16);
			}
			// The 10-byte end marker is placed at offset 0, which relies on the flush above having
			// left the buffer empty.
			StreamEndBytes.CopyTo(this.OutputBuffer, 0);
			this.BufferPosition = 10;
		}

		public override void WriteStream(byte[] data, int start, int length)
		{
			this.EnsureBufferCapacity(7);
			StreamBeginBytes.CopyTo(this.OutputBuffer, this.BufferPosition);
			this.BufferPosition += 7;
			this.FlushBuffer();
			this.Cipher.Reset(this.CurrentObjectNumber);
			this.Cipher.Encrypt(this.OutputStream, data, start, length);
			if (this.SecurityHandler.Encryption == EncryptionMethod.Rc4)
			{
				this.BytesWritten += length;
			}
			else
			{
				this.BytesWritten += length + 16 + (16 - length % 16);
			}
			this.EnsureBufferCapacity(10);
			StreamEndBytes.CopyTo(this.OutputBuffer, this.BufferPosition);
			this.BufferPosition += 10;
		}

		internal override void WriteNestedContentBody(PdfStreamParser parser, int length)
		{
			this.EnsureBufferCapacity(7);
			StreamBeginBytes.CopyTo(this.OutputBuffer, this.BufferPosition);
			this.BufferPosition += 7;
			this.FlushBuffer();
			// Reads length bytes from the parser even when they span several of its segments, then
			// encrypts them like any other stream body.
			byte[] array = parser.ReadBytesAcrossSegments(length);
			this.Cipher.Reset(this.CurrentObjectNumber);
			this.Cipher.Encrypt(this.OutputStream, array, 0, length);
			if (this.SecurityHandler.Encryption == EncryptionMethod.Rc4)
			{
				this.BytesWritten += length;
			}
			else
			{
				this.BytesWritten += length + 16 + (16 - length % 16);
			}
			this.EnsureBufferCapacity(10);
			StreamEndBytes.CopyTo(this.OutputBuffer, this.BufferPosition);
			this.BufferPosition += 10;
		}

		public override int WriteStreamWithCompression(byte[] data, int length)
		{
			this.EnsureBufferCapacity(7);
			StreamBeginBytes.CopyTo(this.OutputBuffer, this.BufferPosition);
			this.BufferPosition += 7;
			this.FlushBuffer();
			int num = 0;
			ByteAccumulator accumulator = new ByteAccumulator();
			accumulator.Write(data, 0, length);
			accumulator.Finish();
			// The target array is sized length × 1.002 + 12, truncated, so 1000 bytes give 1014;
			// num is how many bytes the accumulator actually returned.
			byte[] array = new byte[(int)(length * 1.002f + 12f)];
			num = accumulator.Read(array, 0, array.Length);
			this.Cipher.Reset(this.CurrentObjectNumber);
			this.Cipher.Encrypt(this.OutputStream, array, 0, num);
			StreamEndBytes.CopyTo(this.OutputBuffer, 0);
			this.BufferPosition = 10;
			if (this.SecurityHandler.Encryption == EncryptionMethod.Rc4)
			{
				this.BytesWritten += num;
				return num;
			}
			this.BytesWritten += num + 16 + (16 - num % 16);
			// Returns the stored size, counted the same way as BytesWritten, so a 100-byte result
			// reports 100 + 16 + 12 = 128.
			return num + 16 + (16 - num % 16);
		}

		internal override void WriteStreamLength(int length)
		{
			if (this.SecurityHandler.Encryption == EncryptionMethod.Rc4)
			{
				this.WriteNumber(length);
				return;
			}
			// When only file attachments are encrypted, the length is written unpadded, whereas
			// the stream methods above pad whenever the method is not RC4.
			if (this.SecurityHandler.IsEncryptOnlyFileAttachments)
			{
				this.WriteNumber(length);
				return;
			}
			// Gives the same growth as the stream methods: 20 becomes 20 + 16 + 16 − 4 = 48.
			this.WriteNumber(length + 16 + 16 - length % 16);
		}
	}
}
