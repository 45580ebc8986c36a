/*
 * Implements RC4 with no stored state. Each EncryptInPlace call builds a fresh key schedule, so
 * every call starts the keystream from the beginning, and running it again on its output restores
 * the input.
 */
namespace App.Pdf.Writing
{
internal class Rc4Cipher
{
	internal Rc4Cipher()
	{
	}

	/// <summary>
	/// An empty key throws IndexOutOfRangeException at key[0].
	/// </summary>
	internal int[] CreateKeySchedule(byte[] key)
	{
		int[] array = new int[256];
		int keyLength = key.Length;
		int stateIndex = 0;
		int i = 0;
		int temp = 0;
		for (int j = 0; j < 256; j++)
		{
			array[j] = j;
		}
		for (int k = 0; k < 256; k++)
		{
			temp = array[k];
			stateIndex = (stateIndex + temp + key[i]) % 256;
			array[k] = array[stateIndex];
			array[stateIndex] = temp;
			i = (i + 1) % keyLength;
		}
		return array;
	}

	internal void EncryptInPlace(byte[] data, byte[] key)
	{
		EncryptInPlace(data, 0, data.Length, key);
	}

	internal void EncryptInPlace(byte[] data, int start, int length, byte[] key)
	{
		int[] array = CreateKeySchedule(key);
		int valueI = 0;
		int valueJ = 0;
		int indexI = 0;
		int indexJ = 0;
		int end = start + length;
		for (int j = start; j < end; j++)
		{
			indexI = (indexI + 1) % 256;
			valueI = array[indexI];
			indexJ = (indexJ + valueI) % 256;
			valueJ = (array[indexI] = array[indexJ]);
			array[indexJ] = valueI;
			int sum = valueI + valueJ;
			data[j] ^= (byte)array[sum % 256];
		}
	}
}
}
