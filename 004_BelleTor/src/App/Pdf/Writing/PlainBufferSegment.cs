/*
 * Exposes length bytes of a BufferChunk chain as an uncompressed StreamSource, starting at
 * beginPosition in the first chunk. The first chunk supplies Position - beginPosition bytes, and
 * each later chunk supplies up to its Position, capped by what remains. When the first chunk holds
 * everything, each member makes one direct call. The chunks are read when the segment is used, not
 * copied when it is made.
 */
using System;
using Core.BelleTor.IO;
using System.IO;

namespace App.Pdf.Writing
{
	internal class PlainBufferSegment : StreamSource
	{
		private BufferChunk firstChunk;

		private int beginPosition;

		private int length;

		internal override bool Compressed
		{
			get
			{
				return false;
			}
		}

		internal PlainBufferSegment(BufferChunk streamBffr, int beginPos, int length)
		{
			firstChunk = streamBffr;
			beginPosition = beginPos;
			this.length = length;
		}

		internal override void WriteTo(Stream outStream)
		{
			if (firstChunk.Position - beginPosition >= length)
			{
				outStream.Write(firstChunk.Data, beginPosition, length);
				return;
			}
			int written = firstChunk.Position - beginPosition;
			outStream.Write(firstChunk.Data, beginPosition, written);
			BufferChunk chunk = firstChunk.Next;
			// This loop runs only when length reaches past the first chunk, so Next is read at
			// least once.
			do
			{
				int count = length - written;
				if (chunk.Position < count)
				{
					count = chunk.Position;
				}
				outStream.Write(chunk.Data, 0, count);
				written += count;
				chunk = chunk.Next;
			}
			while (written < length);
		}

		internal override void WriteTo(Stream stream, Rc4Encryption encryptor)
		{
			if (firstChunk.Position - beginPosition >= length)
			{
				encryptor.Encrypt(stream, firstChunk.Data, beginPosition, length);
				return;
			}
			// AES encryptors get the whole span in one Encrypt call, so the pieces are first
			// gathered into one array. Other encryptors are called once per piece, in order.
			if (encryptor is Aes128Encryption || encryptor is Aes256Encryption)
			{
				byte[] array = new byte[length];
				int copied = firstChunk.Position - beginPosition;
				System.Array.Copy(firstChunk.Data, beginPosition, array, 0, copied);
				BufferChunk chunk = firstChunk.Next;
				do
				{
					int count = length - copied;
					if (chunk.Position < count)
					{
						count = chunk.Position;
					}
					System.Array.Copy(chunk.Data, 0, array, copied, count);
					copied += count;
					chunk = chunk.Next;
				}
				while (copied < length);
				encryptor.Encrypt(stream, array, 0, length);
				return;
			}
			int encrypted = firstChunk.Position - beginPosition;
			encryptor.Encrypt(stream, firstChunk.Data, beginPosition, encrypted);
			BufferChunk nextChunk = firstChunk.Next;
			do
			{
				int count = length - encrypted;
				if (nextChunk.Position < count)
				{
					count = nextChunk.Position;
				}
				encryptor.Encrypt(stream, nextChunk.Data, 0, count);
				encrypted += count;
				nextChunk = nextChunk.Next;
			}
			while (encrypted < length);
		}

		/// <summary>
		/// Copies the span into data starting at index; data needs room for length bytes there.
		/// </summary>
		internal override void ReadInto(byte[] data, int index)
		{
			if (firstChunk.Position - beginPosition >= length)
			{
				System.Array.Copy(firstChunk.Data, beginPosition, data, index, length);
				index += length;
				return;
			}
			int copied = firstChunk.Position - beginPosition;
			System.Array.Copy(firstChunk.Data, beginPosition, data, index, copied);
			index += copied;
			BufferChunk chunk = firstChunk.Next;
			do
			{
				int count = length - copied;
				if (chunk.Position < count)
				{
					count = chunk.Position;
				}
				System.Array.Copy(chunk.Data, 0, data, index, count);
				index += count;
				copied += count;
				chunk = chunk.Next;
			}
			while (copied < length);
		}

		internal override int Length
		{
			get
			{
				return length;
			}
		}
	}
}
