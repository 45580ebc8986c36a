using System;
using System.Collections;
using System.Text;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A PDF417 page element: the library's PDF417 encoder (Barcodes.Pdf417Barcode) compacts the
	/// value, adds the error correction and builds the rows of the given number of data columns;
	/// the element draws them, each module XDimension wide and each row YDimension high.
	/// </summary>
	internal class Pdf417Barcode : BarCode2DElement
	{
		private int columns;

		private byte[] data;

		private int errorCorrectionLevel = 9;

		private int compactionType = 3;

		private bool compact;

		private float yDimension;

		private BitArray bits;

		private int rows;

		private int modulesPerRow;

		private string bitsValue;

		/// <summary>
		/// A text value, in the given number of data columns (1 to 30).
		/// </summary>
		public Pdf417Barcode(string value, float x, float y, int columns, float xDimension) : base(value, x, y, xDimension)
		{
			this.columns = columns;
		}

		/// <summary>
		/// Binary data, written in byte compaction.
		/// </summary>
		public Pdf417Barcode(byte[] value, float x, float y, int columns, float xDimension)
			: this(Encoding.GetEncoding(28591).GetString(value), x, y, columns, xDimension)
		{
			data = value;
			compactionType = 0;
		}

		public int Columns
		{
			get { return columns; }
			set { columns = value; bitsValue = null; }
		}

		/// <summary>
		/// Error correction level 0 to 8, or -1 for the level the data size recommends.
		/// </summary>
		public int ErrorCorrectionLevel
		{
			get { return errorCorrectionLevel == 9 ? -1 : errorCorrectionLevel; }
			set { errorCorrectionLevel = value < 0 ? 9 : value; bitsValue = null; }
		}

		/// <summary>
		/// Compact (truncated) PDF417: no right row indicator and a one-module stop.
		/// </summary>
		public bool Compact
		{
			get { return compact; }
			set { compact = value; bitsValue = null; }
		}

		/// <summary>
		/// Height of a row in points; three times XDimension unless set.
		/// </summary>
		public float YDimension
		{
			get { return yDimension > 0f ? yDimension : XDimension * 3f; }
			set { yDimension = value; }
		}

		public override float GetSymbolWidth()
		{
			Build();
			return modulesPerRow * XDimension;
		}

		public override float GetSymbolHeight()
		{
			Build();
			return rows * YDimension;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			Build();
			DrawModules(writer, bits, rows, modulesPerRow, YDimension);
		}

		/// <summary>
		/// The value's bytes: binary data as given, text as Latin-1.
		/// </summary>
		internal byte[] GetBytes()
		{
			return data ?? Encoding.GetEncoding(28591).GetBytes(Value ?? string.Empty);
		}

		private void Build()
		{
			string value = Value ?? string.Empty;
			if (bits != null && bitsValue == value)
			{
				return;
			}
			Barcodes.Pdf417Barcode encoder = new Barcodes.Pdf417Barcode();
			encoder.Values = GetBytes();
			encoder.Cols = columns;
			encoder.ErrorCorrectionLevel = errorCorrectionLevel;
			encoder.CompactionType = compactionType;
			encoder.CompactPdf417 = compact;
			try
			{
				encoder.EncodeBytes();
				bits = compact ? encoder.BuildBits() : encoder.BuildBitsWithSegmentCount();
			}
			catch (Barcodes.BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			rows = encoder.Rows;
			modulesPerRow = (int)encoder.Width;
			bitsValue = value;
		}
	}
}
