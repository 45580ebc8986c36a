/*
 * Builds a QR Code symbol with ZXing.Net's encoder and draws it as a square grid of modules,
 * XDimension points each. GetMatrix checks the value against the chosen encoding, sets the encoder
 * hints, and caches the resulting matrix together with the Value it came from. The size queries
 * and DrawBarCode all read that cached matrix, so the symbol is built at most once per value.
 * SetData clears the cache, since the encoding or version may change while the text stays the
 * same.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.BelleTor.IO;
using ZXing;
using ZXing.QrCode.Internal;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A QR Code page element. The symbol is built by ZXing.Net's QR encoder (mode choice, error
	/// correction, masking and placement); this element chooses its character set and version and
	/// draws the module matrix, XDimension points per module.
	/// </summary>
	internal class QrCodeBarcode : BarCode2DElement
	{
		/// <summary>
		/// The 45 characters of QR alphanumeric mode; lowercase letters are not among them, so
		/// "abc" is rejected.
		/// </summary>
		private const string Alphanumerics = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

		private QrEncoding encoding;

		private QrErrorCorrectionLevel errorCorrectionLevel;

		private QrVersion version;

		/// <summary>
		/// Set only by the byte[] constructor and cleared by SetData; while set, the value is
		/// always written as ISO-8859-1 with no ECI.
		/// </summary>
		private bool isByteData;

		private ByteMatrix matrix;

		/// <summary>
		/// The Value the cached matrix was built from; a different Value forces a rebuild.
		/// </summary>
		private string matrixValue;

		/// <summary>
		/// Without an XDimension each module is 3 points, as PageLayout's default.
		/// </summary>
		public QrCodeBarcode(string value, float x, float y, QrEncoding encoding, QrErrorCorrectionLevel errorCorrectionLevel, QrVersion version)
			: this(value, x, y, 3f, encoding, errorCorrectionLevel, version)
		{
		}

		public QrCodeBarcode(string value, float x, float y, float xDimension, QrEncoding encoding, QrErrorCorrectionLevel errorCorrectionLevel, QrVersion version)
			: base(value, x, y, xDimension)
		{
			this.encoding = encoding;
			this.errorCorrectionLevel = errorCorrectionLevel;
			this.version = version;
		}

		/// <summary>
		/// Binary data, encoded byte for byte in byte mode.
		/// </summary>
		public QrCodeBarcode(byte[] value, float x, float y, float xDimension, QrErrorCorrectionLevel errorCorrectionLevel, QrVersion version)
			: base(ToLatin1(value), x, y, xDimension)
		{
			encoding = QrEncoding.Byte;
			this.errorCorrectionLevel = errorCorrectionLevel;
			this.version = version;
			isByteData = true;
		}

		/// <summary>
		/// Replaces the text, its encoding and the version.
		/// </summary>
		public void SetData(string value, QrEncoding encoding, QrVersion version)
		{
			Value = value;
			this.encoding = encoding;
			this.version = version;
			isByteData = false;
			// Forces a rebuild even when the text is unchanged, because the cache check compares
			// only the text.
			matrix = null;
		}

		public void SetValue(string value, QrEncoding encoding, QrVersion version)
		{
			SetData(value, encoding, version);
		}

		public override float GetSymbolWidth()
		{
			return GetMatrix().Width * XDimension;
		}

		public override float GetSymbolHeight()
		{
			// The symbol is square, so height also uses Width; a 21-module symbol at 3 points
			// measures 63 by 63 points.
			return GetMatrix().Width * XDimension;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			ByteMatrix symbol = GetMatrix();
			int size = symbol.Width;
			// Row-major, starting all true: a matrix 1 is stored as false. With size 21, row 2
			// column 5 is bit 47.
			BitArray modules = new BitArray(size * size, true);
			for (int row = 0; row < size; row++)
			{
				for (int column = 0; column < size; column++)
				{
					// ByteMatrix is indexed column first, then row.
					if (symbol[column, row] == 1)
					{
						modules[row * size + column] = false;
					}
				}
			}
			// XDimension is passed as the row height, so each module is square.
			DrawModules(writer, modules, size, size, XDimension);
		}

		private ByteMatrix GetMatrix()
		{
			string value = Value ?? string.Empty;
			if (matrix != null && matrixValue == value)
			{
				return matrix;
			}
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			switch (encoding)
			{
				case QrEncoding.Numeric:
					// An empty value passes this check.
					foreach (char c in value)
					{
						if (c < '0' || c > '9')
						{
							throw new InvalidBarcodeValueException("Numeric QR Code data may hold only the digits 0 to 9.");
						}
					}
					break;
				case QrEncoding.Alphanumeric:
					foreach (char c in value)
					{
						if (Alphanumerics.IndexOf(c) < 0)
						{
							throw new InvalidBarcodeValueException("Alphanumeric QR Code data may hold only 0-9, A-Z, space and $%*+-./:.");
						}
					}
					break;
				case QrEncoding.Kanji:
					hints[EncodeHintType.CHARACTER_SET] = "Shift_JIS";
					break;
				default:
					// Binary data and Latin-1 text go byte for byte; other text is written as UTF-8
					// behind an ECI.
					hints[EncodeHintType.CHARACTER_SET] = isByteData || IsLatin1(value) ? "ISO-8859-1" : "UTF-8";
					hints[EncodeHintType.DISABLE_ECI] = isByteData || IsLatin1(value);
					break;
			}
			if (version != QrVersion.Auto)
			{
				// Auto is 0 and V1 to V40 follow it, so the cast gives the version number; V10
				// becomes 10.
				hints[EncodeHintType.QR_VERSION] = (int)version;
			}
			try
			{
				matrix = Encoder.encode(value, ToZXingLevel(errorCorrectionLevel), hints).Matrix;
			}
			catch (WriterException e)
			{
				// matrixValue is left as it was, so a later call retries the encoding.
				throw new InvalidBarcodeValueException(e.Message);
			}
			matrixValue = value;
			return matrix;
		}

		private static ZXing.QrCode.Internal.ErrorCorrectionLevel ToZXingLevel(QrErrorCorrectionLevel level)
		{
			switch (level)
			{
				case QrErrorCorrectionLevel.M:
					return ZXing.QrCode.Internal.ErrorCorrectionLevel.M;
				case QrErrorCorrectionLevel.Q:
					return ZXing.QrCode.Internal.ErrorCorrectionLevel.Q;
				case QrErrorCorrectionLevel.H:
					return ZXing.QrCode.Internal.ErrorCorrectionLevel.H;
				default:
					// Any unlisted level, L included, maps to L.
					return ZXing.QrCode.Internal.ErrorCorrectionLevel.L;
			}
		}

		private static bool IsLatin1(string value)
		{
			foreach (char c in value)
			{
				// An empty string counts as Latin-1.
				if (c > '\u00FF')
				{
					return false;
				}
			}
			return true;
		}

		private static string ToLatin1(byte[] value)
		{
			char[] chars = new char[value.Length];
			for (int i = 0; i < value.Length; i++)
			{
				// Each byte 0 to 255 becomes the char with the same code, so the ISO-8859-1
				// encoding gives back the original bytes.
				chars[i] = (char)value[i];
			}
			return new string(chars);
		}
	}
}
