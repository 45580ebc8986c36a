/*
 * Parses a PNG byte array into header fields, optional palette and transparency bytes, and one
 * array of compressed image data. Parse requires IHDR as the first chunk and reads chunks up to
 * the first IDAT. It then joins consecutive IDAT bodies until another chunk type appears. The
 * decoders read the results through the properties, and a PngFile that is constructed without an
 * exception has positive dimensions and compression and filter methods of 0.
 */
namespace PngDecoding
{
	using System;
	using System.Linq;
	using System.IO.Compression;

	/// <summary>
	/// PNG原始图像数据
	/// </summary>
	internal class PngFile
	{
		/// <summary>
		/// Each constant is compared with a chunk's four type bytes as PngChunkReader.ReadInt32
		/// returns them, read big-endian.
		/// </summary>
		private const int ChunkIHDR = 0x49484452;
		private const int ChunkPLTE = 0x504C5445;
		private const int ChunkPHYS = 0x70485973;
		private const int ChunkTRNS = 0x74524E53;
		private const int ChunkIDAT = 0x49444154;

		private int width = 0;    // 宽度
		private int height = 0;    // 高度
		private int bitDepth = 0;    // 位深
		private int colorType = 0;    // 色彩类型
		private byte[] imageData = null;// 压缩的像素数据
		private byte[] palette = null;// 调色板
		private byte[] transparency = null;// 透明色
		private int interlaceMethod = 0;     // 交错方法 

		/// <summary>
		/// 构造
		/// </summary>
		internal PngFile(byte[] data)
		{
			/* 解析PNG文件数据*/
			Parse(data);
		}

	    /// <summary>
	    /// 解析PNG文件数据
	    /// </summary>
	    private void Parse(byte[] data)
		{
			/* 将字节数组转换为包装对象用于解码*/
			PngChunkReader reader = new PngChunkReader(data);

			int chunkType;
			if ((chunkType = reader.ReadFirstChunkType()) != ChunkIHDR)
			{
				throw new Exception("PNG file can not be read or is corrupt.");
			}

			/* 解析报头块*/
			ReadHeader(reader);

			// Other chunk types are skipped, because ReadNextChunkType finds the next chunk from
			// the current one's length plus 12 bytes, not from how far a handler read. If there is
			// no IDAT, the scan runs past the end of data and the array index throws.
			while ((chunkType = reader.ReadNextChunkType()) != ChunkIDAT)
			{
				/* 调色板*/
				if (chunkType == ChunkPLTE)
				{
					ReadPalette(reader);
				}

				/* 物理像素尺寸*/
				else if (chunkType == ChunkPHYS)
				{
					// The pHYs values are read and discarded; nothing from this chunk is kept.
					ReadPhysicalDimensions(reader);
				}
				/* 透明色*/
				else if (chunkType == ChunkTRNS)
				{
					transparency = ReadTransparency(reader);
				}
			}

			/* 解析数据序列*/
			ByteBuffer imageBuffer = new ByteBuffer(data.Length - reader.Position - 16);
			// After ReadNextChunkType, Position sits just past the type code, at the chunk's data,
			// so each IDAT body is appended whole. An IDAT that appears after some other chunk
			// type is not collected.
			while (chunkType == ChunkIDAT)
			{
				imageBuffer.Append(data, reader.Position, reader.ChunckDataLength);
				chunkType = reader.ReadNextChunkType();
			}

			/* 获得Image data*/
			imageData = new byte[imageBuffer.Length];
			Array.Copy(imageBuffer.ToArray(), 0, imageData, 0, imageData.Length);
		}

		#region 文件头块

		/// <summary>
		/// 文件头块
		/// </summary>
		private void ReadHeader(PngChunkReader er)
		{
			width = er.ReadInt32();
			height = er.ReadInt32();
			bitDepth = er.ReadByte();
			colorType = er.ReadByte();
			byte compressionMethod = er.ReadByte();
			int filterMethod = er.ReadByte();
			int interlaceMethod = er.ReadByte();
			this.interlaceMethod = interlaceMethod;


			// Width and height are read as signed 32-bit values, so a value with its top bit set
			// is negative and rejected here. The interlace byte is not checked; the decoders treat
			// 0 as non-interlaced and any other value as Adam7.
			if (width <= 0 || height <= 0) throw new Exception("PNG file has invalid image dimensions.");
			if (compressionMethod != 0) throw new Exception("PNG file uses and unrecognized compression method.");
			if (filterMethod != 0) throw new Exception("PNG file uses and unrecognized filter method.");

		}
		#endregion

		#region 调色板

		/// <summary>
		/// 调色板
		/// </summary>
		private void ReadPalette(PngChunkReader er)
		{
			// A later PLTE chunk replaces an earlier one.
			palette = er.ReadChunkData();
		}
		#endregion

		#region 物理像素尺寸

		/// <summary>
		/// 物理像素尺寸
		/// </summary>
		private void ReadPhysicalDimensions(PngChunkReader er)
		{
			er.ReadInt32();
			er.ReadInt32();
			er.ReadByte();
		}
		#endregion


		#region 透明色

		/// <summary>
		/// 透明色
		/// </summary>
		private byte[] ReadTransparency(PngChunkReader er)
		{
			return er.ReadChunkData();
		}
		#endregion


		#region 属性

		/// <summary>
		/// 原始数据宽度
		/// </summary>
		internal int Width
		{
			get { return width; }
		}

		/// <summary>
		/// 原始数据高度
		/// </summary>
		internal int Height
		{
			get { return height; }
		}

		/// <summary>
		/// 色彩类型
		/// </summary>
		internal int PngColorType
		{
			get { return colorType; }
		}

		/// <summary>
		/// 原始数据的位深
		/// </summary>
		internal int BitsPerComponent
		{
			get { return bitDepth; }
		}

		/// <summary>
		/// 原始数据的交错方式
		/// </summary>
		internal int InterlacedMode
		{
			get { return interlaceMethod; }
		}

		/// <summary>
		/// Image对象的压缩数据
		/// </summary>
		internal byte[] Data
		{
			get { return imageData; }
		}

		/// <summary>
		/// 调色板
		/// </summary>
		internal byte[] Palettte
		{
			get { return palette; }
		}

		/// <summary>
		/// 透明色
		/// </summary>
		internal byte[] Transparency
		{
			get { return transparency; }
		}
		#endregion
	}
}
