/*
 * Turns compressed, filtered rows of palette indexes into one byte per pixel. UnfilterScanlines
 * must run first: it inflates each row as a filter-type byte plus bytesPerRow bytes and undoes the
 * filter into scanlines. Unpack then looks each 1-, 2-, 4- or 8-bit index up in the palette,
 * filling the width-by-height mask that SoftMask returns.
 */
using System;
using Compression.Filters;

namespace PngEncoding
{
	internal class ScanlineDecoder
	{
		private byte[] scanlines;

		private byte[] mask;

		private int width;

		private int height;

		private int bitsPerComponent;

		private int bytesPerRow;

		internal ScanlineDecoder(int width, int height, int bitsPerComponent)
		{
			this.width = width;
			this.height = height;
			this.bitsPerComponent = bitsPerComponent;
			// Rows are padded to whole bytes: width 10 at 1 bit needs 10 bits, so 2 bytes.
			int bitsPerRow = width * bitsPerComponent;
			bytesPerRow = bitsPerRow / 8;
			if (bitsPerRow % 8 != 0)
			{
				bytesPerRow++;
			}
			scanlines = new byte[bytesPerRow * height];
			mask = new byte[width * height];
		}

		internal void Unpack(byte[] palette)
		{
			// Other depths leave the mask at all zeros.
			switch (bitsPerComponent)
			{
			case 1:
				Unpack1Bit(palette);
				break;
			case 2:
				Unpack2Bit(palette);
				break;
			case 4:
				Unpack4Bit(palette);
				break;
			case 8:
				Unpack8Bit(palette);
				break;
			}
		}

		/// <summary>
		/// Reads pixels from the high bit down, and the eighth pixel of each byte advances source.
		/// Example: width 10 reads pixels 0–7 from byte 0 and pixels 8–9 from bits 7 and 6 of byte
		/// 1, then rowPadding moves past byte 1. Indexes beyond the palette give 255.
		/// </summary>
		internal void Unpack1Bit(byte[] palette)
		{
			int source = 0;
			int target = 0;
			int rowPadding = ((width % 8 != 0) ? 1 : 0);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					int shift = 7 - j % 8;
					int index;
					if (shift > 0)
					{
						index = (scanlines[source] >> shift) & 1;
					}
					else
					{
						index = scanlines[source++] & 1;
					}
					if (index < palette.Length)
					{
						mask[target++] = palette[index];
					}
					else
					{
						mask[target++] = byte.MaxValue;
					}
				}
				if (rowPadding != 0)
				{
					source++;
				}
			}
		}

		/// <summary>
		/// Same scheme with 2-bit fields from the top of each byte; the fourth field advances
		/// source.
		/// </summary>
		internal void Unpack2Bit(byte[] palette)
		{
			int source = 0;
			int target = 0;
			int rowPadding = ((width % 4 != 0) ? 1 : 0);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					int shift = 6 - j % 4 * 2;
					int index;
					if (shift > 0)
					{
						index = (scanlines[source] >> shift) & 3;
					}
					else
					{
						index = scanlines[source++] & 3;
					}
					if (index < palette.Length)
					{
						mask[target++] = palette[index];
					}
					else
					{
						mask[target++] = byte.MaxValue;
					}
				}
				if (rowPadding != 0)
				{
					source++;
				}
			}
		}

		/// <summary>
		/// High nibble first; an odd width leaves a half-used byte that rowPadding skips.
		/// </summary>
		internal void Unpack4Bit(byte[] palette)
		{
			int source = 0;
			int target = 0;
			int rowPadding = ((width % 2 == 1) ? 1 : 0);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					int index;
					if (j % 2 == 0)
					{
						index = (scanlines[source] >> 4) & 0xF;
					}
					else
					{
						index = scanlines[source++] & 0xF;
					}
					if (index < palette.Length)
					{
						mask[target++] = palette[index];
					}
					else
					{
						mask[target++] = byte.MaxValue;
					}
				}
				if (rowPadding != 0)
				{
					source++;
				}
			}
		}

		internal void Unpack8Bit(byte[] palette)
		{
			int source = 0;
			int target = 0;
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					byte value = scanlines[source++];
					if (value < palette.Length)
					{
						mask[target++] = palette[value];
					}
					else
					{
						mask[target++] = byte.MaxValue;
					}
				}
			}
		}

		internal void UnfilterScanlines(byte[] compressed)
		{
			// Each compressed row carries one filter-type byte ahead of its data.
			int rowLength = bytesPerRow + 1;
			int source = 0;
			int target = 0;
			FlateInflater inflater = new FlateInflater();
			inflater.SetInput(compressed, 0, compressed.Length);
			for (int i = 0; i < height; i++)
			{
				byte[] row = new byte[rowLength];
				inflater.Inflate(row, 0, rowLength);
				// Left is one byte back and above is bytesPerRow back, which is a whole pixel at 8
				// bits or less; neighbours outside the image count as 0. Any other filter type
				// writes nothing for that row and target does not advance.
				switch (row[0])
				{
				case 0:
					for (source = 1; source < rowLength; scanlines[target++] = row[source++])
					{
					}
					break;
				case 1:
					source = 1;
					scanlines[target++] = row[source++];
					while (source < rowLength)
					{
						scanlines[target] = (byte)(row[source++] + scanlines[target++ - 1]);
					}
					break;
				// Up: row 0 has nothing above, so it is copied unchanged.
				case 2:
					source = 1;
					if (i == 0)
					{
						while (source < rowLength)
						{
							scanlines[target++] = row[source++];
						}
						break;
					}
					while (source < rowLength)
					{
						scanlines[target] = (byte)(row[source++] + scanlines[target++ - bytesPerRow]);
					}
					break;
				// Average: the mean of left and above, rounded down; on row 0 only left/2 is
				// added.
				case 3:
					source = 1;
					if (i == 0)
					{
						scanlines[target++] = row[source++];
						while (source < rowLength)
						{
							scanlines[target] = (byte)(row[source++] + scanlines[target++ - 1] / 2);
						}
					}
					else
					{
						scanlines[target] = (byte)(row[source++] + scanlines[target++ - bytesPerRow] / 2);
						while (source < rowLength)
						{
							scanlines[target] = (byte)(row[source++] + (scanlines[target - bytesPerRow] + scanlines[target++ - 1]) / 2);
						}
					}
					break;
				case 4:
					source = 1;
					if (i == 0)
					{
						scanlines[target++] = row[source++];
						while (source < rowLength)
						{
							scanlines[target] = (byte)(row[source++] + PaethPredictor(scanlines[target++ - 1], 0, 0));
						}
						break;
					}
					// The first byte of a later row has left and upper-left at 0, so the
					// prediction is the byte above.
					scanlines[target] = (byte)(row[source++] + PaethPredictor(0, scanlines[target++ - bytesPerRow], 0));
					while (source < rowLength)
					{
						scanlines[target] = (byte)(row[source++] + PaethPredictor(scanlines[target - 1], scanlines[target - bytesPerRow], scanlines[target++ - bytesPerRow - 1]));
					}
					break;
				}
			}
		}

		internal byte[] SoftMask
		{
			get
			{
				return mask;
			}
		}

		/// <summary>
		/// Picks the neighbour closest to left + above - upperLeft, preferring left, then above, on
		/// ties. Example: left 10, above 20 and upperLeft 15 give estimate 15 and distances 5, 5
		/// and 0, so upperLeft wins.
		/// </summary>
		private byte PaethPredictor(byte left, byte above, byte upperLeft)
		{
			int estimate = left + above - upperLeft;
			int leftDistance = Math.Abs(estimate - left);
			int aboveDistance = Math.Abs(estimate - above);
			int upperLeftDistance = Math.Abs(estimate - upperLeft);
			if (leftDistance <= aboveDistance && leftDistance <= upperLeftDistance)
			{
				return left;
			}
			if (aboveDistance <= upperLeftDistance)
			{
				return above;
			}
			return upperLeft;
		}
	}
}
