/*
 * Encrypts content with AES-256 in CBC mode with PKCS7 padding, keyed directly by fileKey instead
 * of a per-object key. The encrypt methods follow the AES-128 class: each call generates a new IV
 * and writes it as the first 16 bytes, ahead of the ciphertext. Draw adds three extra byte-string
 * entries, supplied to the constructor, after the base entries.
 */
using System.IO;
using System;
using Core.BelleTor.IO;
using System.Security.Cryptography;

namespace App.Pdf.Writing
{
internal class Aes256Encryption : Rc4Encryption
{
	/// <summary>
	/// These initial arrays are replaced by the constructor's arguments, which are stored by
	/// reference.
	/// </summary>
	private byte[] encryptedUserKey = new byte[32];

	private byte[] encryptedOwnerKey = new byte[32];

	private byte[] encryptedPermissions = new byte[16];

	public Aes256Encryption(byte[] owner, byte[] user, byte[] encryptionKey, int privileges, byte[] userEncryptionKey, byte[] ownerEncryptionKey, byte[] permissions) : base(owner, user, encryptionKey, privileges)
	{
		encryptedUserKey = userEncryptionKey;
		encryptedOwnerKey = ownerEncryptionKey;
		encryptedPermissions = permissions;
	}

	internal override EncryptionMethod Encryption
	{
		get
		{
			return EncryptionMethod.Aes;
		}
	}

	/// <summary>
	/// Chunked encryption as in the AES-128 class: 512-byte passes, each a whole number of 16-byte
	/// blocks, with the last pass flushing 1 to 16 padding bytes. The output is the IV followed by
	/// the ciphertext.
	/// </summary>
	public override void Encrypt(Stream stream, byte[] data, int start, int length)
	{
		using (RijndaelManaged aes = new RijndaelManaged())
		{
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.KeySize = 256;
			aes.BlockSize = 128;
			// The same fileKey keys every object, so the object number passed to Reset does not
			// change this key.
			aes.Key = fileKey;
			aes.GenerateIV();
			ICryptoTransform transform = aes.CreateEncryptor(aes.Key, aes.IV);
			byte[] result = new byte[length + (16 - length % 16)];
			const int chunkSize = 512;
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
	/// Returns the IV in bytes 0 to 15 followed by the ciphertext. Example: a 20-byte input gives
	/// 16 + 32 = 48 bytes.
	/// </summary>
	public override byte[] Encrypt(byte[] text)
	{
		int bytesRead = 0;
		using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
		{
			rijndaelManaged.Mode = CipherMode.CBC;
			rijndaelManaged.Padding = PaddingMode.PKCS7;
			rijndaelManaged.KeySize = 256;
			rijndaelManaged.BlockSize = 128;
			rijndaelManaged.Key = fileKey;
			rijndaelManaged.GenerateIV();
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);
			byte[] array = new byte[text.Length + (16 - text.Length % 16) + 16];
			using (MemoryStream stream = new MemoryStream(text))
			using (CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
			{
				// Keeps reading until the space after the 16 IV bytes is full or the transform
				// returns no more bytes.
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
	/// Only records the object number and copies the first objectKey.Length bytes of fileKey into
	/// objectKey. Unlike the base class, it neither hashes nor restarts the RC4 keystream.
	/// </summary>
	public override void Reset(int objectNumber)
	{
		if (currentObjectNumber == objectNumber)
		{
			return;
		}
		Array.Copy(fileKey, objectKey, objectKey.Length);
		currentObjectNumber = objectNumber;
	}

	/// <summary>
	/// Writes the base entries first, then the three entries named by the static byte arrays below.
	/// Each value is written as raw bytes without encryption.
	/// </summary>
	public override void Draw(PdfWriter writer)
	{
		base.Draw(writer);
		writer.WriteName(userEncryptionName);
		writer.WriteTextWithoutEncryption(encryptedUserKey);
		writer.WriteName(ownerEncryptionName);
		writer.WriteTextWithoutEncryption(encryptedOwnerKey);
		writer.WriteName(permissionsName);
		writer.WriteTextWithoutEncryption(encryptedPermissions);
	}

	/// <summary>
	/// Encrypts three parts as one message: the tail of the first segment from startOffset, each
	/// segment strictly between, and the first endLength bytes of the last segment. Used lengths
	/// come from segmentLengths. Example: lengths 40 and 16 with startOffset 8 and endLength 16
	/// give 32 + 16 = 48 bytes, padded to 64.
	/// </summary>
	internal override void EncryptSegmentsWithLengths(System.IO.Stream output, byte[][] segments, int firstSegment, int lastSegment, int startOffset, int endLength, int[] segmentLengths)
	{
		using (RijndaelManaged aes = new RijndaelManaged())
		{
			aes.Mode = System.Security.Cryptography.CipherMode.CBC;
			aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
			aes.KeySize = 256;
			aes.BlockSize = 128;
			aes.Key = fileKey;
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
	/// Same message layout as EncryptSegmentsWithLengths, but every segment's array length counts
	/// as its used length.
	/// </summary>
	internal override void EncryptSegments(System.IO.Stream output, byte[][] segments, int firstSegment, int lastSegment, int startOffset, int endLength)
	{
		using (RijndaelManaged aes = new RijndaelManaged())
		{
			aes.Mode = System.Security.Cryptography.CipherMode.CBC;
			aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
			aes.KeySize = 256;
			aes.BlockSize = 128;
			aes.Key = fileKey;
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
	/// Names of the three extra entries that Draw writes, kept as raw bytes.
	/// </summary>
	private static byte[] userEncryptionName = new byte[2] { 85, 69 };

	private static byte[] ownerEncryptionName = new byte[2] { 79, 69 };

	private static byte[] permissionsName = new byte[5] { 80, 101, 114, 109, 115 };
}
}
