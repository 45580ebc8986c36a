using System;
using System.Text;
using Barcodes;
using Core.BelleTor.IO;
using ZXing;
using ZXing.Datamatrix.Encoder;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A Data Matrix (ECC 200) page element. The library's Data Matrix encoders write the data code
	/// words in the chosen encodation; this class adds the function character and the pad code
	/// words, and ZXing.Net's ECC 200 Reed-Solomon and module placement finish the symbol, which is
	/// drawn with the finder and timing patterns of each data region.
	/// </summary>
	internal class BarcodeWithPlacement : BarCode2DElement
	{
		private DataMatrixSymbolSize symbolSize;

		private DataMatrixEncodingType encodingType;

		private DataMatrixFunctionCharacter functionCharacter;

		private byte[] data;

		private bool[,] matrix;

		private string matrixValue;

		/// <summary>
		/// Automatic size and encodation, no function character; each module is 2 points.
		/// </summary>
		public BarcodeWithPlacement(string value, float x, float y)
			: this(value, x, y, DataMatrixSymbolSize.Auto, DataMatrixEncodingType.Auto, DataMatrixFunctionCharacter.None)
		{
		}

		public BarcodeWithPlacement(string value, float x, float y, DataMatrixSymbolSize symbolSize, DataMatrixEncodingType encodingType, DataMatrixFunctionCharacter functionCharacter)
			: base(value, x, y, 2f)
		{
			this.symbolSize = symbolSize;
			this.encodingType = encodingType;
			this.functionCharacter = functionCharacter;
		}

		public BarcodeWithPlacement(byte[] value, float x, float y, DataMatrixSymbolSize symbolSize, DataMatrixEncodingType encodingType, DataMatrixFunctionCharacter functionCharacter)
			: this(Encoding.GetEncoding(28591).GetString(value), x, y, symbolSize, encodingType, functionCharacter)
		{
			data = value;
		}

		public void SetValue(string value)
		{
			Value = value;
			data = null;
		}

		public override float GetSymbolWidth()
		{
			return GetMatrix().GetLength(0) * XDimension;
		}

		public override float GetSymbolHeight()
		{
			return GetMatrix().GetLength(1) * XDimension;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			bool[,] symbol = GetMatrix();
			int columns = symbol.GetLength(0);
			int rows = symbol.GetLength(1);
			System.Collections.BitArray modules = new System.Collections.BitArray(columns * rows, true);
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					if (symbol[column, row])
					{
						modules[row * columns + column] = false;
					}
				}
			}
			DrawModules(writer, modules, rows, columns, XDimension);
		}

		private bool[,] GetMatrix()
		{
			string value = Value ?? string.Empty;
			if (matrix != null && matrixValue == value)
			{
				return matrix;
			}
			byte[] bytes = data ?? Encoding.GetEncoding(28591).GetBytes(value);
			CodeWordBuffer codeWords = new CodeWordBuffer();
			switch (functionCharacter)
			{
				case DataMatrixFunctionCharacter.FNC1:
					codeWords.Add(232);
					break;
				case DataMatrixFunctionCharacter.ReaderProgramming:
					codeWords.Add(234);
					break;
				case DataMatrixFunctionCharacter.Macro05:
					codeWords.Add(236);
					break;
				case DataMatrixFunctionCharacter.Macro06:
					codeWords.Add(237);
					break;
			}
			try
			{
				codeWords = EncodeData(bytes, codeWords);
			}
			catch (BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			SymbolInfo symbolInfo = LookupSymbol(codeWords.Count);
			int dataCapacity = 0;
			for (int block = 1; block <= symbolInfo.getInterleavedBlockCount(); block++)
			{
				dataCapacity += symbolInfo.getDataLengthForInterleavedBlock(block);
			}
			StringBuilder text = new StringBuilder(dataCapacity);
			for (int i = 0; i < codeWords.Count; i++)
			{
				text.Append((char)codeWords[i]);
			}
			// The first pad is 129; the rest are 129 scrambled by their position (253-state).
			for (int position = codeWords.Count + 1; text.Length < dataCapacity; position++)
			{
				if (text.Length == codeWords.Count)
				{
					text.Append((char)129);
					continue;
				}
				int pad = 129 + ((149 * position) % 253) + 1;
				text.Append((char)(pad <= 254 ? pad : pad - 254));
			}
			string encoded = ErrorCorrection.encodeECC200(text.ToString(), symbolInfo);
			DefaultPlacement placement = new DefaultPlacement(encoded, symbolInfo.getSymbolDataWidth(), symbolInfo.getSymbolDataHeight());
			placement.place();
			matrix = Layout(placement, symbolInfo);
			matrixValue = value;
			return matrix;
		}

		/// <summary>
		/// The data code words in the chosen encodation; Auto and the ASCII kinds use ASCII with
		/// digit pairs, Edifact (which the library does not write) too.
		/// </summary>
		private CodeWordBuffer EncodeData(byte[] bytes, CodeWordBuffer codeWords)
		{
			switch (encodingType)
			{
				case DataMatrixEncodingType.C40:
					UpperCaseEncoder c40 = new UpperCaseEncoder(0, false, true, Enumerations.ISO15434EncodationSchemes.Ascii, true);
					return Unlatched(c40, c40.EncodeUpperCase(bytes, false, codeWords));
				case DataMatrixEncodingType.Text:
					LowerCaseEncoder text = new LowerCaseEncoder(0, false, true, Enumerations.ISO15434EncodationSchemes.Ascii, true);
					return Unlatched(text, text.EncodeLowerCase(bytes, false, codeWords));
				case DataMatrixEncodingType.AnsiX12:
					ModeSwitchingEncoder x12 = new ModeSwitchingEncoder(0, false, true, Enumerations.ISO15434EncodationSchemes.Ascii, true);
					return Unlatched(x12, x12.EncodeText(bytes, false, codeWords));
				case DataMatrixEncodingType.Base256:
					ByteEncoder base256 = new ByteEncoder(0, false, true, Enumerations.ISO15434EncodationSchemes.Ascii, true);
					return base256.EncodeBytes(bytes, true, false, codeWords, 0);
				case DataMatrixEncodingType.DoubleDigit:
					NumericEncoder numeric = new NumericEncoder(0, false, true, true);
					return numeric.EncodeNumeric(bytes, false, codeWords);
				default:
					DigitPairEncoder ascii = new DigitPairEncoder(0, false, true, true);
					return ascii.EncodeAscii(bytes, false, codeWords);
			}
		}

		/// <summary>
		/// A C40, Text or X12 run left open returns to ASCII (254) so that padding may follow.
		/// </summary>
		private static CodeWordBuffer Unlatched(EncoderBase encoder, CodeWordBuffer codeWords)
		{
			if (encoder.CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
			{
				codeWords.Add(254);
			}
			return codeWords;
		}

		private SymbolInfo LookupSymbol(int dataCodeWords)
		{
			SymbolInfo symbolInfo;
			if (symbolSize == DataMatrixSymbolSize.Auto)
			{
				symbolInfo = SymbolInfo.lookup(dataCodeWords, SymbolShapeHint.FORCE_SQUARE, null, null, false);
			}
			else
			{
				string[] size = symbolSize.ToString().Substring(1).Split('x');
				int rows = int.Parse(size[0]);
				int columns = int.Parse(size[1].Substring(1));
				Dimension dimension = new Dimension(columns, rows);
				symbolInfo = SymbolInfo.lookup(dataCodeWords, SymbolShapeHint.FORCE_NONE, dimension, dimension, false);
			}
			if (symbolInfo == null)
			{
				throw new InvalidBarcodeValueException("The value needs " + dataCodeWords + " code words, more than the Data Matrix symbol holds.");
			}
			return symbolInfo;
		}

		/// <summary>
		/// Surrounds each data region with its finder (solid left and bottom edges) and timing
		/// (alternating top and right edges) patterns; true is a dark module, indexed [x, y].
		/// </summary>
		private static bool[,] Layout(DefaultPlacement placement, SymbolInfo symbolInfo)
		{
			int symbolWidth = symbolInfo.getSymbolDataWidth();
			int symbolHeight = symbolInfo.getSymbolDataHeight();
			bool[,] result = new bool[symbolInfo.getSymbolWidth(), symbolInfo.getSymbolHeight()];
			int matrixY = 0;
			for (int y = 0; y < symbolHeight; y++)
			{
				int matrixX;
				if (y % symbolInfo.matrixHeight == 0)
				{
					for (int x = 0; x < symbolInfo.getSymbolWidth(); x++)
					{
						result[x, matrixY] = x % 2 == 0;
					}
					matrixY++;
				}
				matrixX = 0;
				for (int x = 0; x < symbolWidth; x++)
				{
					if (x % symbolInfo.matrixWidth == 0)
					{
						result[matrixX++, matrixY] = true;
					}
					result[matrixX++, matrixY] = placement.getBit(x, y);
					if (x % symbolInfo.matrixWidth == symbolInfo.matrixWidth - 1)
					{
						result[matrixX++, matrixY] = y % 2 == 0;
					}
				}
				matrixY++;
				if (y % symbolInfo.matrixHeight == symbolInfo.matrixHeight - 1)
				{
					for (int x = 0; x < symbolInfo.getSymbolWidth(); x++)
					{
						result[x, matrixY] = true;
					}
					matrixY++;
				}
			}
			return result;
		}
	}
}
