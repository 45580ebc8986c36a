/*
 * Writes a stream's data between two fixed marker arrays, encrypting it through the writer's
 * encrypter, and can report the total byte count before writing. SetEncryption must run before
 * WriteTo or Length, because both use the encrypter it stores.
 */
using Core.BelleTor.IO;
using System.IO;
using App.Pdf.Writing;

namespace Linearization
{
	internal class EncryptableStreamSegment : ContentSegment, IEncryptableSegment
	{
		private StreamSource source;

		private Rc4Encryption encrypter;

		private int objectNumber = -1;

	    private static byte[] streamKeyword = new byte[7] { 115, 116, 114, 101, 97, 109, 10 };
	    private static byte[] endStreamKeyword = new byte[10] { 10, 101, 110, 100, 115, 116, 114, 101, 97, 109 };

	    internal EncryptableStreamSegment(StreamSource source)
		{
			this.source = source;
		}

		void IEncryptableSegment.SetEncryption(PdfDocumentWriter writer, int objectNumber)
		{
			this.encrypter = writer.Encrypter;
			this.objectNumber = objectNumber;
		}

		internal override void WriteTo(Stream stream)
		{
			stream.Write(EncryptableStreamSegment.streamKeyword, 0, streamKeyword.Length);
			this.encrypter.Reset(this.objectNumber);
			this.source.WriteTo(stream, this.encrypter);
			stream.Write(EncryptableStreamSegment.endStreamKeyword, 0, endStreamKeyword.Length);
		}

		internal override int Length
		{
			get
			{
				if (this.encrypter.Encryption == EncryptionMethod.AESV2)
				{
					// The 17 is the two marker arrays, 7 + 10 bytes. AESV2 adds 16 more, plus
					// padding up to the next 16-byte boundary, which is a whole block when the
					// length is already aligned: length 100 gives 100 + 16 + 12 + 17 = 145.
					return this.source.Length + 16 + (16 - this.source.Length % 16) + 17;
				}
				return this.source.Length + 17;
			}
		}
	}
}
