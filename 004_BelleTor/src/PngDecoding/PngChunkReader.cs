namespace PngDecoding
{
	using System;


	/// <summary>
	/// PNG数据解码
	/// </summary>
	internal class PngChunkReader
	{
		private const int SignatureLength = 8;              // PNG签名长度

		private byte[] data;         // 数据
		private int position = 0;         // 数据指针
		private int chunkOffset = 0;         // chunk偏移指针
		private int chunkLength = 0;        // chunk数据长度

		/// <summary>
		/// 构造
		/// </summary>
		internal PngChunkReader(byte[] data)
		{
			this.data = data;
		}

		#region 读取数据

		/// <summary>
		/// 读取Chunk Type Code
		/// </summary>
		internal int ReadNextChunkType()
		{
			// Skips the current chunk's 12 bytes of framing plus its data. For example, IHDR at
			// offset 8 with length 13 puts the next chunk at 33. Because this is computed from
			// chunkOffset, partial reads inside a chunk never misalign the next one.
			position = chunkOffset + chunkLength + 12;
			chunkOffset = position;
			chunkLength = ReadInt32();
			return ReadInt32();
		}

		/// <summary>
		/// 读取签名后的第一个Chunk Type Code
		/// </summary>
		internal int ReadFirstChunkType()
		{
			position = SignatureLength;
			chunkOffset = position;
			chunkLength = ReadInt32();
			return ReadInt32();
		}

		/// <summary>
		/// 读取int32的Code
		/// </summary>
		internal int ReadInt32()
		{
			// Big-endian. A top byte of 0x80 or more yields a negative int. Reading past the end
			// throws IndexOutOfRangeException.
			return (data[position++] << 24 | data[position++] << 16 | data[position++] << 8 | data[position++]);
		}

		/// <summary>
		/// 按字节读
		/// </summary>
		internal byte ReadByte()
		{
			return data[position++];
		}

		/// <summary>
		/// 读取Chunk Data
		/// </summary>
		internal byte[] ReadChunkData()
		{
			byte[] chunkData = new byte[chunkLength];
			// Data starts 8 bytes into the chunk, after length and type. Position is left
			// unchanged.
			Array.Copy(data, chunkOffset + 8, chunkData, 0, chunkLength);
			return chunkData;
		}
		#endregion


		#region 属性
		internal int Position
		{
			get { return position; }
		}

		internal int ChunckDataLength
		{
			get { return chunkLength; }
		}
		#endregion
	}
}
