using System;
using System.IO;
using Core.BelleTor.IO;
using fp;
using Graphics.BelleTor;
using Pdf.Parsing;

namespace App.Pdf.Writing
{
	internal class PdfStreamWriter : PdfWriterBase
	{
		internal PdfStreamWriter(Stream stream, PdfResources resources) : base(stream, resources)
		{
		}

		internal override void WriteUnicodeBytes(byte[] data, bool unused)
		{
			this.EnsureCapacity(data.Length * 4 + 4);
			// 40 and 41 are the ASCII parentheses that delimit a PDF literal string.
			this.buffer[this.bufferPosition++] = 40;
			// Each string is encrypted from a fresh cipher state, as the reader decrypts every
			// string independently.
			this.encryptor.Reset(this.encryptionRekey);
			if (this.encryptionData.Encryption == EncryptionType.RC40Bit)
			{
				this.WriteEscapedByte(this.encryptor.Encrypt(254));
				this.WriteEscapedByte(this.encryptor.Encrypt(byte.MaxValue));
				for (int i = 0; i < data.Length; i++)
				{
					this.WriteEscapedByte(this.encryptor.Encrypt((byte)(data[i] >> 8)));
					this.WriteEscapedByte(this.encryptor.Encrypt(data[i]));
				}
			}
			else
			{
				byte[] array = new byte[data.Length * 2 + 2];
				int num = 2;
				array[0] = 254;
				array[1] = byte.MaxValue;
				for (int j = 0; j < data.Length; j++)
				{
					array[num++] = (byte)(data[j] >> 8);
					array[num++] = data[j];
				}
				byte[] array2 = this.encryptor.Encrypt(array);
				// Block output can be longer than the input, so capacity is checked again after
				// encryption.
				this.EnsureCapacity(array2.Length + 1);
				for (int k = 0; k < array2.Length; k++)
				{
					this.WriteEscapedByte(array2[k]);
				}
			}
			this.buffer[this.bufferPosition++] = 41;
			// Marks that the text string is complete.
			this.writingText = false;
		}

		public override void WriteText(byte[] text)
		{
			this.EnsureCapacity(text.Length * 2 + 2);
			this.buffer[this.bufferPosition++] = 40;
			// The buffer is flushed before encryption starts.
			this.FlushBuffer();
			this.encryptor.Reset(this.encryptionRekey);
			if (this.encryptionData.Encryption == EncryptionType.RC40Bit)
			{
				for (int i = 0; i < text.Length; i++)
				{
					this.WriteEscapedByte(this.encryptor.Encrypt(text[i]));
				}
			}
			else
			{
				byte[] array = this.encryptor.Encrypt(text);
				this.EnsureCapacity(array.Length + 1);
				for (int j = 0; j < array.Length; j++)
				{
					this.WriteEscapedByte(array[j]);
				}
			}
			this.buffer[this.bufferPosition++] = 41;
			this.writingText = false;
		}

		public override void WriteText(string text)
		{
			this.EnsureCapacity(text.Length * 4 + 6);
			this.buffer[this.bufferPosition++] = 40;
			int num = this.bufferPosition;
			bool flag = false;
			this.encryptor.Reset(this.encryptionRekey);
			if (this.encryptionData.Encryption == EncryptionType.RC40Bit)
			{
				for (int i = 0; i < text.Length; i++)
				{
					byte b = this.GetEncodedByte(text[i]);
					// A zero from GetEncodedByte marks a character with no single-byte encoding,
					// so the whole string falls back to UTF-16.
					if (b == 0)
					{
						flag = true;
						break;
					}
					this.WriteEscapedByte(this.encryptor.Encrypt(b));
				}
				if (flag)
				{
					// Rewind to just after the opening parenthesis and restart the cipher, so the
					// partial single-byte output is discarded and the string is rewritten as
					// UTF-16BE.
					this.bufferPosition = num;
					this.encryptor.Reset(this.encryptionRekey);
					// 254 and 255 form the UTF-16BE byte order mark that precedes the two-byte
					// characters.
					this.WriteEscapedByte(this.encryptor.Encrypt(254));
					this.WriteEscapedByte(this.encryptor.Encrypt(byte.MaxValue));
					for (int j = 0; j < text.Length; j++)
					{
						this.WriteEscapedByte(this.encryptor.Encrypt((byte)(text[j] >> 8)));
						this.WriteEscapedByte(this.encryptor.Encrypt((byte)text[j]));
					}
				}
			}
			else
			{
				byte[] array = new byte[text.Length];
				for (int k = 0; k < text.Length; k++)
				{
					array[k] = this.GetEncodedByte(text[k]);
					if (array[k] == 0)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					byte[] array2 = this.encryptor.Encrypt(array);
					this.EnsureCapacity(array2.Length + 1);
					for (int l = 0; l < array2.Length; l++)
					{
						this.WriteEscapedByte(array2[l]);
					}
				}
				else
				{
					this.bufferPosition = num;
					this.encryptor.Reset(this.encryptionRekey);
					byte[] array3 = new byte[text.Length * 2 + 2];
					int num2 = 2;
					array3[0] = 254;
					array3[1] = byte.MaxValue;
					for (int m = 0; m < text.Length; m++)
					{
						array3[num2++] = (byte)(text[m] >> 8);
						array3[num2++] = (byte)text[m];
					}
					array3 = this.encryptor.Encrypt(array3);
					// Escaping can double each byte, so the space reserved is twice the encrypted
					// length.
					this.EnsureCapacity(array3.Length * 2 + 1);
					for (int n = 0; n < array3.Length; n++)
					{
						this.WriteEscapedByte(array3[n]);
					}
				}
			}
			this.buffer[this.bufferPosition++] = 41;
			this.writingText = false;
		}

		public override void WriteStream(byte[] data, int length)
		{
			this.WriteStream(data, 0, length);
		}

		internal override void WriteEncryptedObject(StreamSource source)
		{
			this.EnsureCapacity(7);
			PdfWriter.StreamStartTag.CopyTo(this.buffer, this.bufferPosition);
			this.bufferPosition += 7;
			// The start tag is flushed before the encrypted bytes go directly to the output
			// stream, which keeps them in file order.
			this.FlushBuffer();
			this.encryptor.Reset(this.encryptionRekey);
			// The source writes straight to the output stream and bypasses the buffer, so the
			// offset is advanced by hand below.
			source.WriteTo(this.outputStream, this.encryptor);
			if (this.encryptionData.Encryption == EncryptionType.RC40Bit)
			{
				this.offset += source.Length;
			}
			else
			{
				// Block mode adds 16 bytes plus padding up to the next multiple of 16, and a full
				// 16-byte block when the length is already a multiple: 20 gives 20+16+12=48, 32
				// gives 32+16+16=64.
				this.offset += source.Length + 16 + (16 - source.Length % 16);
			}
			// The buffer was emptied by the flush, so the end tag is placed at position zero.
			PdfWriter.StreamEndTag.CopyTo(this.buffer, 0);
			this.bufferPosition = 10;
		}

		public override void WriteStream(byte[] data, int start, int length)
		{
			this.EnsureCapacity(7);
			PdfWriter.StreamStartTag.CopyTo(this.buffer, this.bufferPosition);
			this.bufferPosition += 7;
			this.FlushBuffer();
			this.encryptor.Reset(this.encryptionRekey);
			this.encryptor.Encrypt(this.outputStream, data, start, length);
			if (this.encryptionData.Encryption == EncryptionType.RC40Bit)
			{
				this.offset += length;
			}
			else
			{
				this.offset += length + 16 + (16 - length % 16);
			}
			this.EnsureCapacity(10);
			PdfWriter.StreamEndTag.CopyTo(this.buffer, this.bufferPosition);
			this.bufferPosition += 10;
		}

		internal override void WriteStreamFromSource(PdfStreamParser parser, int length)
		{
			this.EnsureCapacity(7);
			PdfWriter.StreamStartTag.CopyTo(this.buffer, this.bufferPosition);
			this.bufferPosition += 7;
			this.FlushBuffer();
			byte[] array = parser.ReadBytesAcrossSegments(length);
			this.encryptor.Reset(this.encryptionRekey);
			this.encryptor.Encrypt(this.outputStream, array, 0, length);
			if (this.encryptionData.Encryption == EncryptionType.RC40Bit)
			{
				this.offset += length;
			}
			else
			{
				this.offset += length + 16 + (16 - length % 16);
			}
			this.EnsureCapacity(10);
			PdfWriter.StreamEndTag.CopyTo(this.buffer, this.bufferPosition);
			this.bufferPosition += 10;
		}

		public override int WriteStreamWithCompression(byte[] data, int length)
		{
			this.EnsureCapacity(7);
			PdfWriter.StreamStartTag.CopyTo(this.buffer, this.bufferPosition);
			this.bufferPosition += 7;
			this.FlushBuffer();
			int num = 0;
			ByteAccumulator accumulator = new ByteAccumulator();
			accumulator.Write(data, 0, length);
			accumulator.Finish();
			// Room for compressed output that can grow slightly beyond the input, e.g. 1000 bytes
			// gives a 1014-byte array.
			byte[] array = new byte[(int)(length * 1.002f + 12f)];
			num = accumulator.Read(array, 0, array.Length);
			this.encryptor.Reset(this.encryptionRekey);
			this.encryptor.Encrypt(this.outputStream, array, 0, num);
			PdfWriter.StreamEndTag.CopyTo(this.buffer, 0);
			this.bufferPosition = 10;
			if (this.encryptionData.Encryption == EncryptionType.RC40Bit)
			{
				this.offset += num;
				return num;
			}
			// The returned size is the encrypted size, not the compressed size, so the caller can
			// report the length actually on disk.
			this.offset += num + 16 + (16 - num % 16);
			return num + 16 + (16 - num % 16);
		}

		internal override void WriteEncryptedLength(int length)
		{
			if (this.encryptionData.Encryption == EncryptionType.RC40Bit)
			{
				this.WriteNumber(length);
				return;
			}
			// Streams here are written with their plain length when only file attachments are
			// encrypted.
			if (this.encryptionData.IsEncryptOnlyFileAttachments)
			{
				this.WriteNumber(length);
				return;
			}
			// Must match the offset arithmetic of the stream writers so the reported /Length fits
			// the bytes written: 20 gives 48, 32 gives 64.
			this.WriteNumber(length + 16 + 16 - length % 16);
		}
	}
}
