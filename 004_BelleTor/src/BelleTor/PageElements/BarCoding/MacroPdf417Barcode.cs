using System.Collections;
using System.Collections.Generic;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A Macro PDF417 page element: a value too long for one symbol is split by the library's
	/// encoder into segments, each a PDF417 symbol with the macro control block (segment index,
	/// file id, and the optional fields) that lets a reader join them. The symbols are drawn one
	/// under the other, two rows apart.
	/// </summary>
	internal class MacroPdf417Barcode : Pdf417Barcode
	{
		private int rows = -1;

		private List<BitArray> segments;

		private List<int> segmentRows;

		private int modulesPerRow;

		private string segmentsValue;

		public MacroPdf417Barcode(string value, float x, float y, int columns, float xDimension) : base(value, x, y, columns, xDimension)
		{
		}

		public MacroPdf417Barcode(byte[] value, float x, float y, int columns, float xDimension) : base(value, x, y, columns, xDimension)
		{
		}

		/// <summary>
		/// Every segment gets the given number of rows (3 to 90).
		/// </summary>
		public MacroPdf417Barcode(string value, float x, float y, int columns, int rows, float xDimension) : base(value, x, y, columns, xDimension)
		{
			this.rows = rows;
		}

		public MacroPdf417Barcode(byte[] value, float x, float y, int columns, int rows, float xDimension) : base(value, x, y, columns, xDimension)
		{
			this.rows = rows;
		}

		public override float GetSymbolWidth()
		{
			Build();
			return modulesPerRow * XDimension;
		}

		public override float GetSymbolHeight()
		{
			Build();
			int total = 0;
			foreach (int count in segmentRows)
			{
				total += count;
			}
			return (total + 2 * (segments.Count - 1)) * YDimension;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			Build();
			float top = Y;
			try
			{
				for (int i = 0; i < segments.Count; i++)
				{
					DrawModules(writer, segments[i], segmentRows[i], modulesPerRow, YDimension);
					Y += (segmentRows[i] + 2) * YDimension;
				}
			}
			finally
			{
				Y = top;
			}
		}

		private void Build()
		{
			string value = Value ?? string.Empty;
			if (segments != null && segmentsValue == value)
			{
				return;
			}
			Barcodes.Pdf417Barcode encoder = new Barcodes.Pdf417Barcode();
			byte[] bytes = GetBytes();
			encoder.Values = bytes;
			encoder.Cols = Columns;
			encoder.Rows = rows;
			encoder.ErrorCorrectionLevel = ErrorCorrectionLevel < 0 ? 9 : ErrorCorrectionLevel;
			encoder.CompactPdf417 = Compact;
			segments = new List<BitArray>();
			segmentRows = new List<int>();
			try
			{
				encoder.EncodeFileIdSegment();
				while (true)
				{
					segments.Add(Compact ? encoder.BuildBits() : encoder.BuildBitsWithSegmentCount());
					segmentRows.Add(encoder.Rows);
					modulesPerRow = (int)encoder.Width;
					if (encoder.Pdf417Encoder.Start >= bytes.Length)
					{
						break;
					}
					encoder.EncodeFirstSegment();
				}
			}
			catch (Barcodes.BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			segmentsValue = value;
		}
	}
}
