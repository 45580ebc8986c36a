/*
 * Feeds an RGBA pixel grid to the PngEncoder base as scanlines, either the whole image row by row
 * or as the seven Adam7 interlace sub-images. The constructor keeps its own row-array copy of the
 * pixels in pixelRows. For each pass, GetScanlineCount must be called first: it selects
 * currentRows (the full grid, or the sub-image built by ExtractInterlacePass) and returns its row
 * count. GetScanline then turns one selected row into four bytes per pixel. GetScanline depends on
 * that earlier call, because currentRows is set nowhere else.
 */
using System.IO;
using Graphics;
using PngEncoding;

namespace App.Imaging;

/// <summary>
/// Supplies pixel rows to the encoder base class. The header values and data array go to the base
/// unchanged. Only the pixels are kept here.
/// </summary>
internal class TiledTexture : PngEncoder
{
	/// <summary>
	/// Rows for the pass chosen by the latest GetScanlineCount call. This is either pixelRows
	/// itself or a freshly built sub-image. It stays null until that method has run, and it is null
	/// for an empty pass.
	/// </summary>
	private RgbaPixel[][] currentRows;

	/// <summary>
	/// Full image as rows indexed [y][x]. ExtractInterlacePass expects Height rows of at least
	/// Width pixels. Its index arithmetic is bounded only by those dimensions.
	/// </summary>
	private RgbaPixel[][] pixelRows;

	internal TiledTexture(int imageWidth, int imageHeight, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, RgbaPixel[][] pixels, byte[] data)
		: base(imageWidth, imageHeight, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, data)
	{
		// The outer and inner arrays are new, so later changes to the caller's arrays do not
		// change the rows this object encodes.
		pixelRows = CopyPixels(pixels);
	}

	/// <summary>
	/// Builds new outer and row arrays and copies each element across. The source can be ragged,
	/// because each copied row takes the length of its own source row. Walking backwards does not
	/// change the result.
	/// </summary>
	private RgbaPixel[][] CopyPixels(RgbaPixel[][] source)
	{
		RgbaPixel[][] copy = new RgbaPixel[source.Length][];
		for (int row = source.Length - 1; row >= 0; row--)
		{
			copy[row] = new RgbaPixel[source[row].Length];
			for (int column = source[row].Length - 1; column >= 0; column--)
			{
				copy[row][column] = source[row][column];
			}
		}
		return copy;
	}

	/// <summary>
	/// Packs the pixels of one selected row as R, G, B, A bytes. The row index counts within the
	/// current pass, not within the full image.
	/// </summary>
	internal override byte[] GetScanline(int rowIndex)
	{
		// Four bytes per pixel, so a 10-pixel row becomes 40 bytes.
		byte[] bytes = new byte[currentRows[rowIndex].Length * 4];
		int count = currentRows[rowIndex].Length;
		int offset = 0;
		for (int i = 0; i < count; i++)
		{
			RgbaPixel pixel = currentRows[rowIndex][i];
			bytes[offset++] = pixel.RedChannel;
			bytes[offset++] = pixel.GreenChannel;
			bytes[offset++] = pixel.BlueChannel;
			// Alpha is scaled from a float and cast to byte, which truncates. For example, 1.0
			// gives 255 and 0.5 gives 127.5, stored as 127.
			bytes[offset++] = (byte)(255f * pixel.Alpha);
		}
		return bytes;
	}

	internal override void WriteImageData(MemoryStream stream)
	{
	}

	/// <summary>
	/// Chooses which rows later GetScanline calls will read and reports how many there are. In the
	/// interlaced case, each call rebuilds the pass from pixelRows.
	/// </summary>
	internal override int GetScanlineCount(int pass, bool interlaced)
	{
		if (interlaced)
		{
			// An unknown pass number, or a pass with no pixels for this image size, comes back
			// null.
			currentRows = ExtractInterlacePass(pass);
		}
		else
		{
			currentRows = pixelRows;
		}
		// A null pass reports zero scanlines, so no row of it is ever requested. For a 1×1 image,
		// passes 2 to 7 all take this path.
		if (currentRows == null)
		{
			return 0;
		}
		return currentRows.Length;
	}

	/// <summary>
	/// Builds the Adam7 sub-image for pass 1 to 7, which PNG uses for interlacing. The pass picks
	/// pixels from each 8×8 block. Pass 1 takes row 0 and column 0. Pass 2 takes row 0 and column
	/// 4. Pass 3 takes row 4 and columns 0 and 4. Pass 4 takes rows 0 and 4 and columns 2 and 6.
	/// Pass 5 takes rows 2 and 6 and columns 0, 2, 4 and 6. Pass 6 takes the even rows and the odd
	/// columns. Pass 7 takes the odd rows and every column.
	/// </summary>
	private RgbaPixel[][] ExtractInterlacePass(int pass)
	{
		RgbaPixel[][] source = pixelRows;
		RgbaPixel[][] result = null;
		int height = base.Height;
		int width = base.Width;
		uint rowCount;
		uint columnCount;
		switch (pass)
		{
		case 1:
		{
			// Counts the image rows at offset 0 of each 8-row block, which is height divided by 8
			// and rounded up. Height 10 gives 2, for rows 0 and 8.
			rowCount = (uint)(height / 8 + ((height % 8 >= 1) ? 1 : 0));
			columnCount = (uint)(width / 8 + ((width % 8 >= 1) ? 1 : 0));
			// Stopping on a zero count matters for the later loops. Their bounds use columnCount -
			// 1 and rowCount - 1 on uint values, which would wrap if the count were 0.
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new RgbaPixel[(int)rowCount][];
			for (long row = 0L; row < rowCount; row++)
			{
				result[row] = new RgbaPixel[(int)columnCount];
				for (long column = 0L; column < columnCount; column++)
				{
					// Takes the top-left pixel of each 8×8 block. With width and height 10, this
					// reads (0,0), (0,8), (8,0) and (8,8).
					result[row][column] = source[row * 8][column * 8];
				}
			}
			break;
		}
		case 2:
		{
			rowCount = (uint)(height / 8 + ((height % 8 >= 1) ? 1 : 0));
			// Column 4 of a block exists only when the width remainder is at least 5. Width 10
			// gives 1 column, and width 13 gives 2.
			columnCount = (uint)(width / 8 + ((width % 8 >= 5) ? 1 : 0));
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new RgbaPixel[(int)rowCount][];
			for (long row = 0L; row < rowCount; row++)
			{
				result[row] = new RgbaPixel[(int)columnCount];
				for (long column = 0L; column < columnCount; column++)
				{
					// Rows match pass 1. Columns are shifted by 4 within each block.
					result[row][column] = source[row * 8][column * 8 + 4];
				}
			}
			break;
		}
		case 3:
		{
			rowCount = (uint)(height / 8 + ((height % 8 >= 5) ? 1 : 0));
			// Two columns per full block: 0 and 4 when the remainder is 5 or more, otherwise 0
			// only when the remainder is 1–4. Width 10 gives 1*2 + 1 = 3 columns, from source x 0,
			// 4 and 8.
			columnCount = (uint)((width / 8 + ((width % 8 >= 5) ? 1 : 0)) * 2 + ((width % 8 >= 1 && width % 8 < 5) ? 1 : 0));
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new RgbaPixel[(int)rowCount][];
			for (long row = 0L; row < rowCount; row++)
			{
				result[row] = new RgbaPixel[(int)columnCount];
				long column = 0L;
				long block = 0L;
				// Fills the output two columns per source block. The second column is skipped when
				// the output has an odd width, so width 10 writes columns 0 and 1 from block 0 and
				// only column 2 from block 1.
				while (column < columnCount)
				{
					result[row][column] = source[row * 8 + 4][block * 8];
					if (column + 1 <= columnCount - 1)
					{
						result[row][column + 1] = source[row * 8 + 4][block * 8 + 4];
					}
					column += 2;
					block++;
				}
			}
			break;
		}
		case 4:
		{
			// Row count uses the same two-per-block rule as pass 3's columns, applied to rows 0
			// and 4. Columns 2 and 6 need remainders of at least 3 and 7.
			rowCount = (uint)((height / 8 + ((height % 8 >= 5) ? 1 : 0)) * 2 + ((height % 8 >= 1 && height % 8 < 5) ? 1 : 0));
			columnCount = (uint)((width / 8 + ((width % 8 >= 7) ? 1 : 0)) * 2 + ((width % 8 >= 3 && width % 8 < 7) ? 1 : 0));
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new RgbaPixel[(int)rowCount][];
			long row = 0L;
			long blockRow = 0L;
			while (row < rowCount)
			{
				result[row] = new RgbaPixel[(int)columnCount];
				// Output rows are allocated two at a time. The second one is created only if it
				// falls within rowCount, so an odd count leaves no extra row.
				if (row + 1 <= rowCount - 1)
				{
					result[row + 1] = new RgbaPixel[(int)columnCount];
				}
				long column = 0L;
				long blockColumn = 0L;
				while (column < columnCount)
				{
					// Each block adds a 2×2 group of output pixels. Every write beyond the first
					// is guarded, so partial blocks at the right or bottom edge are never read
					// from outside the image.
					result[row][column] = source[blockRow * 8][blockColumn * 8 + 2];
					if (column + 1 <= columnCount - 1)
					{
						result[row][column + 1] = source[blockRow * 8][blockColumn * 8 + 6];
					}
					if (row + 1 <= rowCount - 1)
					{
						result[row + 1][column] = source[blockRow * 8 + 4][blockColumn * 8 + 2];
					}
					if (row + 1 <= rowCount - 1 && column + 1 <= columnCount - 1)
					{
						result[row + 1][column + 1] = source[blockRow * 8 + 4][blockColumn * 8 + 6];
					}
					column += 2;
					blockColumn++;
				}
				row += 2;
				blockRow++;
			}
			break;
		}
		case 5:
		{
			rowCount = (uint)((height / 8 + ((height % 8 >= 7) ? 1 : 0)) * 2 + ((height % 8 >= 3 && height % 8 < 7) ? 1 : 0));
			// Four possible columns per block (0, 2, 4, 6). A remainder of 1–2 adds 1, 3–4 adds 2,
			// 5–6 adds 3, and 7 counts a full block of 4. Width 11 gives 4 + 2 = 6.
			columnCount = (uint)((width / 8 + ((width % 8 >= 7) ? 1 : 0)) * 4 + ((width % 8 >= 5 && width % 8 < 7) ? 3 : 0) + ((width % 8 >= 3 && width % 8 < 5) ? 2 : 0) + ((width % 8 >= 1 && width % 8 < 3) ? 1 : 0));
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new RgbaPixel[(int)rowCount][];
			long row = 0L;
			long blockRow = 0L;
			while (row < rowCount)
			{
				result[row] = new RgbaPixel[(int)columnCount];
				if (row + 1 <= rowCount - 1)
				{
					result[row + 1] = new RgbaPixel[(int)columnCount];
				}
				long column = 0L;
				long blockColumn = 0L;
				while (column < columnCount)
				{
					// Row offsets 2 and 6 and column offsets 0, 2, 4 and 6 give a 2×4 output group
					// per block, with each extra position bounds-checked as in pass 4.
					result[row][column] = source[blockRow * 8 + 2][blockColumn * 8];
					if (column + 1 <= columnCount - 1)
					{
						result[row][column + 1] = source[blockRow * 8 + 2][blockColumn * 8 + 2];
					}
					if (column + 2 <= columnCount - 1)
					{
						result[row][column + 2] = source[blockRow * 8 + 2][blockColumn * 8 + 4];
					}
					if (column + 3 <= columnCount - 1)
					{
						result[row][column + 3] = source[blockRow * 8 + 2][blockColumn * 8 + 6];
					}
					if (row + 1 <= rowCount - 1)
					{
						result[row + 1][column] = source[blockRow * 8 + 6][blockColumn * 8];
					}
					if (row + 1 <= rowCount - 1 && column + 1 <= columnCount - 1)
					{
						result[row + 1][column + 1] = source[blockRow * 8 + 6][blockColumn * 8 + 2];
					}
					if (row + 1 <= rowCount - 1 && column + 2 <= columnCount - 1)
					{
						result[row + 1][column + 2] = source[blockRow * 8 + 6][blockColumn * 8 + 4];
					}
					if (row + 1 <= rowCount - 1 && column + 3 <= columnCount - 1)
					{
						result[row + 1][column + 3] = source[blockRow * 8 + 6][blockColumn * 8 + 6];
					}
					column += 4;
					blockColumn++;
				}
				row += 2;
				blockRow++;
			}
			break;
		}
		case 6:
		{
			// Rows 0, 2, 4 and 6 of each block. A remainder of 7 completes the set of 4, and lower
			// remainders add 1–3. Height 3 gives 2 rows, for source rows 0 and 2.
			rowCount = (uint)((height / 8 + ((height % 8 >= 7) ? 1 : 0)) * 4 + ((height % 8 >= 5 && height % 8 < 7) ? 3 : 0) + ((height % 8 >= 3 && height % 8 < 5) ? 2 : 0) + ((height % 8 >= 1 && height % 8 < 3) ? 1 : 0));
			// A remainder of 8 cannot occur, so the count is width/8*4 plus 1, 2 or 3 for
			// remainders 2–3, 4–5 or 6–7. Width 1 gives 0 columns, so the pass is empty.
			columnCount = (uint)((width / 8 + ((width % 8 >= 8) ? 1 : 0)) * 4 + ((width % 8 >= 6 && width % 8 < 8) ? 3 : 0) + ((width % 8 >= 4 && width % 8 < 6) ? 2 : 0) + ((width % 8 >= 2 && width % 8 < 4) ? 1 : 0));
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new RgbaPixel[(int)rowCount][];
			long row = 0L;
			long blockRow = 0L;
			while (row < rowCount)
			{
				result[row] = new RgbaPixel[(int)columnCount];
				if (row + 1 <= rowCount - 1)
				{
					result[row + 1] = new RgbaPixel[(int)columnCount];
				}
				if (row + 2 <= rowCount - 1)
				{
					result[row + 2] = new RgbaPixel[(int)columnCount];
				}
				if (row + 3 <= rowCount - 1)
				{
					result[row + 3] = new RgbaPixel[(int)columnCount];
				}
				long column = 0L;
				long blockColumn = 0L;
				while (column < columnCount)
				{
					// Each block adds a 4×4 group: source rows +0, +2, +4, +6 by columns +1, +3,
					// +5, +7. Every position after the first is guarded against the counts.
					result[row][column] = source[blockRow * 8][blockColumn * 8 + 1];
					if (column + 1 <= columnCount - 1)
					{
						result[row][column + 1] = source[blockRow * 8][blockColumn * 8 + 3];
					}
					if (column + 2 <= columnCount - 1)
					{
						result[row][column + 2] = source[blockRow * 8][blockColumn * 8 + 5];
					}
					if (column + 3 <= columnCount - 1)
					{
						result[row][column + 3] = source[blockRow * 8][blockColumn * 8 + 7];
					}
					if (row + 1 <= rowCount - 1)
					{
						result[row + 1][column] = source[blockRow * 8 + 2][blockColumn * 8 + 1];
					}
					if (row + 1 <= rowCount - 1 && column + 1 <= columnCount - 1)
					{
						result[row + 1][column + 1] = source[blockRow * 8 + 2][blockColumn * 8 + 3];
					}
					if (row + 1 <= rowCount - 1 && column + 2 <= columnCount - 1)
					{
						result[row + 1][column + 2] = source[blockRow * 8 + 2][blockColumn * 8 + 5];
					}
					if (row + 1 <= rowCount - 1 && column + 3 <= columnCount - 1)
					{
						result[row + 1][column + 3] = source[blockRow * 8 + 2][blockColumn * 8 + 7];
					}
					if (row + 2 <= rowCount - 1)
					{
						result[row + 2][column] = source[blockRow * 8 + 4][blockColumn * 8 + 1];
					}
					if (row + 2 <= rowCount - 1 && column + 1 <= columnCount - 1)
					{
						result[row + 2][column + 1] = source[blockRow * 8 + 4][blockColumn * 8 + 3];
					}
					if (row + 2 <= rowCount - 1 && column + 2 <= columnCount - 1)
					{
						result[row + 2][column + 2] = source[blockRow * 8 + 4][blockColumn * 8 + 5];
					}
					if (row + 2 <= rowCount - 1 && column + 3 <= columnCount - 1)
					{
						result[row + 2][column + 3] = source[blockRow * 8 + 4][blockColumn * 8 + 7];
					}
					if (row + 3 <= rowCount - 1)
					{
						result[row + 3][column] = source[blockRow * 8 + 6][blockColumn * 8 + 1];
					}
					if (row + 3 <= rowCount - 1 && column + 1 <= columnCount - 1)
					{
						result[row + 3][column + 1] = source[blockRow * 8 + 6][blockColumn * 8 + 3];
					}
					if (row + 3 <= rowCount - 1 && column + 2 <= columnCount - 1)
					{
						result[row + 3][column + 2] = source[blockRow * 8 + 6][blockColumn * 8 + 5];
					}
					if (row + 3 <= rowCount - 1 && column + 3 <= columnCount - 1)
					{
						result[row + 3][column + 3] = source[blockRow * 8 + 6][blockColumn * 8 + 7];
					}
					column += 4;
					blockColumn++;
				}
				row += 4;
				blockRow++;
			}
			break;
		}
		case 7:
		{
			// Odd rows 1, 3, 5 and 7 of each block. The equality test with 8 never matches, so the
			// count is height/8*4 plus 1–3 for remainders 2–7. Height 3 gives 1 row, from source
			// row 1.
			rowCount = (uint)((height / 8 + ((height % 8 == 8) ? 1 : 0)) * 4 + ((height % 8 >= 6 && height % 8 < 8) ? 3 : 0) + ((height % 8 >= 4 && height % 8 < 6) ? 2 : 0) + ((height % 8 >= 2 && height % 8 < 4) ? 1 : 0));
			// Every column is present, so this sum comes to the image width. Width 10 gives 8 + 2
			// = 10.
			columnCount = (uint)((width / 8 + ((width % 8 == 8) ? 1 : 0)) * 8 + ((width % 8 == 7) ? 7 : 0) + ((width % 8 == 6) ? 6 : 0) + ((width % 8 == 5) ? 5 : 0) + ((width % 8 == 4) ? 4 : 0) + ((width % 8 == 3) ? 3 : 0) + ((width % 8 == 2) ? 2 : 0) + ((width % 8 == 1) ? 1 : 0));
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new RgbaPixel[(int)rowCount][];
			long row = 0L;
			long blockRow = 0L;
			while (row < rowCount)
			{
				result[row] = new RgbaPixel[(int)columnCount];
				if (row + 1 <= rowCount - 1)
				{
					result[row + 1] = new RgbaPixel[(int)columnCount];
				}
				if (row + 2 <= rowCount - 1)
				{
					result[row + 2] = new RgbaPixel[(int)columnCount];
				}
				if (row + 3 <= rowCount - 1)
				{
					result[row + 3] = new RgbaPixel[(int)columnCount];
				}
				long column = 0L;
				long blockColumn = 0L;
				while (column < columnCount)
				{
					// Copies whole 8-pixel runs from source rows +1, +3, +5 and +7. The column
					// guards stop at the image's last pixel when the width is not a multiple of 8.
					result[row][column] = source[blockRow * 8 + 1][blockColumn * 8];
					if (column + 1 <= columnCount - 1)
					{
						result[row][column + 1] = source[blockRow * 8 + 1][blockColumn * 8 + 1];
					}
					if (column + 2 <= columnCount - 1)
					{
						result[row][column + 2] = source[blockRow * 8 + 1][blockColumn * 8 + 2];
					}
					if (column + 3 <= columnCount - 1)
					{
						result[row][column + 3] = source[blockRow * 8 + 1][blockColumn * 8 + 3];
					}
					if (column + 4 <= columnCount - 1)
					{
						result[row][column + 4] = source[blockRow * 8 + 1][blockColumn * 8 + 4];
					}
					if (column + 5 <= columnCount - 1)
					{
						result[row][column + 5] = source[blockRow * 8 + 1][blockColumn * 8 + 5];
					}
					if (column + 6 <= columnCount - 1)
					{
						result[row][column + 6] = source[blockRow * 8 + 1][blockColumn * 8 + 6];
					}
					if (column + 7 <= columnCount - 1)
					{
						result[row][column + 7] = source[blockRow * 8 + 1][blockColumn * 8 + 7];
					}
					if (row + 1 <= rowCount - 1)
					{
						result[row + 1][column] = source[blockRow * 8 + 3][blockColumn * 8];
					}
					if (row + 1 <= rowCount - 1 && column + 1 <= columnCount - 1)
					{
						result[row + 1][column + 1] = source[blockRow * 8 + 3][blockColumn * 8 + 1];
					}
					if (row + 1 <= rowCount - 1 && column + 2 <= columnCount - 1)
					{
						result[row + 1][column + 2] = source[blockRow * 8 + 3][blockColumn * 8 + 2];
					}
					if (row + 1 <= rowCount - 1 && column + 3 <= columnCount - 1)
					{
						result[row + 1][column + 3] = source[blockRow * 8 + 3][blockColumn * 8 + 3];
					}
					if (row + 1 <= rowCount - 1 && column + 4 <= columnCount - 1)
					{
						result[row + 1][column + 4] = source[blockRow * 8 + 3][blockColumn * 8 + 4];
					}
					if (row + 1 <= rowCount - 1 && column + 5 <= columnCount - 1)
					{
						result[row + 1][column + 5] = source[blockRow * 8 + 3][blockColumn * 8 + 5];
					}
					if (row + 1 <= rowCount - 1 && column + 6 <= columnCount - 1)
					{
						result[row + 1][column + 6] = source[blockRow * 8 + 3][blockColumn * 8 + 6];
					}
					if (row + 1 <= rowCount - 1 && column + 7 <= columnCount - 1)
					{
						result[row + 1][column + 7] = source[blockRow * 8 + 3][blockColumn * 8 + 7];
					}
					if (row + 2 <= rowCount - 1)
					{
						result[row + 2][column] = source[blockRow * 8 + 5][blockColumn * 8];
					}
					if (row + 2 <= rowCount - 1 && column + 1 <= columnCount - 1)
					{
						result[row + 2][column + 1] = source[blockRow * 8 + 5][blockColumn * 8 + 1];
					}
					if (row + 2 <= rowCount - 1 && column + 2 <= columnCount - 1)
					{
						result[row + 2][column + 2] = source[blockRow * 8 + 5][blockColumn * 8 + 2];
					}
					if (row + 2 <= rowCount - 1 && column + 3 <= columnCount - 1)
					{
						result[row + 2][column + 3] = source[blockRow * 8 + 5][blockColumn * 8 + 3];
					}
					if (row + 2 <= rowCount - 1 && column + 4 <= columnCount - 1)
					{
						result[row + 2][column + 4] = source[blockRow * 8 + 5][blockColumn * 8 + 4];
					}
					if (row + 2 <= rowCount - 1 && column + 5 <= columnCount - 1)
					{
						result[row + 2][column + 5] = source[blockRow * 8 + 5][blockColumn * 8 + 5];
					}
					if (row + 2 <= rowCount - 1 && column + 6 <= columnCount - 1)
					{
						result[row + 2][column + 6] = source[blockRow * 8 + 5][blockColumn * 8 + 6];
					}
					if (row + 2 <= rowCount - 1 && column + 7 <= columnCount - 1)
					{
						result[row + 2][column + 7] = source[blockRow * 8 + 5][blockColumn * 8 + 7];
					}
					if (row + 3 <= rowCount - 1)
					{
						result[row + 3][column] = source[blockRow * 8 + 7][blockColumn * 8];
					}
					if (row + 3 <= rowCount - 1 && column + 1 <= columnCount - 1)
					{
						result[row + 3][column + 1] = source[blockRow * 8 + 7][blockColumn * 8 + 1];
					}
					if (row + 3 <= rowCount - 1 && column + 2 <= columnCount - 1)
					{
						result[row + 3][column + 2] = source[blockRow * 8 + 7][blockColumn * 8 + 2];
					}
					if (row + 3 <= rowCount - 1 && column + 3 <= columnCount - 1)
					{
						result[row + 3][column + 3] = source[blockRow * 8 + 7][blockColumn * 8 + 3];
					}
					if (row + 3 <= rowCount - 1 && column + 4 <= columnCount - 1)
					{
						result[row + 3][column + 4] = source[blockRow * 8 + 7][blockColumn * 8 + 4];
					}
					if (row + 3 <= rowCount - 1 && column + 5 <= columnCount - 1)
					{
						result[row + 3][column + 5] = source[blockRow * 8 + 7][blockColumn * 8 + 5];
					}
					if (row + 3 <= rowCount - 1 && column + 6 <= columnCount - 1)
					{
						result[row + 3][column + 6] = source[blockRow * 8 + 7][blockColumn * 8 + 6];
					}
					if (row + 3 <= rowCount - 1 && column + 7 <= columnCount - 1)
					{
						result[row + 3][column + 7] = source[blockRow * 8 + 7][blockColumn * 8 + 7];
					}
					column += 8;
					blockColumn++;
				}
				row += 4;
				blockRow++;
			}
			break;
		}
		}
		// Null when the pass number is outside 1–7, because no case assigns the result then.
		return result;
	}

	/// <summary>
	/// Reports the full image width, not the width of the current interlace pass.
	/// </summary>
	internal override int ActualWidth => Width;
}
