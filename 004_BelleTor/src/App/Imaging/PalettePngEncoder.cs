/*
 * Encodes an image as a two-colour indexed PNG with one bit per pixel. The constructor copies the
 * pixels and picks a palette of at most two entries, either supplied or quantized. It then maps
 * every pixel to a palette index, with optional serpentine error diffusion, and stores the RGB
 * palette bytes in PalteIndex and one alpha byte per entry in Trns. GetScanlineCount puts either
 * all index rows or the Adam7 subset for one pass into the shared scanlines field, and GetScanline
 * packs one of those rows eight pixels per byte. So GetScanlineCount has to be called for a pass
 * before GetScanline is asked for that pass's rows.
 */
using Quantization;
using PngEncoding;
using ImageLoading;
using Graphics;
using System;
using System.IO;

namespace App.Imaging;

/// <summary>
/// Overrides the base encoder's scanline, chunk and row-width members for the one-bit indexed case.
/// All pixel-to-index work is done once, in the constructor, and later calls only read the stored
/// indices.
/// </summary>
internal class PalettePngEncoder : PngEncoder
{
	/// <summary>
	/// Rows chosen by the latest GetScanlineCount call. This is either pixelIndices itself or the
	/// reduced rows of one interlace pass, and it is null when that pass is empty. GetScanline
	/// indexes into it.
	/// </summary>
	private byte[][] scanlines;

	/// <summary>
	/// Palette index of every pixel, Height rows of Width bytes, filled by BuildPalette during
	/// construction. Each value is used to index the palette of at most two entries.
	/// </summary>
	private byte[][] pixelIndices;

	/// <summary>
	/// Supplies the custom palette, the alpha-mask flag and the dithering percentage that
	/// BuildPalette reads.
	/// </summary>
	private IndexedSaveOptions options;

	internal PalettePngEncoder(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, RgbaPixel[][] pixels, byte[] data, IndexedSaveOptions saveOptions)
		: base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, data)
	{
		// Must be set before BuildPalette runs, because BuildPalette reads options. The Width and
		// Height it uses belong to the base class, whose constructor C# runs before this body.
		options = saveOptions;
		// BuildPalette gets a copy because it hands the pixel array to ErrorDiffuser.DiffuseError.
		// Besides returning the RGB bytes stored here, it fills pixelIndices and Trns.
		PalteIndex = BuildPalette(CopyPixels(pixels));
	}

	/// <summary>
	/// Builds a new outer array and new row arrays with the same lengths as the source, so ragged
	/// rows keep their lengths. Each element is assigned as is, so whether the pixel values
	/// themselves are shared depends on whether RgbaPixel is a value type. The loops run from the
	/// end, which does not change the result.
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
	/// Packs row index of the current scanlines selection into bytes, most significant bit first,
	/// one bit per pixel. Only the low bit position of each index is placed, so it relies on
	/// indices of 0 or 1.
	/// </summary>
	internal override byte[] GetScanline(int index)
	{
		// Rounds the pixel count up to whole bytes. For example, a 10-pixel row needs 10 / 8 = 1
		// byte plus 1 for the 2 leftover pixels, giving 2 bytes.
		byte[] packed = new byte[scanlines[index].Length / 8 + ((scanlines[index].Length % 8 > 0) ? 1 : 0)];
		int count = scanlines[index].Length;
		int byteIndex = 0;
		int pixelIndex = 0;
		// Each pass of the loop fills one output byte from up to eight consecutive indices.
		// pixelIndex advances inside the slots, not in the loop header.
		while (pixelIndex < count)
		{
			// Every bit slot repeats the bounds check, so the last byte of a row whose length is
			// not a multiple of eight stops early. Its unused low bits stay zero.
			if (pixelIndex < count)
			{
				// The first pixel of each byte goes to bit 7. The mask clears just that bit before
				// the OR. Since packed starts zeroed, the clear only matters if the slot were
				// written twice.
				packed[byteIndex] = (byte)((packed[byteIndex] & 0x7F) | (scanlines[index][pixelIndex++] << 7));
			}
			if (pixelIndex < count)
			{
				packed[byteIndex] = (byte)((packed[byteIndex] & 0xBFu) | (scanlines[index][pixelIndex++] << 6));
			}
			if (pixelIndex < count)
			{
				packed[byteIndex] = (byte)((packed[byteIndex] & 0xDFu) | (scanlines[index][pixelIndex++] << 5));
			}
			if (pixelIndex < count)
			{
				packed[byteIndex] = (byte)((packed[byteIndex] & 0xEFu) | (scanlines[index][pixelIndex++] << 4));
			}
			if (pixelIndex < count)
			{
				packed[byteIndex] = (byte)((packed[byteIndex] & 0xF7u) | (scanlines[index][pixelIndex++] << 3));
			}
			if (pixelIndex < count)
			{
				packed[byteIndex] = (byte)((packed[byteIndex] & 0xFBu) | (scanlines[index][pixelIndex++] << 2));
			}
			if (pixelIndex < count)
			{
				packed[byteIndex] = (byte)((packed[byteIndex] & 0xFDu) | (scanlines[index][pixelIndex++] << 1));
			}
			if (pixelIndex < count)
			{
				// The eighth pixel of each byte goes to bit 0. For example, indices
				// 1,0,1,1,0,0,0,1 pack to 10110001, which is 0xB1.
				packed[byteIndex] = (byte)((packed[byteIndex] & 0xFEu) | scanlines[index][pixelIndex++]);
			}
			byteIndex++;
		}
		return packed;
	}

	/// <summary>
	/// Writes the tRNS chunk, which holds one alpha byte per palette entry, in PNG chunk layout:
	/// length, then type and data, then CRC. BuildPalette always assigns Trns, so after
	/// construction the chunk is written.
	/// </summary>
	internal override void WriteImageData(MemoryStream stream)
	{
		if (Trns != null)
		{
			byte[] trns = Trns;
			// Type and data share one buffer because the CRC covers both, while the length field
			// counts only the data. With two palette entries, the buffer is 6 bytes and the
			// written length is 2.
			byte[] chunk = new byte[4 + trns.Length];
			ByteConverter.ToBytes("tRNS".ToCharArray()).CopyTo(chunk, 0);
			trns.CopyTo(chunk, 4);
			// The length written is the data size alone, excluding the four type bytes.
			stream.Write(ByteConverter.ToBytes((uint)trns.Length), 0, 4);
			stream.Write(chunk, 0, chunk.Length);
			// The CRC is computed over the whole type-plus-data buffer and written as four bytes
			// after it.
			stream.Write(Crc32.Compute(chunk, chunk.Length), 0, 4);
		}
	}

	/// <summary>
	/// Chooses the rows for a pass and stores them in scanlines for later GetScanline calls, then
	/// returns how many there are. Without interlacing, the pass number is ignored and all Height
	/// rows of pixelIndices are used.
	/// </summary>
	internal override int GetScanlineCount(int pass, bool interlaced)
	{
		if (interlaced)
		{
			scanlines = GetPassScanlines(pass);
		}
		else
		{
			scanlines = pixelIndices;
		}
		// GetPassScanlines returns null when the pass holds no pixels for this image size or the
		// pass number is outside 1 to 7. Such a pass reports zero rows.
		if (scanlines == null)
		{
			return 0;
		}
		return scanlines.Length;
	}

	/// <summary>
	/// Fills pixelIndices, sets Trns and returns the palette as RGB triples. Pixels are visited row
	/// by row, alternating direction each row. Each pixel takes the nearest palette entry, and its
	/// error may be spread to neighbours in the working copy before they are matched.
	/// </summary>
	private byte[] BuildPalette(RgbaPixel[][] pixels)
	{
		// The rows are sized from Width and Height rather than from the pixel arrays, so every
		// pixels[y] must have at least Width entries.
		pixelIndices = new byte[Height][];
		for (int i = (0); i < Height; i = checked(i + 1)) {
			pixelIndices[i] = new byte[Width];
		}
		PaletteStore customPalette = options.CustomPalette;
		// Without a supplied palette, a two-colour one is quantized from the copied pixels.
		// AlphaMask picks the alpha-aware quantizer and is also passed to FindNearestIndex below.
		if (customPalette == null && customPalette == null)
		{
			if (!options.AlphaMask)
			{
				PaletteQuantizer quantizer = new PaletteQuantizer();
				// The quantized palette is kept for this image alone; the options are left
				// unchanged.
				customPalette = new PaletteStore(quantizer.Quantize(pixels, 2));
			}
			else
			{
				AlphaPaletteQuantizer alphaQuantizer = new AlphaPaletteQuantizer();
				customPalette = new PaletteStore(alphaQuantizer.Quantize(pixels, 2));
			}
		}
		RgbaPixel[] palette;
		// Only the first two entries are kept, because GetScanline packs one bit per pixel and can
		// address just indices 0 and 1. A supplied palette of two entries or fewer is used
		// unchanged.
		if (customPalette._Palette.Length > 2)
		{
			palette = new RgbaPixel[2];
			for (int i = (0); i < 2; i = checked(i + 1)) {
				palette[i] = customPalette._Palette[i];
			}
		}
		else
		{
			palette = customPalette._Palette;
		}
		// Starts false and is flipped before each row, so row 0 runs left to right, row 1 right to
		// left, and so on.
		bool leftToRight = false;
		float ditherPosition;
		float ditherStep;
		int lastDitherStep;
		// Error is diffused whenever the integer part of ditherPosition has gone up since the
		// previous pixel. At 0%, the position stays at 1.5 and lastDitherStep starts at 1, so 1 <
		// 1 never holds and nothing is diffused. At 100%, it rises by 1 per pixel, so every pixel
		// diffuses. At 50%, it goes 1, 1.5, 2, 2.5, so every other pixel diffuses.
		if (options.DitheringPercentage == 0)
		{
			ditherPosition = 1.5f;
			ditherStep = 0f;
			lastDitherStep = (int)ditherPosition;
		}
		else if (options.DitheringPercentage == 100)
		{
			ditherPosition = 1f;
			ditherStep = 1f;
			lastDitherStep = 0;
		}
		else
		{
			ditherPosition = 1f;
			ditherStep = (float)options.DitheringPercentage / 100f;
			lastDitherStep = 0;
		}
		// ditherPosition and lastDitherStep are not reset per row, so the diffusion rhythm
		// continues across row ends.
		for (int y = (0); y < Height; y = checked(y + 1)) {
			leftToRight = !leftToRight;
			if (leftToRight)
			{
				for (int x = (0); x < Width; x = checked(x + 1)) {
					byte index = ErrorDiffuser.FindNearestIndex(pixels[y][x], palette, options.AlphaMask);
					pixelIndices[y][x] = index;
					// The test runs before lastDitherStep is updated, comparing the previous
					// pixel's integer step with the current one.
					if (lastDitherStep < (int)ditherPosition)
					{
						// The direction flag is passed along, so the diffusion follows the current
						// scan direction.
						ErrorDiffuser.DiffuseError(pixels, palette[(int)index], x, y, leftToRight, Width, Height);
					}
					lastDitherStep = (int)ditherPosition;
					ditherPosition += ditherStep;
				}
			}
			else
			{
				// Reverse pass for odd rows, with the same matching and dithering steps as the
				// forward pass.
				for (int x = checked(Width - 1); x >= 0; x = checked(x + -1))
				{
					byte index = ErrorDiffuser.FindNearestIndex(pixels[y][x], palette, options.AlphaMask);
					pixelIndices[y][x] = index;
					if (lastDitherStep < (int)ditherPosition)
					{
						ErrorDiffuser.DiffuseError(pixels, palette[(int)index], x, y, leftToRight, Width, Height);
					}
					lastDitherStep = (int)ditherPosition;
					ditherPosition += ditherStep;
				}
			}
		}
		// Three bytes per entry in red, green, blue order, so two entries give 6 bytes.
		byte[] paletteBytes = new byte[checked(palette.Length * 3)];
		Trns = new byte[palette.Length];
		int entry = 0;
		int offset = 0;
		while (entry < palette.Length)
		{
			paletteBytes[offset++] = palette[entry].RedChannel;
			paletteBytes[offset++] = palette[entry].GreenChannel;
			paletteBytes[offset++] = palette[entry].BlueChannel;
			// Alpha is scaled by 255 and truncated, so an alpha of 1 becomes 255 and 0.5 becomes
			// 127.
			Trns[entry] = (byte)(palette[entry].Alpha * 255f);
			entry = checked(entry + 1);
		}
		return paletteBytes;
	}

	/// <summary>
	/// Gathers the indices of one Adam7 pass from pixelIndices into a smaller row set. Counts come
	/// from the image size in 8×8 blocks plus the pass positions that fit in a partial block. It
	/// returns null when either count is 0 or the pass number is not 1 to 7.
	/// </summary>
	private byte[][] GetPassScanlines(int pass)
	{
		byte[][] source = pixelIndices;
		byte[][] result = null;
		int height = Height;
		int width = Width;
		uint rowCount;
		uint columnCount;
		switch (pass)
		{
		// Pass 1 takes row 0 and column 0 of each 8×8 block. A size of 10 gives 10 / 8 = 1 plus 1
		// for the remainder 2, so 2 rows and 2 columns.
		case 1:
			rowCount = (uint)(height / 8 + ((height % 8 < 1) ? 0 : 1));
			columnCount = (uint)(width / 8 + ((width % 8 < 1) ? 0 : 1));
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new byte[rowCount][];
			{
				for (int row = (0); (long)row < (long)(ulong)rowCount; row = checked(row + 1))
				{
					result[row] = new byte[checked((int)columnCount)];
					for (int column = (0); (long)column < (long)(ulong)columnCount; column = checked(column + 1))
					{
						result[row][column] = source[row * 8][column * 8];
					}
				}
				return result;
			}
		// Pass 2 takes row 0 and column 4 of each block. A partial block counts only if its
		// remainder reaches column 4, that is, width % 8 of at least 5. An image 4 wide therefore
		// has no pass-2 pixels and gets null.
		case 2:
			rowCount = (uint)(height / 8 + ((height % 8 < 1) ? 0 : 1));
			columnCount = (uint)(width / 8 + ((width % 8 < 5) ? 0 : 1));
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new byte[rowCount][];
			{
				for (int row = (0); (long)row < (long)(ulong)rowCount; row = checked(row + 1))
				{
					result[row] = new byte[checked((int)columnCount)];
					for (int column = (0); (long)column < (long)(ulong)columnCount; column = checked(column + 1))
					{
						result[row][column] = source[row * 8][checked(column * 8 + 4)];
					}
				}
				return result;
			}
		// Pass 3 takes row 4, and columns 0 and 4, of each block. For width 10, there are 2 × 1
		// full-block columns plus 1 for the remainder 2, which reaches only column 0, giving 3
		// columns: 0, 4 and 8.
		case 3:
			rowCount = (uint)(height / 8 + ((height % 8 < 5) ? 0 : 1));
			columnCount = (uint)((width / 8 + ((width % 8 < 5) ? 0 : 1)) * 2);
			checked
			{
				columnCount += (uint)((width % 8 < 1 || width % 8 >= 5) ? 0 : 1);
			}
			if (rowCount == 0 || columnCount == 0)
			{
				return result;
			}
			result = new byte[rowCount][];
			{
				for (int row = (0); (long)row < (long)(ulong)rowCount; row = checked(row + 1))
				{
					result[row] = new byte[checked((int)columnCount)];
					long column = (0);
					int blockColumn = (0);
					while (column < (long)(ulong)columnCount)
					{
						// Column 0 of the block is always in range here because the loop condition
						// already holds. The partner column 4 is written only when a slot is left
						// for it.
						result[row][column] = source[checked(row * 8 + 4)][checked(blockColumn * 8)];
						if (checked(column + 1) <= (long)(ulong)checked(columnCount - 1u))
						{
							result[row][column + 1] = source[checked(row * 8 + 4)][checked(blockColumn * 8 + 4)];
						}
						column = checked(column + 2);
						blockColumn = checked(blockColumn + 1);
					}
				}
				return result;
			}
		// Pass 4 takes rows 0 and 4 and columns 2 and 6 of each block. Full blocks give two rows
		// or columns each, and a remainder adds one when it covers only the first of the pair. For
		// example, height % 8 from 1 to 4 adds row 0 alone.
		case 4:
			{
				rowCount = (uint)(checked(height / 8 + ((height % 8 < 5) ? 0 : 1)) * 2);
				columnCount = (uint)(checked(width / 8 + ((width % 8 < 7) ? 0 : 1)) * 2);
				checked
				{
					rowCount += (uint)((height % 8 < 1 || height % 8 >= 5) ? 0 : 1);
					columnCount += (uint)((width % 8 < 3 || width % 8 >= 7) ? 0 : 1);
				}
				if (rowCount == 0 || columnCount == 0)
				{
					return result;
				}
				result = new byte[rowCount][];
				long row = (0);
				int blockRow = (0);
				checked
				{
					while (row < (long)(ulong)rowCount)
					{
						result[row] = new byte[(int)columnCount];
						// The second row of a block pair is created only if the count has room for
						// it. The writes below use the same guard, so the bottom partial block
						// fills only existing rows.
						if (row + 1 <= (long)(ulong)checked(rowCount - 1u))
						{
							result[row + 1] = new byte[(int)columnCount];
						}
						long column = (0);
						int blockColumn = (0);
						while (column < (long)(ulong)columnCount)
						{
							// The top-left position of the block group needs no guard, because the
							// loop conditions already keep row and column in range.
							result[row][column] = source[blockRow * 8][blockColumn * 8 + 2];
							if (column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 1] = source[blockRow * 8][checked(blockColumn * 8 + 6)];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u))
							{
								result[row + 1][column] = source[checked(blockRow * 8 + 4)][checked(blockColumn * 8 + 2)];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 1] = source[checked(blockRow * 8 + 4)][checked(blockColumn * 8 + 6)];
							}
							column = checked(column + 2);
							blockColumn = checked(blockColumn + 1);
						}
						row = checked(row + 2);
						blockRow = checked(blockRow + 1);
					}
					return result;
				}
			}
		// Pass 5 takes rows 2 and 6, and columns 0, 2, 4 and 6, of each block. For example, width
		// % 8 = 5 or 6 adds 3 columns (0, 2 and 4), and height % 8 from 3 to 6 adds row 2 alone.
		case 5:
			{
				rowCount = (uint)(checked(height / 8 + ((height % 8 < 7) ? 0 : 1)) * 2);
				columnCount = (uint)(checked(width / 8 + ((width % 8 < 7) ? 0 : 1)) * 4);
				checked
				{
					rowCount += (uint)((height % 8 < 3 || height % 8 >= 7) ? 0 : 1);
					columnCount += (uint)((width % 8 >= 5 && width % 8 < 7) ? 3 : 0);
					columnCount += (uint)((width % 8 >= 3 && width % 8 < 5) ? 2 : 0);
					columnCount += (uint)((width % 8 < 1 || width % 8 >= 3) ? 0 : 1);
				}
				if (rowCount == 0 || columnCount == 0)
				{
					return result;
				}
				result = new byte[rowCount][];
				long row = (0);
				int blockRow = (0);
				checked
				{
					while (row < (long)(ulong)rowCount)
					{
						result[row] = new byte[(int)columnCount];
						// rowCount is at least 1 at this point, so rowCount - 1 cannot underflow
						// inside the checked block.
						if (row + 1 <= (long)(ulong)checked(rowCount - 1u))
						{
							result[row + 1] = new byte[(int)columnCount];
						}
						long column = (0);
						int blockColumn = (0);
						// Each step fills up to four columns across two rows. Every write past the
						// first is guarded, so a partial block at the right or bottom edge stops
						// at the counted size.
						while (column < (long)(ulong)columnCount)
						{
							result[row][column] = source[blockRow * 8 + 2][blockColumn * 8];
							if (column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 1] = source[blockRow * 8 + 2][blockColumn * 8 + 2];
							}
							if (column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 2] = source[blockRow * 8 + 2][blockColumn * 8 + 4];
							}
							if (column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 3] = source[blockRow * 8 + 2][blockColumn * 8 + 6];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u))
							{
								result[row + 1][column] = source[blockRow * 8 + 6][blockColumn * 8];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 1] = source[blockRow * 8 + 6][blockColumn * 8 + 2];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 2] = source[blockRow * 8 + 6][blockColumn * 8 + 4];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 3] = source[blockRow * 8 + 6][blockColumn * 8 + 6];
							}
							column = checked(column + 4);
							blockColumn = checked(blockColumn + 1);
						}
						row = checked(row + 2);
						blockRow = checked(blockRow + 1);
					}
					return result;
				}
			}
		// Pass 6 takes the even rows and the odd columns of each block. For width 10, there are 4
		// full-block columns plus 1 for remainder 2, giving columns 1, 3, 5, 7 and 9. For a height
		// remainder of 5 or 6, it adds rows 0, 2 and 4.
		case 6:
			{
				rowCount = (uint)(checked(height / 8 + ((height % 8 < 7) ? 0 : 1)) * 4);
				columnCount = (uint)(checked(width / 8 + ((width % 8 >= 8) ? 1 : 0)) * 4);
				checked
				{
					rowCount += (uint)((height % 8 >= 5 && height % 8 < 7) ? 3 : 0);
					rowCount += (uint)((height % 8 >= 3 && height % 8 < 5) ? 2 : 0);
					rowCount += (uint)((height % 8 < 1 || height % 8 >= 3) ? 0 : 1);
					columnCount += (uint)((width % 8 >= 6 && width % 8 < 8) ? 3 : 0);
					columnCount += (uint)((width % 8 >= 4 && width % 8 < 6) ? 2 : 0);
					columnCount += (uint)((width % 8 < 2 || width % 8 >= 4) ? 0 : 1);
				}
				if (rowCount == 0 || columnCount == 0)
				{
					return result;
				}
				result = new byte[rowCount][];
				long row = (0);
				int blockRow = (0);
				checked
				{
					while (row < (long)(ulong)rowCount)
					{
						result[row] = new byte[(int)columnCount];
						// Up to four output rows are created per block row, each only if the count
						// reaches it.
						if (row + 1 <= (long)(ulong)checked(rowCount - 1u))
						{
							result[row + 1] = new byte[(int)columnCount];
						}
						if (row + 2 <= (long)(ulong)checked(rowCount - 1u))
						{
							result[row + 2] = new byte[(int)columnCount];
						}
						if (row + 3 <= (long)(ulong)checked(rowCount - 1u))
						{
							result[row + 3] = new byte[(int)columnCount];
						}
						long column = (0);
						int blockColumn = (0);
						// Each step covers one block: four odd columns across four even rows, with
						// each write guarded by the row and column counts.
						while (column < (long)(ulong)columnCount)
						{
							result[row][column] = source[blockRow * 8][blockColumn * 8 + 1];
							if (column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 1] = source[blockRow * 8][blockColumn * 8 + 3];
							}
							if (column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 2] = source[blockRow * 8][blockColumn * 8 + 5];
							}
							if (column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 3] = source[blockRow * 8][blockColumn * 8 + 7];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u))
							{
								result[row + 1][column] = source[blockRow * 8 + 2][blockColumn * 8 + 1];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 1] = source[blockRow * 8 + 2][blockColumn * 8 + 3];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 2] = source[blockRow * 8 + 2][blockColumn * 8 + 5];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 3] = source[blockRow * 8 + 2][blockColumn * 8 + 7];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u))
							{
								result[row + 2][column] = source[blockRow * 8 + 4][blockColumn * 8 + 1];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 1] = source[blockRow * 8 + 4][blockColumn * 8 + 3];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 2] = source[blockRow * 8 + 4][blockColumn * 8 + 5];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 3] = source[blockRow * 8 + 4][blockColumn * 8 + 7];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u))
							{
								result[row + 3][column] = source[blockRow * 8 + 6][blockColumn * 8 + 1];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 1] = source[blockRow * 8 + 6][blockColumn * 8 + 3];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 2] = source[blockRow * 8 + 6][blockColumn * 8 + 5];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 3] = source[blockRow * 8 + 6][blockColumn * 8 + 7];
							}
							column = checked(column + 4);
							blockColumn = checked(blockColumn + 1);
						}
						row = checked(row + 4);
						blockRow = checked(blockRow + 1);
					}
					return result;
				}
			}
		// Pass 7 takes the odd rows and every column. The column count therefore works out to
		// Width, and the row count is 4 per full block plus the odd rows the remainder covers. For
		// example, height % 8 = 6 adds rows 1, 3 and 5.
		case 7:
			{
				rowCount = (uint)((height / 8 + ((height % 8 == 8) ? 1 : 0)) * 4);
				columnCount = (uint)((width / 8 + ((width % 8 == 8) ? 1 : 0)) * 8);
				checked
				{
					rowCount += (uint)((height % 8 >= 6 && height % 8 < 8) ? 3 : 0);
					rowCount += (uint)((height % 8 >= 4 && height % 8 < 6) ? 2 : 0);
					rowCount += (uint)((height % 8 < 2 || height % 8 >= 4) ? 0 : 1);
					columnCount += (uint)((width % 8 == 7) ? 7 : 0);
					columnCount += (uint)((width % 8 == 6) ? 6 : 0);
					columnCount += (uint)((width % 8 == 5) ? 5 : 0);
					columnCount += (uint)((width % 8 == 4) ? 4 : 0);
					columnCount += (uint)((width % 8 == 3) ? 3 : 0);
					columnCount += (uint)((width % 8 == 2) ? 2 : 0);
					columnCount += (uint)((width % 8 == 1) ? 1 : 0);
				}
				if (rowCount == 0 || columnCount == 0)
				{
					return result;
				}
				result = new byte[rowCount][];
				long row = (0);
				int blockRow = (0);
				checked
				{
					while (row < (long)(ulong)rowCount)
					{
						result[row] = new byte[(int)columnCount];
						if (row + 1 <= (long)(ulong)checked(rowCount - 1u))
						{
							result[row + 1] = new byte[(int)columnCount];
						}
						if (row + 2 <= (long)(ulong)checked(rowCount - 1u))
						{
							result[row + 2] = new byte[(int)columnCount];
						}
						if (row + 3 <= (long)(ulong)checked(rowCount - 1u))
						{
							result[row + 3] = new byte[(int)columnCount];
						}
						long column = (0);
						int blockColumn = (0);
						// Each step copies eight consecutive pixels of four odd source rows. The
						// guards trim the last block to the remaining width and height.
						while (column < (long)(ulong)columnCount)
						{
							result[row][column] = source[blockRow * 8 + 1][blockColumn * 8];
							if (column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 1] = source[blockRow * 8 + 1][blockColumn * 8 + 1];
							}
							if (column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 2] = source[blockRow * 8 + 1][blockColumn * 8 + 2];
							}
							if (column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 3] = source[blockRow * 8 + 1][blockColumn * 8 + 3];
							}
							if (column + 4 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 4] = source[blockRow * 8 + 1][blockColumn * 8 + 4];
							}
							if (column + 5 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 5] = source[blockRow * 8 + 1][blockColumn * 8 + 5];
							}
							if (column + 6 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 6] = source[blockRow * 8 + 1][blockColumn * 8 + 6];
							}
							if (column + 7 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row][column + 7] = source[blockRow * 8 + 1][blockColumn * 8 + 7];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u))
							{
								result[row + 1][column] = source[blockRow * 8 + 3][blockColumn * 8];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 1] = source[blockRow * 8 + 3][blockColumn * 8 + 1];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 2] = source[blockRow * 8 + 3][blockColumn * 8 + 2];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 3] = source[blockRow * 8 + 3][blockColumn * 8 + 3];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 4 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 4] = source[blockRow * 8 + 3][blockColumn * 8 + 4];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 5 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 5] = source[blockRow * 8 + 3][blockColumn * 8 + 5];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 6 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 6] = source[blockRow * 8 + 3][blockColumn * 8 + 6];
							}
							if (row + 1 <= (long)(ulong)checked(rowCount - 1u) && column + 7 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 1][column + 7] = source[blockRow * 8 + 3][blockColumn * 8 + 7];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u))
							{
								result[row + 2][column] = source[blockRow * 8 + 5][blockColumn * 8];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 1] = source[blockRow * 8 + 5][blockColumn * 8 + 1];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 2] = source[blockRow * 8 + 5][blockColumn * 8 + 2];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 3] = source[blockRow * 8 + 5][blockColumn * 8 + 3];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 4 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 4] = source[blockRow * 8 + 5][blockColumn * 8 + 4];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 5 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 5] = source[blockRow * 8 + 5][blockColumn * 8 + 5];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 6 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 6] = source[blockRow * 8 + 5][blockColumn * 8 + 6];
							}
							if (row + 2 <= (long)(ulong)checked(rowCount - 1u) && column + 7 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 2][column + 7] = source[blockRow * 8 + 5][blockColumn * 8 + 7];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u))
							{
								result[row + 3][column] = source[blockRow * 8 + 7][blockColumn * 8];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 1 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 1] = source[blockRow * 8 + 7][blockColumn * 8 + 1];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 2 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 2] = source[blockRow * 8 + 7][blockColumn * 8 + 2];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 3 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 3] = source[blockRow * 8 + 7][blockColumn * 8 + 3];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 4 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 4] = source[blockRow * 8 + 7][blockColumn * 8 + 4];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 5 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 5] = source[blockRow * 8 + 7][blockColumn * 8 + 5];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 6 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 6] = source[blockRow * 8 + 7][blockColumn * 8 + 6];
							}
							if (row + 3 <= (long)(ulong)checked(rowCount - 1u) && column + 7 <= (long)(ulong)checked(columnCount - 1u))
							{
								result[row + 3][column + 7] = source[blockRow * 8 + 7][blockColumn * 8 + 7];
							}
							column = checked(column + 8);
							blockColumn = checked(blockColumn + 1);
						}
						row = checked(row + 4);
						blockRow = checked(blockRow + 1);
					}
					return result;
				}
			}
		// An unknown pass number yields null, which GetScanlineCount reports as zero rows.
		default:
			return result;
		}
	}

	/// <summary>
	/// Bytes in a full-width packed row, rounded up to whole bytes like GetScanline's output. Width
	/// 10 gives 1 + 1 = 2, and width 16 gives exactly 2.
	/// </summary>
	internal override int ActualWidth
	{
		get
		{
			return (int)((float)Width * 0.125f) + ((Width % 8 != 0) ? 1 : 0);
		}
	}
}
