/*
 * Decodes the pixel data of truecolour PNG images into a Drawing.PixelImage: 8-bit RGB, 8-bit RGBA
 * and 16-bit RGB. Each decoder inflates the zlib stream in ImageData.Data into one byte buffer,
 * then reads it scanline by scanline through the inherited UnfilterRow, passing the previous row
 * and a running byte offset on each call. Non-interlaced images are read top to bottom. Interlaced
 * images are read as the seven Adam7 passes, in order from 1 to 7. The same offset and a running
 * row total carry from pass to pass, so the passes must run in sequence.
 */
namespace PngDecoding
{
	/// <summary>
	/// Decoder for 8-bit RGB pixels, which are 3 bytes per pixel. Each pixel becomes a ColorBrush
	/// written to its x and y position in the image.
	/// </summary>
	internal class RgbDecoder : ScanlineDecoderBase
	{
		private int height;

		private int width;

		/// <summary>
		/// Stride of one pixel in an unfiltered row. It is used both to size the inflate buffer and
		/// to step through each row.
		/// </summary>
		private int bytesPerPixel = 3;

		/// <summary>
		/// Copies the image size from ImageData once, so every pass computation below works on
		/// these two fields.
		/// </summary>
		internal RgbDecoder(PngFile file)
			: base(file)
		{
			height = base.ImageData.Height;
			width = base.ImageData.Width;
		}

		/// <summary>
		/// Inflates the whole data stream up front, then either walks the rows in order or runs the
		/// seven interlace passes. InterlacedMode 0 selects the plain row-by-row path, and any
		/// other value selects the Adam7 path.
		/// </summary>
		internal override Drawing.PixelImage Decode(Drawing.FormatCode format)
		{
			Drawing.PixelImage image = null;
			Compression.ZlibInflater inflater = new Compression.ZlibInflater();
			inflater.SetInput(base.ImageData.Data);
			byte[] previousRow = null;
			int dataOffset = 0;
			// Non-interlaced path. The rows are stored top to bottom, each with width pixels.
			if (base.ImageData.InterlacedMode == 0)
			{
				// Allows one filter-type byte in front of each row on top of the raw pixel bytes.
				// For example, 4x2 RGB needs 2*4*3 + 2 = 26 bytes. The checked block makes an
				// oversized product throw OverflowException instead of wrapping to a small or
				// negative size.
				byte[] buffer = new byte[checked(height * width * bytesPerPixel + height)];
				inflater.Inflate(buffer);
				image = new Drawing.PixelImage(height, width, format);
				// BackGround is set to true before any SetPixel call and back to false after the
				// last one, on both paths.
				image.BackGround = true;
				for (int y = 0; y < height; y++)
				{
					// UnfilterRow receives the previous unfiltered row, which is null for the
					// first row. dataOffset is passed by reference to every call instead of being
					// reset.
					byte[] row = UnfilterRow(buffer, bytesPerPixel, previousRow, width, ref dataOffset);
					int index = 0;
					int x = 0;
					while (index < row.Length)
					{
						// C# evaluates arguments left to right, so the three index++ reads take
						// red, green and blue in stream order.
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush(row[index++], row[index++], row[index++]);
						image.SetPixel(color, x++, y);
					}
					// Keeps this row so the next call can undo filters that refer to the row
					// above.
					previousRow = row;
				}
				image.BackGround = false;
			}
			else
			{
				// The interlaced stream has a different number of filter bytes, because each pass
				// has its own rows. The count added here comes from GetInterlacedFilterBytes in
				// the base class.
				byte[] buffer = new byte[checked(height * width * bytesPerPixel + GetInterlacedFilterBytes(height))];
				inflater.Inflate(buffer);
				image = new Drawing.PixelImage(height, width, format);
				image.BackGround = true;
				// rowOffset counts rows decoded in all earlier passes. DecodePass uses it as the
				// starting loop value and adds that pass's row count to it.
				int pass = 1;
				int rowOffset = 0;
				while (pass <= 7)
				{
					DecodePass(pass, buffer, image, ref rowOffset, ref dataOffset);
					pass++;
				}
				image.BackGround = false;
			}
			// Attached after decoding on both paths. The source format is given as Rgb whatever
			// format the caller asked for.
			image.PixelData.Trns = GetTransparencyPalette(Drawing.FormatCode.Rgb, format);
			return image;
		}

		/// <summary>
		/// Decodes one Adam7 pass as a small sub-image. The pass number selects the pass's row and
		/// column counts and where its pixels land: pass 1 at x=8c, y=8r; pass 2 at x=8c+4, y=8r;
		/// pass 3 at x=4c, y=8r+4; pass 4 at x=4c+2, y=4r; pass 5 at x=2c, y=4r+2; pass 6 at
		/// x=2c+1, y=2r; pass 7 at x=c, y=2r+1.
		/// </summary>
		private void DecodePass(int pass, byte[] data, Drawing.PixelImage image, ref int rowOffset, ref int dataOffset)
		{
			int rowCount = 0;
			int columnCount = 0;
			// The first row of each pass has no row above it, so filtering restarts with null. It
			// must not carry over from the previous pass.
			byte[] previousRow = null;
			int passRow = 0;
			switch (pass)
			{
			case 1:
			{
				// Ceiling of the size divided by 8, which counts the positions 0, 8, 16 and so on
				// below the size. For a width of 10 this gives 1 + 1 = 2 columns, at x=0 and x=8.
				rowCount = height / 8 + ((height % 8 > 0) ? 1 : 0);
				columnCount = width / 8 + ((width % 8 > 0) ? 1 : 0);
				int row = rowOffset;
				// rowOffset is 0 on pass 1, so row is also the pass-row index and can be used
				// directly for y.
				while (row < rowCount)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					int column = 0;
					while (column < columnCount)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush(current[index], current[index + 1], current[index + 2]);
						image.SetPixel(color, column * 8, row * 8);
						index += bytesPerPixel;
						column++;
					}
					previousRow = current;
					row++;
				}
				// Adds this pass's rows to the running total, which the later passes start from.
				rowOffset += rowCount;
				break;
			}
			case 2:
			{
				rowCount = height / 8 + ((height % 8 > 0) ? 1 : 0);
				// Counts the columns at x = 4, 12, 20 and so on, which exist only where the
				// remainder reaches 5. For a width of 10 the remainder is 2, giving 1 column at
				// x=4.
				columnCount = width / 8 + ((width % 8 < 5) ? 0 : 1);
				passRow = 0;
				// row runs from rowOffset up to rowOffset + rowCount to track the total. passRow
				// restarts at 0 and gives the y position inside this pass.
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush(current[index], current[index + 1], current[index + 2]);
						image.SetPixel(color, column * 8 + 4, passRow * 8);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 3:
			{
				// Rows at y = 4, 12 and so on, which need a remainder of 5 or more. For a height
				// of 10 that is 1 row, at y=4.
				rowCount = height / 8 + ((height % 8 < 5) ? 0 : 1);
				columnCount = width / 8 + ((width % 8 < 5) ? 0 : 1);
				// Two columns in each full 8-pixel block, plus one more when the remainder is 1 to
				// 4. For a width of 10 that is 1*2 + 1 = 3 columns, at x = 0, 4 and 8.
				columnCount *= 2;
				columnCount += ((width % 8 < 1 || width % 8 >= 5) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush(current[index], current[index + 1], current[index + 2]);
						image.SetPixel(color, column * 4, passRow * 8 + 4);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 4:
			{
				// Rows are at y = 0, 4, 8 and so on. For a height of 10: 1 + 0, doubled to 2, plus
				// 1 because the remainder 2 falls in 1..4, giving 3 rows at y = 0, 4 and 8.
				rowCount = height / 8 + ((height % 8 < 5) ? 0 : 1);
				rowCount *= 2;
				// Columns are at x = 2, 6, 10 and so on. For a width of 10: 1 + 0, doubled to 2,
				// and no extra because the remainder 2 is below 3, giving x = 2 and 6.
				columnCount = width / 8 + ((width % 8 < 7) ? 0 : 1);
				columnCount *= 2;
				rowCount += ((height % 8 < 1 || height % 8 >= 5) ? 0 : 1);
				columnCount += ((width % 8 < 3 || width % 8 >= 7) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush(current[index], current[index + 1], current[index + 2]);
						image.SetPixel(color, column * 4 + 2, passRow * 4);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 5:
			{
				// Rows are at y = 2, 6, 10 and so on. For a height of 10: 1*2 + 0 = 2 rows, at y =
				// 2 and 6. The extra row is added only when the remainder is 3 to 6.
				rowCount = height / 8 + ((height % 8 < 7) ? 0 : 1);
				rowCount *= 2;
				// Columns are at even x. Four per full block, and the remainder adds 3, 2 or 1
				// columns for the ranges 5..6, 3..4 and 1..2. For a width of 10: 4 + 1 = 5
				// columns, at x = 0, 2, 4, 6 and 8.
				columnCount = width / 8 + ((width % 8 < 7) ? 0 : 1);
				columnCount *= 4;
				rowCount += ((height % 8 < 3 || height % 8 >= 7) ? 0 : 1);
				columnCount += ((width % 8 < 5 || width % 8 >= 7) ? 0 : 3);
				columnCount += ((width % 8 < 3 || width % 8 >= 5) ? 0 : 2);
				columnCount += ((width % 8 < 1 || width % 8 >= 3) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush(current[index], current[index + 1], current[index + 2]);
						image.SetPixel(color, column * 2, passRow * 4 + 2);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 6:
			{
				// Rows are at even y. For a height of 10: 1*4 plus 1 because the remainder 2 falls
				// in 1..2, giving 5 rows at y = 0, 2, 4, 6 and 8.
				rowCount = height / 8 + ((height % 8 < 7) ? 0 : 1);
				rowCount *= 4;
				// Columns are at odd x. width % 8 is always below 8, so the base is width/8*4, and
				// the remainder ranges 6..7, 4..5 and 2..3 add 3, 2 and 1. For a width of 10 this
				// gives 5 columns, at x = 1, 3, 5, 7 and 9.
				columnCount = width / 8 + ((width % 8 < 8) ? 0 : 1);
				columnCount *= 4;
				rowCount += ((height % 8 < 5 || height % 8 >= 7) ? 0 : 3);
				rowCount += ((height % 8 < 3 || height % 8 >= 5) ? 0 : 2);
				rowCount += ((height % 8 < 1 || height % 8 >= 3) ? 0 : 1);
				columnCount += ((width % 8 < 6 || width % 8 >= 8) ? 0 : 3);
				columnCount += ((width % 8 < 4 || width % 8 >= 6) ? 0 : 2);
				columnCount += ((width % 8 < 2 || width % 8 >= 4) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush(current[index], current[index + 1], current[index + 2]);
						image.SetPixel(color, column * 2 + 1, passRow * 2);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 7:
			{
				// Rows are at odd y. Four per full block, and the remainder ranges 6..7, 4..5 and
				// 2..3 add 3, 2 and 1. For a height of 10 this gives 5 rows, at y = 1, 3, 5, 7 and
				// 9.
				rowCount = height / 8 + ((height % 8 == 8) ? 1 : 0);
				rowCount *= 4;
				// Every column is used. Eight per full block plus exactly the remainder, so a
				// width of 10 gives 8 + 2 = 10 columns.
				columnCount = width / 8 + ((width % 8 == 8) ? 1 : 0);
				columnCount *= 8;
				rowCount += ((height % 8 < 6 || height % 8 >= 8) ? 0 : 3);
				rowCount += ((height % 8 < 4 || height % 8 >= 6) ? 0 : 2);
				rowCount += ((height % 8 < 2 || height % 8 >= 4) ? 0 : 1);
				columnCount += ((width % 8 == 7) ? 7 : 0);
				columnCount += ((width % 8 == 6) ? 6 : 0);
				columnCount += ((width % 8 == 5) ? 5 : 0);
				columnCount += ((width % 8 == 4) ? 4 : 0);
				columnCount += ((width % 8 == 3) ? 3 : 0);
				columnCount += ((width % 8 == 2) ? 2 : 0);
				columnCount += ((width % 8 == 1) ? 1 : 0);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush(current[index], current[index + 1], current[index + 2]);
						image.SetPixel(color, column, passRow * 2 + 1);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			}
		}
	}
	/// <summary>
	/// Decoder for 8-bit RGBA pixels, which are 4 bytes per pixel. It uses the same inflate,
	/// unfilter and Adam7 layout as RgbDecoder. Each pixel becomes a LuminanceBrush carrying an
	/// alpha value.
	/// </summary>
	internal class RgbaDecoder : ScanlineDecoderBase
	{
		private int height;

		private int width;

		private int bytesPerPixel = 4;

		internal RgbaDecoder(PngFile file)
			: base(file)
		{
			height = base.ImageData.Height;
			width = base.ImageData.Width;
		}

		internal override Drawing.PixelImage Decode(Drawing.FormatCode format)
		{
			Drawing.PixelImage image = null;
			Compression.ZlibInflater inflater = new Compression.ZlibInflater();
			inflater.SetInput(base.ImageData.Data);
			byte[] previousRow = null;
			int dataOffset = 0;
			if (base.ImageData.InterlacedMode == 0)
			{
				// One filter byte per row plus 4 bytes per pixel. For example, 4x2 gives 2*4*4 + 2
				// = 34 bytes.
				byte[] buffer = new byte[checked(height * width * bytesPerPixel + height)];
				inflater.Inflate(buffer);
				image = new Drawing.PixelImage(height, width, format);
				image.BackGround = true;
				for (int y = 0; y < height; y++)
				{
					byte[] row = UnfilterRow(buffer, bytesPerPixel, previousRow, width, ref dataOffset);
					int index = 0;
					int x = 0;
					while (index < row.Length)
					{
						// The fourth byte is scaled to a float from 0 to 1. For example, 255
						// becomes 1.0 and 128 becomes about 0.502.
						ImageLoading.LuminanceBrush color = new ImageLoading.LuminanceBrush(row[index++], row[index++], row[index++], row[index++] / 255f);
						image.SetPixel(color, x++, y);
					}
					previousRow = row;
				}
				image.BackGround = false;
			}
			else
			{
				// The buffer size and the pass sequence are the same as in RgbDecoder, with 4
				// bytes per pixel.
				byte[] buffer = new byte[checked(height * width * bytesPerPixel + GetInterlacedFilterBytes(height))];
				inflater.Inflate(buffer);
				image = new Drawing.PixelImage(height, width, format);
				image.BackGround = true;
				int pass = 1;
				int rowOffset = 0;
				dataOffset = 0;
				while (pass <= 7)
				{
					DecodePass(pass, buffer, image, ref rowOffset, ref dataOffset);
					pass++;
				}
				image.BackGround = false;
			}
			// Returns with no transparency palette set, because alpha is held in each brush.
			return image;
		}

		/// <summary>
		/// Same pass layout as RgbDecoder.DecodePass. Only the pixel reads differ: 4 bytes each,
		/// with alpha scaled to between 0 and 1.
		/// </summary>
		private void DecodePass(int pass, byte[] data, Drawing.PixelImage image, ref int rowOffset, ref int dataOffset)
		{
			int rowCount = 0;
			int columnCount = 0;
			byte[] previousRow = null;
			int passRow = 0;
			switch (pass)
			{
			case 1:
			{
				// A remainder of at least 1 adds a row. This is the same ceiling as the
				// greater-than-0 test in RgbDecoder.
				rowCount = height / 8 + ((height % 8 < 1) ? 0 : 1);
				columnCount = width / 8 + ((width % 8 < 1) ? 0 : 1);
				int row = rowOffset;
				while (row < rowCount)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					int column = 0;
					while (column < columnCount)
					{
						// Reads R, G and B at fixed offsets from index, then adds bytesPerPixel to
						// index. The alpha byte at index + 3 is never read as a colour.
						ImageLoading.LuminanceBrush color = new ImageLoading.LuminanceBrush(current[index], current[index + 1], current[index + 2], current[index + 3] / 255f);
						image.SetPixel(color, column * 8, row * 8);
						index += bytesPerPixel;
						column++;
					}
					previousRow = current;
					row++;
				}
				rowOffset += rowCount;
				break;
			}
			case 2:
			{
				rowCount = height / 8 + ((height % 8 < 1) ? 0 : 1);
				columnCount = width / 8 + ((width % 8 < 5) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.LuminanceBrush color = new ImageLoading.LuminanceBrush(current[index], current[index + 1], current[index + 2], current[index + 3] / 255f);
						image.SetPixel(color, column * 8 + 4, passRow * 8);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 3:
			{
				rowCount = height / 8 + ((height % 8 < 5) ? 0 : 1);
				columnCount = width / 8 + ((width % 8 < 5) ? 0 : 1);
				columnCount *= 2;
				columnCount += ((width % 8 < 1 || width % 8 >= 5) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.LuminanceBrush color = new ImageLoading.LuminanceBrush(current[index], current[index + 1], current[index + 2], current[index + 3] / 255f);
						image.SetPixel(color, column * 4, passRow * 8 + 4);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 4:
			{
				rowCount = height / 8 + ((height % 8 < 5) ? 0 : 1);
				rowCount *= 2;
				columnCount = width / 8 + ((width % 8 < 7) ? 0 : 1);
				columnCount *= 2;
				rowCount += ((height % 8 < 1 || height % 8 >= 5) ? 0 : 1);
				columnCount += ((width % 8 < 3 || width % 8 >= 7) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.LuminanceBrush color = new ImageLoading.LuminanceBrush(current[index], current[index + 1], current[index + 2], current[index + 3] / 255f);
						image.SetPixel(color, column * 4 + 2, passRow * 4);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 5:
			{
				rowCount = height / 8 + ((height % 8 < 7) ? 0 : 1);
				rowCount *= 2;
				columnCount = width / 8 + ((width % 8 < 7) ? 0 : 1);
				columnCount *= 4;
				rowCount += ((height % 8 < 3 || height % 8 >= 7) ? 0 : 1);
				columnCount += ((width % 8 < 5 || width % 8 >= 7) ? 0 : 3);
				columnCount += ((width % 8 < 3 || width % 8 >= 5) ? 0 : 2);
				columnCount += ((width % 8 < 1 || width % 8 >= 3) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.LuminanceBrush color = new ImageLoading.LuminanceBrush(current[index], current[index + 1], current[index + 2], current[index + 3] / 255f);
						image.SetPixel(color, column * 2, passRow * 4 + 2);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 6:
			{
				rowCount = height / 8 + ((height % 8 < 7) ? 0 : 1);
				rowCount *= 4;
				columnCount = width / 8 + ((width % 8 < 8) ? 0 : 1);
				columnCount *= 4;
				rowCount += ((height % 8 < 5 || height % 8 >= 7) ? 0 : 3);
				rowCount += ((height % 8 < 3 || height % 8 >= 5) ? 0 : 2);
				rowCount += ((height % 8 < 1 || height % 8 >= 3) ? 0 : 1);
				columnCount += ((width % 8 < 6 || width % 8 >= 8) ? 0 : 3);
				columnCount += ((width % 8 < 4 || width % 8 >= 6) ? 0 : 2);
				columnCount += ((width % 8 < 2 || width % 8 >= 4) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.LuminanceBrush color = new ImageLoading.LuminanceBrush(current[index], current[index + 1], current[index + 2], current[index + 3] / 255f);
						image.SetPixel(color, column * 2 + 1, passRow * 2);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 7:
			{
				// height % 8 can only be 0 to 7, so the base count here is height/8*4.
				rowCount = height / 8 + ((height % 8 == 8) ? 1 : 0);
				rowCount *= 4;
				columnCount = width / 8 + ((width % 8 == 8) ? 1 : 0);
				columnCount *= 8;
				rowCount += ((height % 8 < 6 || height % 8 >= 8) ? 0 : 3);
				rowCount += ((height % 8 < 4 || height % 8 >= 6) ? 0 : 2);
				rowCount += ((height % 8 < 2 || height % 8 >= 4) ? 0 : 1);
				columnCount += ((width % 8 == 7) ? 7 : 0);
				columnCount += ((width % 8 == 6) ? 6 : 0);
				columnCount += ((width % 8 == 5) ? 5 : 0);
				columnCount += ((width % 8 == 4) ? 4 : 0);
				columnCount += ((width % 8 == 3) ? 3 : 0);
				columnCount += ((width % 8 == 2) ? 2 : 0);
				columnCount += ((width % 8 == 1) ? 1 : 0);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.LuminanceBrush color = new ImageLoading.LuminanceBrush(current[index], current[index + 1], current[index + 2], current[index + 3] / 255f);
						image.SetPixel(color, column, passRow * 2 + 1);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			}
		}
	}
	/// <summary>
	/// Decoder for 16-bit RGB pixels, which are 6 bytes per pixel, with two bytes for each channel.
	/// It uses the same inflate, unfilter and Adam7 layout as RgbDecoder.
	/// </summary>
	internal class Rgb16Decoder : ScanlineDecoderBase
	{
		private int height;

		private int width;

		/// <summary>
		/// Three channels of two bytes each. Filtering therefore compares bytes six positions
		/// apart.
		/// </summary>
		private int bytesPerPixel = 6;

		internal Rgb16Decoder(PngFile file)
			: base(file)
		{
			height = base.ImageData.Height;
			width = base.ImageData.Width;
		}

		internal override Drawing.PixelImage Decode(Drawing.FormatCode format)
		{
			Drawing.PixelImage image = null;
			Compression.ZlibInflater inflater = new Compression.ZlibInflater();
			inflater.SetInput(base.ImageData.Data);
			byte[] previousRow = null;
			int dataOffset = 0;
			if (base.ImageData.InterlacedMode == 0)
			{
				// One filter byte per row plus 6 bytes per pixel. For example, 4x2 gives 2*4*6 + 2
				// = 50 bytes.
				byte[] buffer = new byte[checked(height * width * bytesPerPixel + height)];
				inflater.Inflate(buffer);
				image = new Drawing.PixelImage(height, width, format);
				image.BackGround = true;
				for (int y = 0; y < height; y++)
				{
					byte[] row = UnfilterRow(buffer, bytesPerPixel, previousRow, width, ref dataOffset);
					int index = 0;
					int x = 0;
					while (index < row.Length)
					{
						// Each channel is big-endian: the high byte is shifted left by 8 and the
						// low byte added. For example, 0x12, 0x34 gives 0x1234, which is 4660. The
						// values stay 16-bit ushorts, so ColorBrush receives the full range from 0
						// to 65535.
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush((ushort)((row[index++] << 8) + row[index++]), (ushort)((row[index++] << 8) + row[index++]), (ushort)((row[index++] << 8) + row[index++]));
						image.SetPixel(color, x++, y);
					}
					previousRow = row;
				}
				image.BackGround = false;
			}
			else
			{
				byte[] buffer = new byte[checked(height * width * bytesPerPixel + GetInterlacedFilterBytes(height))];
				inflater.Inflate(buffer);
				image = new Drawing.PixelImage(height, width, format);
				image.BackGround = true;
				int pass = 1;
				int rowOffset = 0;
				while (pass <= 7)
				{
					DecodePass(pass, buffer, image, ref rowOffset, ref dataOffset);
					pass++;
				}
				image.BackGround = false;
			}
			return image;
		}

		/// <summary>
		/// Same pass layout as RgbDecoder.DecodePass. Each pixel here takes six bytes, combined
		/// into three 16-bit channels.
		/// </summary>
		private void DecodePass(int pass, byte[] data, Drawing.PixelImage image, ref int rowOffset, ref int dataOffset)
		{
			int rowCount = 0;
			int columnCount = 0;
			byte[] previousRow = null;
			int passRow = 0;
			switch (pass)
			{
			case 1:
			{
				rowCount = height / 8 + ((height % 8 > 0) ? 1 : 0);
				columnCount = width / 8 + ((width % 8 > 0) ? 1 : 0);
				int row = rowOffset;
				while (row < rowCount)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					int column = 0;
					while (column < columnCount)
					{
						// Byte pairs at index+0/1, +2/3 and +4/5 form red, green and blue. index
						// then moves forward a whole pixel.
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush((ushort)((current[index] << 8) + current[index + 1]), (ushort)((current[index + 2] << 8) + current[index + 3]), (ushort)((current[index + 4] << 8) + current[index + 5]));
						image.SetPixel(color, column * 8, row * 8);
						index += bytesPerPixel;
						column++;
					}
					previousRow = current;
					row++;
				}
				rowOffset += rowCount;
				break;
			}
			case 2:
			{
				rowCount = height / 8 + ((height % 8 > 0) ? 1 : 0);
				columnCount = width / 8 + ((width % 8 < 5) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush((ushort)((current[index] << 8) + current[index + 1]), (ushort)((current[index + 2] << 8) + current[index + 3]), (ushort)((current[index + 4] << 8) + current[index + 5]));
						image.SetPixel(color, column * 8 + 4, passRow * 8);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 3:
			{
				rowCount = height / 8 + ((height % 8 < 5) ? 0 : 1);
				columnCount = width / 8 + ((width % 8 < 5) ? 0 : 1);
				columnCount *= 2;
				columnCount += ((width % 8 < 1 || width % 8 >= 5) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush((ushort)((current[index] << 8) + current[index + 1]), (ushort)((current[index + 2] << 8) + current[index + 3]), (ushort)((current[index + 4] << 8) + current[index + 5]));
						image.SetPixel(color, column * 4, passRow * 8 + 4);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 4:
			{
				rowCount = height / 8 + ((height % 8 < 5) ? 0 : 1);
				rowCount *= 2;
				columnCount = width / 8 + ((width % 8 < 7) ? 0 : 1);
				columnCount *= 2;
				rowCount += ((height % 8 < 1 || height % 8 >= 5) ? 0 : 1);
				columnCount += ((width % 8 < 3 || width % 8 >= 7) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush((ushort)((current[index] << 8) + current[index + 1]), (ushort)((current[index + 2] << 8) + current[index + 3]), (ushort)((current[index + 4] << 8) + current[index + 5]));
						image.SetPixel(color, column * 4 + 2, passRow * 4);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 5:
			{
				rowCount = height / 8 + ((height % 8 < 7) ? 0 : 1);
				rowCount *= 2;
				columnCount = width / 8 + ((width % 8 < 7) ? 0 : 1);
				columnCount *= 4;
				rowCount += ((height % 8 < 3 || height % 8 >= 7) ? 0 : 1);
				columnCount += ((width % 8 < 5 || width % 8 >= 7) ? 0 : 3);
				columnCount += ((width % 8 < 3 || width % 8 >= 5) ? 0 : 2);
				columnCount += ((width % 8 < 1 || width % 8 >= 3) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush((ushort)((current[index] << 8) + current[index + 1]), (ushort)((current[index + 2] << 8) + current[index + 3]), (ushort)((current[index + 4] << 8) + current[index + 5]));
						image.SetPixel(color, column * 2, passRow * 4 + 2);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 6:
			{
				rowCount = height / 8 + ((height % 8 < 7) ? 0 : 1);
				rowCount *= 4;
				columnCount = width / 8 + ((width % 8 < 8) ? 0 : 1);
				columnCount *= 4;
				rowCount += ((height % 8 < 5 || height % 8 >= 7) ? 0 : 3);
				rowCount += ((height % 8 < 3 || height % 8 >= 5) ? 0 : 2);
				rowCount += ((height % 8 < 1 || height % 8 >= 3) ? 0 : 1);
				columnCount += ((width % 8 < 6 || width % 8 >= 8) ? 0 : 3);
				columnCount += ((width % 8 < 4 || width % 8 >= 6) ? 0 : 2);
				columnCount += ((width % 8 < 2 || width % 8 >= 4) ? 0 : 1);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush((ushort)((current[index] << 8) + current[index + 1]), (ushort)((current[index + 2] << 8) + current[index + 3]), (ushort)((current[index + 4] << 8) + current[index + 5]));
						image.SetPixel(color, column * 2 + 1, passRow * 2);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			case 7:
			{
				rowCount = height / 8 + ((height % 8 == 8) ? 1 : 0);
				rowCount *= 4;
				columnCount = width / 8 + ((width % 8 == 8) ? 1 : 0);
				columnCount *= 8;
				rowCount += ((height % 8 < 6 || height % 8 >= 8) ? 0 : 3);
				rowCount += ((height % 8 < 4 || height % 8 >= 6) ? 0 : 2);
				rowCount += ((height % 8 < 2 || height % 8 >= 4) ? 0 : 1);
				columnCount += ((width % 8 == 7) ? 7 : 0);
				columnCount += ((width % 8 == 6) ? 6 : 0);
				columnCount += ((width % 8 == 5) ? 5 : 0);
				columnCount += ((width % 8 == 4) ? 4 : 0);
				columnCount += ((width % 8 == 3) ? 3 : 0);
				columnCount += ((width % 8 == 2) ? 2 : 0);
				columnCount += ((width % 8 == 1) ? 1 : 0);
				passRow = 0;
				int row = rowOffset;
				while (row < rowCount + rowOffset)
				{
					byte[] current = UnfilterRow(data, bytesPerPixel, previousRow, columnCount, ref dataOffset);
					int index = 0;
					for (int column = 0; column < columnCount; column++)
					{
						ImageLoading.ColorBrush color = new ImageLoading.ColorBrush((ushort)((current[index] << 8) + current[index + 1]), (ushort)((current[index + 2] << 8) + current[index + 3]), (ushort)((current[index + 4] << 8) + current[index + 5]));
						image.SetPixel(color, column, passRow * 2 + 1);
						index += bytesPerPixel;
					}
					previousRow = current;
					row++;
					passRow++;
				}
				rowOffset += rowCount;
				break;
			}
			}
		}
	}
}
