/*
 * Encrypts content with AES-128 in CBC mode with PKCS7 padding, built on the RC4 class so it
 * reuses that class's key fields and its Reset flow. Reset derives objectKey from fileKey and the
 * object number, or copies fileKey when only file attachments are in scope. Each encrypt method
 * then keys a fresh cipher with objectKey and a newly generated IV. Every output is the 16-byte IV
 * followed by the ciphertext, so Reset must run for an object before that object's data is
 * encrypted.
 */
using System.IO;
using System;
using Core.BelleTor.IO;
using ceTe.BelleTor.Cryptography;
using System.Security.Cryptography;

namespace App.Pdf.Writing
{
internal class Aes128Encryption : Rc4Encryption
{
	/// <summary>
	/// The scope saved here decides, in Reset, whether each object gets its own derived key.
	/// </summary>
	public Aes128Encryption(byte[] owner, byte[] user, byte[] encryptionKey, int privileges, EncryptionScope scope) : base(owner, user, encryptionKey, privileges)
	{
		encryptionScope = scope;
	}

	internal override EncryptionMethod Encryption
	{
		get
		{
			return EncryptionMethod.Aes;
		}
	}

	/// <summary>
	/// Encrypts data from start to start + length in 512-byte passes through one CryptoStream,
	/// rewinding its MemoryStream onto the chunk buffer on each pass. Because 512 is a multiple of
	/// the 16-byte block, each full pass yields exactly 512 cipher bytes and the last pass flushes
	/// the padding. Example: length 1000 gives a 512-byte pass, then 488 bytes plus 8 padding, 1008
	/// in total. Length 0 still yields one 16-byte padding block.
	/// </summary>
	public override void Encrypt(Stream stream, byte[] data, int start, int length)
	{
		using (RijndaelManaged aes = new RijndaelManaged())
		{
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.KeySize = 128;
			aes.Key = objectKey;
			aes.GenerateIV();
			ICryptoTransform transform = aes.CreateEncryptor(aes.Key, aes.IV);
			// PKCS7 always adds 1 to 16 bytes, so a length that is already a multiple of 16 grows
			// by a whole block: 32 becomes 48.
			byte[] result = new byte[length + (16 - length % 16)];
			const int chunkSize = 512;
			// The extra 16 bytes hold the padding when the final pass is a full 512 bytes, which
			// flushes 528.
			byte[] chunk = new byte[chunkSize + 16];
			int offset = 0;
			using (MemoryStream memoryStream = new MemoryStream(chunk))
			using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
			{
				do
				{
					memoryStream.Position = 0L;
					if (length - offset > chunkSize)
					{
						cryptoStream.Write(data, start + offset, chunkSize);
						Array.Copy(chunk, 0, result, offset, chunkSize);
						offset += chunkSize;
						continue;
					}
					cryptoStream.Write(data, start + offset, length - offset);
					cryptoStream.FlushFinalBlock();
					Array.Copy(chunk, 0, result, offset, length - offset + (16 - (length - offset) % 16));
					offset += chunkSize;
				}
				while (offset < length);
				memoryStream.Close();
				cryptoStream.Close();
				stream.Write(aes.IV, 0, 16);
				stream.Write(result, 0, result.Length);
			}
			aes.Clear();
		}
	}

	/// <summary>
	/// Returns a new array with the IV in bytes 0 to 15 and the ciphertext after it. A read-mode
	/// CryptoStream fills the array until the transform ends. Example: 5 input bytes give 16 + 16 =
	/// 32 bytes.
	/// </summary>
	public override byte[] Encrypt(byte[] text)
	{
		int bytesRead = 0;
		using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
		{
			rijndaelManaged.Mode = CipherMode.CBC;
			rijndaelManaged.Padding = PaddingMode.PKCS7;
			rijndaelManaged.KeySize = 128;
			rijndaelManaged.Key = objectKey;
			rijndaelManaged.GenerateIV();
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);
			byte[] array = new byte[text.Length + (16 - text.Length % 16) + 16];
			using (MemoryStream stream = new MemoryStream(text))
			using (CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
			{
				while (bytesRead < array.Length - 16)
				{
					int count = cryptoStream.Read(array, bytesRead + 16, array.Length - 16 - bytesRead);
					if (count == 0)
					{
						break;
					}
					bytesRead += count;
				}
				stream.Close();
				cryptoStream.Close();
				Array.Copy(rijndaelManaged.IV, 0, array, 0, 16);
			}
			rijndaelManaged.Clear();
			return array;
		}
	}

	/// <summary>
	/// Repeated calls for the same object keep the current key.
	/// </summary>
	public override void Reset(int objectNumber)
	{
		if (currentObjectNumber == objectNumber)
		{
			return;
		}
		if (encryptionScope == EncryptionScope.OnlyFileAttachments)
		{
			Array.Copy(fileKey, objectKey, objectKey.Length);
		}
		else
		{
			// The hash input is fileKey, the first three BitConverter bytes of the object number,
			// two bytes left zero, and then a fixed four-byte constant. The first objectKey.Length
			// bytes of the MD5 digest become the key. Example: a 16-byte fileKey gives a 25-byte
			// input and a 16-byte key.
			MD5 mD = new MD5CryptoServiceProvider();
			byte[] sourceArray = BitConverter.GetBytes(objectNumber);
			byte[] array = new byte[fileKey.Length + 9];
			fileKey.CopyTo(array, 0);
			Array.Copy(sourceArray, 0, array, fileKey.Length, 3);
			Array.Copy(new byte[] { 115, 65, 108, 84 }, 0, array, fileKey.Length + 5, 4);
			Array.Copy(mD.ComputeHash(array), objectKey, objectKey.Length);
		}
		currentObjectNumber = objectNumber;
	}

	/// <summary>
	/// Encrypts three parts as one message: the tail of the first segment from startOffset, every
	/// segment strictly between, and the first endLength bytes of the last segment. Each segment
	/// counts only up to its entry in segmentLengths. Example: lengths 100, 200, 50 with
	/// startOffset 30 and endLength 20 give 70 + 200 + 20 = 290 bytes, padded to 304.
	/// </summary>
	internal override void EncryptSegmentsWithLengths(System.IO.Stream output, byte[][] segments, int firstSegment, int lastSegment, int startOffset, int endLength, int[] segmentLengths)
	{
		using (RijndaelManaged aes = new RijndaelManaged())
		{
			aes.Mode = System.Security.Cryptography.CipherMode.CBC;
			aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
			aes.KeySize = 128;
			aes.Key = objectKey;
			aes.GenerateIV();
			ICryptoTransform trsform = aes.CreateEncryptor(aes.Key, aes.IV);
			int totalLength = segmentLengths[firstSegment] - startOffset;
			for (int i = firstSegment + 1; i < lastSegment; i++)
			{
				totalLength += segmentLengths[i];
			}
			totalLength += endLength;
			byte[] dataOut = new byte[totalLength + (16 - (totalLength % 16))];
			using (MemoryStream outMemoryStream = new MemoryStream(dataOut))
			using (CryptoStream cypStream = new CryptoStream(outMemoryStream, trsform, CryptoStreamMode.Write))
			{
				cypStream.Write(segments[firstSegment], startOffset, segmentLengths[firstSegment] - startOffset);
				for (int j = firstSegment + 1; j < lastSegment; j++)
				{
					cypStream.Write(segments[j], 0, segmentLengths[j]);
				}
				cypStream.Write(segments[lastSegment], 0, endLength);
				cypStream.FlushFinalBlock();
				outMemoryStream.Close();
				cypStream.Close();
				output.Write(aes.IV, 0, 16);
				output.Write(dataOut, 0, dataOut.Length);
			}
			aes.Clear();
		}
	}

	/// <summary>
	/// Works like EncryptSegmentsWithLengths, but takes each segment's full array length as its
	/// used length.
	/// </summary>
	internal override void EncryptSegments(System.IO.Stream output, byte[][] segments, int firstSegment, int lastSegment, int startOffset, int endLength)
	{
		using (RijndaelManaged aes = new RijndaelManaged())
		{
			aes.Mode = System.Security.Cryptography.CipherMode.CBC;
			aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
			aes.KeySize = 128;
			aes.Key = objectKey;
			aes.GenerateIV();
			ICryptoTransform trsform = aes.CreateEncryptor(aes.Key, aes.IV);
			int totalLength = segments[firstSegment].Length - startOffset;
			for (int i = firstSegment + 1; i < lastSegment; i++)
			{
				totalLength += segments[i].Length;
			}
			totalLength += endLength;
			byte[] dataOut = new byte[totalLength + (16 - (totalLength % 16))];
			using (MemoryStream outMemoryStream = new MemoryStream(dataOut))
			using (CryptoStream cypStream = new CryptoStream(outMemoryStream, trsform, CryptoStreamMode.Write))
			{
				cypStream.Write(segments[firstSegment], startOffset, segments[firstSegment].Length - startOffset);
				for (int j = firstSegment + 1; j < lastSegment; j++)
				{
					cypStream.Write(segments[j], 0, segments[j].Length);
				}
				cypStream.Write(segments[lastSegment], 0, endLength);
				cypStream.FlushFinalBlock();
				outMemoryStream.Close();
				cypStream.Close();
				output.Write(aes.IV, 0, 16);
				output.Write(dataOut, 0, dataOut.Length);
			}
			aes.Clear();
		}
	}

	/// <summary>
	/// Set once by the constructor and read only by Reset.
	/// </summary>
	private EncryptionScope encryptionScope;
}
}
