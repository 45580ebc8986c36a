/*
 * Inflates Flate data and undoes PNG row predictors one row at a time for PredictorBase. Each row
 * begins with a filter-type byte at index 0, followed by the data bytes. The two row buffers are
 * swapped after each row, so the row just decoded serves as the prediction row for the next one.
 */
using System;
using Compression.Filters;

namespace PdfMerging
{
	internal class PngPredictorDecoder : PredictorBase
	{
		private byte[] previousRow;

		private byte[] currentRow;

		private FlateDecoder decoder;

		internal PngPredictorDecoder(byte[] data, int startIndex, int count, int columns, PdfArray decodeArray, PdfArray components)
			: base(columns, decodeArray, components, 1)
		{
			currentRow = new byte[RowLength];
			previousRow = new byte[RowLength];
			decoder = new FlateDecoder();
			decoder.SetInput(data, startIndex, count);
		}

		protected override byte[] ReadRow()
		{
			decoder.Read(currentRow, 0, currentRow.Length);
			int num = 0;
			// Types 1 to 4 are PNG Sub, Up, Average and Paeth with a one-byte step; other values
			// leave the row unchanged. Sums wrap modulo 256 through byte arithmetic.
			switch (currentRow[0])
			{
			case 1:
				num = 2;
				while (num < currentRow.Length)
				{
					currentRow[num] += currentRow[num - 1];
					num++;
				}
				break;
			case 2:
				num = 1;
				while (num < currentRow.Length)
				{
					// previousRow starts zeroed, so Up leaves the first row as it was read.
					currentRow[num] += previousRow[num];
					num++;
				}
				break;
			case 3:
				num = 2;
				currentRow[1] += (byte)(previousRow[1] / 2);
				while (num < currentRow.Length)
				{
					currentRow[num] += (byte)(((int)previousRow[num] + (int)currentRow[num - 1]) / 2);
					num++;
				}
				break;
			case 4:
				num = 2;
				currentRow[1] += PaethPredictor(0, previousRow[1], 0);
				while (num < currentRow.Length)
				{
					currentRow[num] += PaethPredictor(currentRow[num - 1], previousRow[num], previousRow[num - 1]);
					num++;
				}
				break;
			}
			byte[] array = previousRow;
			previousRow = currentRow;
			currentRow = array;
			// The returned array is written over during the second call after this one, so callers
			// must copy it before reading two more rows.
			return previousRow;
		}

		private byte PaethPredictor(byte a, byte b, byte c)
		{
			// Example: a 10, b 20 and c 15 give an estimate of 15 and distances 5, 5 and 0, so c
			// is returned. Ties favor a, then b.
			int num = a + b - c;
			int num2 = Math.Abs(num - a);
			int num3 = Math.Abs(num - b);
			int num4 = Math.Abs(num - c);
			if (num2 <= num3 && num2 <= num4)
			{
				return a;
			}
			if (num3 <= num4)
			{
				return b;
			}
			return c;
		}
	}
}
