/*
 * Decodes PNG pixel data stored as a gray byte followed by an alpha byte into a
 * Drawing.PixelImage. Decode inflates the PngFile's compressed data into one buffer sized for the
 * pixels plus their filter bytes. It then either reads that buffer row by row or calls DecodePass
 * once for each Adam7 pass. On both paths the inherited UnfilterRow undoes the filter on one row
 * at a time, reading from a dataOffset shared by reference, and each gray/alpha pair becomes a
 * LevelBrush set at its pixel position.
 */
namespace PngDecoding
{
	using System;
	using System.IO.Compression;

	/// <summary>
	/// PNG具体类
	///
	/// </summary>
	internal class GrayAlphaDecoder : ScanlineDecoderBase
	{
		private int height = 0;   // 高
		private int width = 0;   // 宽
		/// <summary>
		/// Two bytes per pixel, gray then alpha; the header's bit depth is not consulted here, so
		/// every sample is taken as one byte.
		/// </summary>
		private int bytesPerPixel = 2;   // 每像素字节数

		/// <summary>
		/// 构造
		/// </summary>
		internal GrayAlphaDecoder(PngFile imageData) : base(imageData)
		{
			height = ImageData.Height;
			width = ImageData.Width;
		}

		/// <summary>
		/// 转化为相应的绘图对象
		/// </summary>
		/// <param name="spaceRGB">调色板</param>
		/// <returns>转化后绘图对象</returns>
		internal override Drawing.PixelImage Decode(Drawing.FormatCode spaceRGB)
		{
			Drawing.PixelImage image = null;

			/* 解压缩*/
			Compression.ZlibInflater inflater = new Compression.ZlibInflater();
			inflater.SetInput(ImageData.Data);

			byte[] previousRow = null;
			// Position in the inflated buffer; every UnfilterRow call receives it by reference, so
			// rows must be read strictly in stream order.
			int dataOffset = 0;

			/* 无交错*/
			if (ImageData.InterlacedMode == 0)
			{
				// Each row is width times two bytes plus one leading filter-type byte: a 3x2 image
				// needs 2*3*2 + 2 = 14 bytes. checked makes oversized dimensions throw
				// OverflowException instead of wrapping to a short buffer.
				byte[] rawData = new byte[checked(height * width * bytesPerPixel + height)];
				inflater.Inflate(rawData);

				image = new Drawing.PixelImage(height, width, spaceRGB);

				image.BackGround = true;
				for (int row = 0; row < height; row++)
				{
					byte[] rowData = UnfilterRow(rawData, bytesPerPixel, previousRow, width, ref dataOffset);
					int byteIndex = 0;
					int column = 0;
					// byteIndex moves two bytes per pixel. The alpha byte is scaled to 0..1, so
					// 255 gives 1.0 and 128 about 0.502, while the gray byte passes through as is.
					while (byteIndex < rowData.Length)
					{
						// 构造单个像素
						ImageLoading.LevelBrush pixel = new ImageLoading.LevelBrush(rowData[byteIndex++], (Single)rowData[byteIndex++] / 255);
						image.SetPixel(pixel, column++, row);
					}
					// The unfiltered row becomes the reference row for the next row's filter.
					previousRow = rowData;
				}
				image.BackGround = false;
			}

			/* 具有交错*/
			else
			{
				// Same pixel bytes as above, but the filter-byte count comes from
				// GetInterlacedFilterBytes, because every reduced pass row carries its own filter
				// byte.
				byte[] interlacedData = new byte[checked(height * width * bytesPerPixel + GetInterlacedFilterBytes(height))];
				inflater.Inflate(interlacedData);

				/** 
				 * 根据Adam7将IDAT中的Image data处理成像素,
				 * 数据存储在image对象中*/
				image = new Drawing.PixelImage(height, width, spaceRGB);
				image.BackGround = true;

				/* 根据Adam7算法解压吧*/
				int pass = 1, rowOffset = 0;
				// Passes must run 1 to 7 in order: rowOffset and dataOffset carry on from each
				// pass into the next.
				for (; pass <= 7; pass++)
				{
					DecodePass(pass, interlacedData, image, ref rowOffset, ref dataOffset);
				}
				image.BackGround = false;
			}
			return image;
		}

		#region 根据Adam7算法将IDAT中的Image data处理成像素

		/// <summary>
		/// 根据Adam7算法将IDAT中的Image data处理成像素
		/// </summary>
		private void DecodePass(int pass, byte[] data, Drawing.PixelImage paint, ref int rowOffset, ref int dataOffset)
		{
			int rows, columns;
			// Reset on every call, so the first row of each pass is unfiltered without a row above
			// it and never refers to the previous pass.
			byte[] previousRow = null;

			switch (pass)
			{
				#region pass 1
				// Pass 1 takes every 8th pixel from (0,0). Its rows and columns are ceil(height/8)
				// and ceil(width/8), so a width of 10 gives 2 columns, at x = 0 and 8.
				case 1:

				/* 计算当前pass的AxB大小的矩阵参数*/
				rows = height / 8 + (height % 8 > 0 ? 1 : 0);
				columns = width / 8 + (width % 8 > 0 ? 1 : 0);

				/* 开始从data[]读取数据*/
				for (int row = rowOffset; row < rows; row++)
				{
					// Pass 1 uses the loop counter directly as its reduced row index, which works
					// because rowOffset is still zero when it runs; later passes count passRow
					// instead.
					byte[] rowData = UnfilterRow(data, bytesPerPixel, previousRow, columns, ref dataOffset);
					int byteIndex = 0;
					for (int column = 0; column < columns; column++)
					{
						paint.SetPixel(new ImageLoading.LevelBrush(rowData[byteIndex], (Single)rowData[byteIndex + 1] / 255), column * 8, row * 8);
						byteIndex += bytesPerPixel;
					}
					previousRow = rowData;
				}
				/* 解压完当前pass及增加data的偏移量*/
				rowOffset = rowOffset + rows;

				break;
				#endregion

				#region pass 2
				// Pass 2 starts at x = 4 with a step of 8 on pass 1's rows. A partial block gets a
				// column only when width % 8 is at least 5: width 10 gives one column, width 13
				// gives two.
				case 2:

				/* 计算当前pass的AxB大小的矩阵参数*/
				rows = height / 8 + (height % 8 > 0 ? 1 : 0);
				columns = width / 8 + (width % 8 < 5 ? 0 : 1);
				int passRow = 0;

				for (int row = rowOffset; row < rows + rowOffset; row++)
				{
					/* 开始从data[]读取数据*/
					byte[] rowData = UnfilterRow(data, bytesPerPixel, previousRow, columns, ref dataOffset);
					int byteIndex = 0;
					for (int column = 0; column < columns; column++)
					{
						paint.SetPixel(new ImageLoading.LevelBrush(rowData[byteIndex], (Single)rowData[byteIndex + 1] / 255), column * 8 + 4, passRow * 8);
						byteIndex += bytesPerPixel;
					}
					previousRow = rowData;
					passRow++;
				}
				/* 解压完当前pass及增加data的偏移量*/
				rowOffset = rowOffset + rows;

				break;
				#endregion

				#region pass 3
				// Pass 3 covers x = 0, 4, 8, ... on rows 4, 12, 20, .... Its columns are twice the
				// full 8-pixel blocks plus one for a remainder of 1 to 4, so width 10 gives 1*2 +
				// 1 = 3, at x = 0, 4 and 8.
				case 3:

				/* 计算当前pass的AxB大小的矩阵参数*/
				rows = height / 8 + (height % 8 < 5 ? 0 : 1);
				columns = width / 8 + (width % 8 < 5 ? 0 : 1);
				columns = columns * 2 + (width % 8 >= 1 && width % 8 < 5 ? 1 : 0);
				passRow = 0;

				for (int row = rowOffset; row < rows + rowOffset; row++)
				{
					/* 开始从data[]读取数据*/
					byte[] rowData = UnfilterRow(data, bytesPerPixel, previousRow, columns, ref dataOffset);
					int byteIndex = 0;
					for (int column = 0; column < columns; column++)
					{
						paint.SetPixel(new ImageLoading.LevelBrush(rowData[byteIndex], (Single)rowData[byteIndex + 1] / 255), column * 4, passRow * 8 + 4);
						byteIndex += bytesPerPixel;
					}
					previousRow = rowData;
					passRow++;
				}
				/* 解压完当前pass及增加data的偏移量*/
				rowOffset = rowOffset + rows;

				break;
				#endregion

				#region pass 4
				// Pass 4 covers x = 2, 6, 10, ... on rows 0, 4, 8, .... Height 10 gives (1 + 0)*2
				// + 1 = 3 rows, and width 10 gives 2 columns, at x = 2 and 6.
				case 4:

				/* 计算当前pass的AxB大小的矩阵参数*/
				rows = height / 8 + (height % 8 < 5 ? 0 : 1);
				rows = rows * 2;
				columns = width / 8 + (width % 8 < 7 ? 0 : 1);
				columns = columns * 2;
				rows = rows + (height % 8 >= 1 && height % 8 < 5 ? 1 : 0);
				columns = columns + (width % 8 >= 3 && width % 8 < 7 ? 1 : 0);
				passRow = 0;

				for (int row = rowOffset; row < rows + rowOffset; row++)
				{
					/* 开始从data[]读取数据*/
					byte[] rowData = UnfilterRow(data, bytesPerPixel, previousRow, columns, ref dataOffset);
					int byteIndex = 0;
					for (int column = 0; column < columns; column++)
					{
						paint.SetPixel(new ImageLoading.LevelBrush(rowData[byteIndex],
							(Single)rowData[byteIndex + 1] / 255),
							column * 4 + 2,
							passRow * 4);
						byteIndex += bytesPerPixel;
					}
					previousRow = rowData;
					passRow++;
				}
				/* 解压完当前pass及增加data的偏移量*/
				rowOffset = rowOffset + rows;

				break;
				#endregion

				#region pass 5
				// Pass 5 covers every even x on rows 2, 6, 10, .... A 10x10 image gives 2 rows, at
				// y = 2 and 6, and 1*4 + 1 = 5 columns.
				case 5:

				/* 计算当前pass的AxB大小的矩阵参数*/
				rows = height / 8 + (height % 8 < 7 ? 0 : 1);
				rows = rows * 2;
				columns = width / 8 + (width % 8 < 7 ? 0 : 1);
				columns = columns * 4;
				rows = rows + (height % 8 >= 3 && height % 8 < 7 ? 1 : 0);
				columns = columns + (width % 8 >= 5 && width % 8 < 7 ? 3 : 0);
				columns += width % 8 >= 3 && width % 8 < 5 ? 2 : 0;
				columns = columns + (width % 8 >= 1 && width % 8 < 3 ? 1 : 0);
				passRow = 0;

				for (int row = rowOffset; row < rows + rowOffset; row++)
				{
					/* 开始从data[]读取数据*/
					byte[] rowData = UnfilterRow(data, bytesPerPixel, previousRow, columns, ref dataOffset);
					int byteIndex = 0;
					for (int column = 0; column < columns; column++)
					{
						paint.SetPixel(new ImageLoading.LevelBrush(rowData[byteIndex],
							(Single)rowData[byteIndex + 1] / 255),
							column * 2,
							passRow * 4 + 2);
						byteIndex += bytesPerPixel;
					}
					previousRow = rowData;
					passRow++;
				}
				/* 解压完当前pass及增加data的偏移量*/
				rowOffset = rowOffset + rows;

				break;
				#endregion

				#region pass 6
				// Pass 6 covers odd x on even rows. For 10x10 that is 1*4 + 1 = 5 rows and 5
				// columns, at x = 1 to 9.
				case 6:

				/* 计算当前pass的AxB大小的矩阵参数*/
				rows = height / 8 + (height % 8 < 7 ? 0 : 1);
				rows = rows * 4;
				columns = width / 8 + (width % 8 < 8 ? 0 : 1);
				columns = columns * 4;

				rows = rows + (height % 8 >= 5 && height % 8 < 7 ? 3 : 0);
				rows += height % 8 >= 3 && height % 8 < 5 ? 2 : 0;
				rows = rows + (height % 8 >= 1 && height % 8 < 3 ? 1 : 0);
				columns = columns + (width % 8 >= 6 && width % 8 < 8 ? 3 : 0);
				columns = columns + (width % 8 >= 4 && width % 8 < 6 ? 2 : 0);
				columns = columns + (width % 8 >= 2 && width % 8 < 4 ? 1 : 0);
				passRow = 0;

				for (int row = rowOffset; row < rows + rowOffset; row++)
				{
					/* 开始从data[]读取数据*/
					byte[] rowData = UnfilterRow(data, bytesPerPixel, previousRow, columns, ref dataOffset);
					int byteIndex = 0;
					for (int column = 0; column < columns; column++)
					{
						paint.SetPixel(new ImageLoading.LevelBrush(rowData[byteIndex],
							(Single)rowData[byteIndex + 1] / 255),
							column * 2 + 1,
							passRow * 2);
						byteIndex += bytesPerPixel;
					}
					previousRow = rowData;
					passRow++;
				}
				/* 解压完当前pass及增加data的偏移量*/
				rowOffset = rowOffset + rows;

				break;
				#endregion

				#region pass 7
				// Pass 7 covers every x on odd rows, so its columns add up to the full width: 1*8
				// + 2 = 10 for width 10. Height 10 gives 1*4 + 1 = 5 rows, at y = 1 to 9.
				case 7:

				/* 计算当前pass的AxB大小的矩阵参数*/
				rows = height / 8 + (height % 8 == 8 ? 1 : 0);
				rows = rows * 4;
				columns = width / 8 + (width % 8 == 8 ? 1 : 0);
				columns = columns * 8;

				rows = rows + (height % 8 >= 6 && height % 8 < 8 ? 3 : 0);
				rows = rows + (height % 8 >= 4 && height % 8 < 6 ? 2 : 0);
				rows = rows + (height % 8 >= 2 && height % 8 < 4 ? 1 : 0);
				columns += width % 8 == 7 ? 7 : 0;
				columns += width % 8 == 6 ? 6 : 0;
				columns += width % 8 == 5 ? 5 : 0;
				columns += width % 8 == 4 ? 4 : 0;
				columns += width % 8 == 3 ? 3 : 0;
				columns += width % 8 == 2 ? 2 : 0;
				columns += width % 8 == 1 ? 1 : 0;
				passRow = 0;

				for (int row = rowOffset; row < rows + rowOffset; row++)
				{
					/* 开始从data[]读取数据*/
					byte[] rowData = UnfilterRow(data, bytesPerPixel, previousRow, columns, ref dataOffset);
					int byteIndex = 0;
					for (int column = 0; column < columns; column++)
					{
						paint.SetPixel(new ImageLoading.LevelBrush(rowData[byteIndex],
							(Single)rowData[byteIndex + 1] / 255),
							column,
							passRow * 2 + 1);
						byteIndex += bytesPerPixel;
					}
					previousRow = rowData;
					passRow++;
				}
				/* 解压完当前pass及增加data的偏移量*/
				rowOffset = rowOffset + rows;

				break;
				#endregion
			}
		}
		#endregion
	}
}
