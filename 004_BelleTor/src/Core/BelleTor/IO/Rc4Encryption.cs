/*
 * Holds the encryption entries and keys and implements RC4 encryption for each object. Reset
 * derives an object key with MD5 from fileKey and the object number, then restarts the keystream.
 * The byte and stream Encrypt methods continue that keystream across calls until the next Reset.
 * The AES subclasses reuse these fields and override the encrypt methods.
 */
using System.IO;
using System;
using App.Pdf.Writing;
using System.Security.Cryptography;

namespace Core.BelleTor.IO
{
internal class Rc4Encryption
{
	internal byte[] ownerEntry;

	internal byte[] userEntry;

	internal byte[] fileKey;

	internal int privileges;

	internal int currentObjectNumber;

	/// <summary>
	/// Sized as fileKey.Length + 5, capped at 16: a 5-byte key gives 10 bytes and a 16-byte key
	/// gives 16.
	/// </summary>
	internal byte[] objectKey;

	/// <summary>
	/// Staging buffer for stream encryption, written out whenever all 512 bytes fill.
	/// </summary>
	internal byte[] outputBuffer = new byte[512];

	internal int swapValueI;

	internal int swapValueJ;

	internal int keyStreamIndexI;

	internal int keyStreamIndexJ;

	/// <summary>
	/// Null until the first Reset, so Reset must come before any RC4 Encrypt call.
	/// </summary>
	internal int[] keyStreamState;

	public Rc4Encryption(byte[] owner, byte[] user, byte[] encryptionKey, int privileges)
	{
		ownerEntry = owner;
		userEntry = user;
		fileKey = encryptionKey;
		this.privileges = privileges;
		int keyLength = encryptionKey.Length + 5;
		if (keyLength > 16)
		{
			keyLength = 16;
		}
		objectKey = new byte[keyLength];
	}

	internal virtual EncryptionMethod Encryption
	{
		get
		{
			return EncryptionMethod.Rc4;
		}
	}

	/// <summary>
	/// Writes three name/value pairs: the owner entry and the user entry as raw bytes, then the
	/// privileges as a number.
	/// </summary>
	public virtual void Draw(PdfWriter writer)
	{
		writer.WriteName(79);
		writer.WriteTextWithoutEncryption(ownerEntry);
		writer.WriteName(85);
		writer.WriteTextWithoutEncryption(userEntry);
		writer.WriteName(80);
		writer.WriteNumber(privileges);
	}

	public byte Encrypt(byte data)
	{
		// One keystream step; & 255 is the modulo 256 that RC4 uses.
		keyStreamIndexI = ((keyStreamIndexI + 1) & 255);
		swapValueI = keyStreamState[keyStreamIndexI];
		keyStreamIndexJ = ((keyStreamIndexJ + swapValueI) & 255);
		keyStreamState[keyStreamIndexI] = (swapValueJ = keyStreamState[keyStreamIndexJ]);
		keyStreamState[keyStreamIndexJ] = swapValueI;
		return (byte)(data ^ keyStreamState[(swapValueI + swapValueJ) & 255]);
	}

	public virtual void Encrypt(Stream stream, byte[] data, int start, int length)
	{
		int count = 0;
		for (int i = 0; i < length; i++)
		{
			if (count == outputBuffer.Length)
			{
				stream.Write(outputBuffer, 0, count);
				count = 0;
			}
			keyStreamIndexI = ((keyStreamIndexI + 1) & 255);
			swapValueI = keyStreamState[keyStreamIndexI];
			keyStreamIndexJ = ((keyStreamIndexJ + swapValueI) & 255);
			keyStreamState[keyStreamIndexI] = (swapValueJ = keyStreamState[keyStreamIndexJ]);
			keyStreamState[keyStreamIndexJ] = swapValueI;
			outputBuffer[count++] = (byte)(data[start++] ^ keyStreamState[(swapValueI + swapValueJ) & 255]);
		}
		stream.Write(outputBuffer, 0, count);
	}

	/// <summary>
	/// The base class returns null; the AES subclasses override it.
	/// </summary>
	public virtual byte[] Encrypt(byte[] data)
	{
		return null;
	}

	/// <summary>
	/// The MD5 input is fileKey, then the first three BitConverter bytes of the object number, then
	/// two zero bytes. The first objectKey.Length bytes of the digest become the key. The keystream
	/// restarts even when the object number is unchanged.
	/// </summary>
	public virtual void Reset(int objectNumber)
	{
		if (currentObjectNumber != objectNumber)
		{
			MD5 mD = new MD5CryptoServiceProvider();
			byte[] sourceArray = BitConverter.GetBytes(objectNumber);
			byte[] array = new byte[fileKey.Length + 5];
			fileKey.CopyTo(array, 0);
			Array.Copy(sourceArray, 0, array, fileKey.Length, 3);
			Array.Copy(mD.ComputeHash(array), objectKey, objectKey.Length);
			currentObjectNumber = objectNumber;
		}
		InitializeKeyStream();
	}

	internal virtual void EncryptSegmentsWithLengths(System.IO.Stream output, byte[][] segments, int firstSegment, int lastSegment, int startOffset, int endLength, int[] segmentLengths)
	{
	}

	internal virtual void EncryptSegments(System.IO.Stream output, byte[][] segments, int firstSegment, int lastSegment, int startOffset, int endLength)
	{
	}

	private void InitializeKeyStream()
	{
		swapValueI = 0;
		swapValueJ = 0;
		keyStreamIndexI = 0;
		keyStreamIndexJ = 0;
		keyStreamState = new int[256];
		int stateIndex = 0;
		int keyIndex = 0;
		int temp = 0;
		for (int i = 0; i < 256; i++)
		{
			keyStreamState[i] = i;
		}
		for (int j = 0; j < 256; j++)
		{
			temp = keyStreamState[j];
			stateIndex = (stateIndex + temp + objectKey[keyIndex]) & 255;
			keyStreamState[j] = keyStreamState[stateIndex];
			keyStreamState[stateIndex] = temp;
			if (++keyIndex >= objectKey.Length)
			{
				keyIndex = 0;
			}
		}
	}
}
}
