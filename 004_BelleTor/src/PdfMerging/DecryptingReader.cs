/*
 * Decrypts one indirect object's bytes. Its key comes from the security handler, using the object
 * and generation numbers, on the first Decrypt call and is reused afterwards.
 */
using ImageCodecs;

namespace PdfMerging
{
	internal class DecryptingReader : DocumentReaderBase
	{
		private byte[] objectKey;
		private long objectNumber;
		private int generation;
		private static Pdf.Parsing.Rc4Cipher cipher = new Pdf.Parsing.Rc4Cipher();

		internal DecryptingReader(Core.BelleTor.Merger.MergeDocument document, long fileLoc, int rev) : 
			base(document) 
		{
			objectNumber = fileLoc;
			generation = rev;
		}

		internal override int Decrypt(byte[] buffer, int offset, int count) 
		{
			int decryptedLength = 0;
			if (objectKey == null) 
			{
				InitializeKey();
			}

			// These two handler types use the static RC4 cipher shared by all readers, which works
			// in place and returns count; other handlers return their own length.
			if (Document.Security is StandardEncryptionHandler || Document.Security is Rc4SecurityHandler)
			{
				cipher.Crypt(buffer, offset, count, objectKey);
				decryptedLength = count;
			}
			else
			{
				decryptedLength = Document.Security.Decrypt
					(ref buffer, offset, count, objectKey);
			}

			return decryptedLength;
		}

		private void InitializeKey() 
		{
			objectKey = Document.Security.ComputeObjectKey(objectNumber, generation);
		}

		internal override bool DataEncrypted 
		{ 
			get 
			{
				return true;
			}
		}
	}
}
