// The symbol-building steps of this file (layer choice, the WordSize table, reference grid,
// mode message, check words and bit stuffing) are adapted from the Aztec encoder of ZXing.Net
// (https://github.com/micjahn/ZXing.Net, by Michael Jahn, a port of ZXing), licensed under the
// Apache License, Version 2.0 (http://www.apache.org/licenses/LICENSE-2.0). The ZXing.Net 0.16.11
// package carries no licence file or copyright line beyond that licence expression.
using System;
using System.Collections.Generic;
using System.Text;
using Barcodes;
using Core.BelleTor.IO;
using ZXing.Common.ReedSolomon;
using Bits = ZXing.Common.BitArray;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// An Aztec page element. The library's AztecEncoder turns the value into the data bit
	/// stream; this class stuffs it into code words, adds the Reed-Solomon check words (ZXing.Net's
	/// Galois fields and encoder), and lays out the bull's-eye, mode message, reference grid and
	/// data layers of ISO/IEC 24778.
	/// </summary>
	internal class AztecBarcode : BarCode2DElement
	{
		/// <summary>
		/// Check words take at least this share of the data, plus 3 words, as the standard
		/// recommends.
		/// </summary>
		private const int MinimumErrorCorrectionPercent = 23;

		private static readonly int[] WordSize = {
			4, 6, 6, 8, 8, 8, 8, 8, 8, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10,
			12, 12, 12, 12, 12, 12, 12, 12, 12, 12 };

		private AztecSymbolSize symbolSize;

		private byte[] data;

		private Bits matrixBits;

		private int matrixSize;

		private string matrixValue;

		/// <summary>
		/// Each module is 2 points wide unless XDimension is set.
		/// </summary>
		public AztecBarcode(string value, float x, float y, AztecSymbolSize symbolSize) : base(value, x, y, 2f)
		{
			this.symbolSize = symbolSize;
		}

		/// <summary>
		/// Binary data, written in Aztec's binary shift.
		/// </summary>
		public AztecBarcode(byte[] value, float x, float y, AztecSymbolSize symbolSize) : base(Encoding.GetEncoding(28591).GetString(value), x, y, 2f)
		{
			this.symbolSize = symbolSize;
			data = value;
		}

		public void SetValue(string value)
		{
			Value = value;
			data = null;
		}

		/// <summary>
		/// Number of modules on a side.
		/// </summary>
		private int GetSymbolSize()
		{
			Build();
			return matrixSize;
		}

		public override float GetSymbolWidth()
		{
			return GetSymbolSize() * XDimension;
		}

		public override float GetSymbolHeight()
		{
			return GetSymbolSize() * XDimension;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			Build();
			System.Collections.BitArray modules = new System.Collections.BitArray(matrixSize * matrixSize, true);
			for (int i = 0; i < matrixSize * matrixSize; i++)
			{
				if (matrixBits[i])
				{
					modules[i] = false;
				}
			}
			DrawModules(writer, modules, matrixSize, matrixSize, XDimension);
		}

		private void Build()
		{
			string value = Value ?? string.Empty;
			if (matrixValue == value && matrixBits != null)
			{
				return;
			}
			Bits bits = new Bits();
			try
			{
				AztecEncoder encoder = new AztecEncoder();
				List<string> groups = data != null ? encoder.EncodeSegment(data, true, 1) : encoder.EncodeSegment(value, true, 1);
				foreach (string group in groups)
				{
					foreach (char c in group)
					{
						bits.appendBit(c == '1');
					}
				}
			}
			catch (BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch (EncodingException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			BuildSymbol(bits);
			matrixValue = value;
		}

		/// <summary>
		/// Chooses the layers (or takes the fixed size), stuffs and checks the data and places it.
		/// </summary>
		private void BuildSymbol(Bits bits)
		{
			int eccBits = bits.Size * MinimumErrorCorrectionPercent / 100 + 11;
			int totalSizeBits = bits.Size + eccBits;
			bool compact;
			int layers;
			int wordSize = 0;
			Bits stuffedBits = null;
			int totalBitsInLayer;
			if (symbolSize != AztecSymbolSize.Auto)
			{
				int index = (int)symbolSize;
				compact = index <= 4;
				layers = compact ? index : index - 4;
				totalBitsInLayer = TotalBitsInLayer(layers, compact);
				wordSize = WordSize[layers];
				stuffedBits = StuffBits(bits, wordSize);
				int usable = totalBitsInLayer - totalBitsInLayer % wordSize;
				if (stuffedBits.Size + wordSize * 3 > usable || (compact && stuffedBits.Size > wordSize * 64))
				{
					throw new InvalidBarcodeValueException("The value is too long for the Aztec symbol size " + symbolSize + ".");
				}
			}
			else
			{
				for (int i = 0; ; i++)
				{
					if (i > 32)
					{
						throw new InvalidBarcodeValueException("The value is too long for an Aztec symbol.");
					}
					compact = i <= 3;
					layers = compact ? i + 1 : i;
					totalBitsInLayer = TotalBitsInLayer(layers, compact);
					if (totalSizeBits > totalBitsInLayer)
					{
						continue;
					}
					if (stuffedBits == null || wordSize != WordSize[layers])
					{
						wordSize = WordSize[layers];
						stuffedBits = StuffBits(bits, wordSize);
					}
					int usableBitsInLayers = totalBitsInLayer - totalBitsInLayer % wordSize;
					if (compact && stuffedBits.Size > wordSize * 64)
					{
						continue;
					}
					if (stuffedBits.Size + eccBits <= usableBitsInLayers)
					{
						break;
					}
				}
			}
			Bits messageBits = GenerateCheckWords(stuffedBits, totalBitsInLayer, wordSize);
			int messageSizeInWords = stuffedBits.Size / wordSize;
			Bits modeMessage = GenerateModeMessage(compact, layers, messageSizeInWords);
			PlaceSymbol(compact, layers, messageBits, modeMessage);
		}

		private void PlaceSymbol(bool compact, int layers, Bits messageBits, Bits modeMessage)
		{
			int baseMatrixSize = (compact ? 11 : 14) + layers * 4;
			int[] alignmentMap = new int[baseMatrixSize];
			int size;
			if (compact)
			{
				size = baseMatrixSize;
				for (int i = 0; i < alignmentMap.Length; i++)
				{
					alignmentMap[i] = i;
				}
			}
			else
			{
				// Full-range symbols have a reference grid line every 16 modules from the centre.
				size = baseMatrixSize + 1 + 2 * ((baseMatrixSize / 2 - 1) / 15);
				int origCenter = baseMatrixSize / 2;
				int center = size / 2;
				for (int i = 0; i < origCenter; i++)
				{
					int newOffset = i + i / 15;
					alignmentMap[origCenter - i - 1] = center - newOffset - 1;
					alignmentMap[origCenter + i] = center + newOffset + 1;
				}
			}
			matrixSize = size;
			matrixBits = new Bits(size * size);
			for (int i = 0, rowOffset = 0; i < layers; i++)
			{
				int rowSize = (layers - i) * 4 + (compact ? 9 : 12);
				for (int j = 0; j < rowSize; j++)
				{
					int columnOffset = j * 2;
					for (int k = 0; k < 2; k++)
					{
						if (messageBits[rowOffset + columnOffset + k])
						{
							Set(alignmentMap[i * 2 + k], alignmentMap[i * 2 + j]);
						}
						if (messageBits[rowOffset + rowSize * 2 + columnOffset + k])
						{
							Set(alignmentMap[i * 2 + j], alignmentMap[baseMatrixSize - 1 - i * 2 - k]);
						}
						if (messageBits[rowOffset + rowSize * 4 + columnOffset + k])
						{
							Set(alignmentMap[baseMatrixSize - 1 - i * 2 - k], alignmentMap[baseMatrixSize - 1 - i * 2 - j]);
						}
						if (messageBits[rowOffset + rowSize * 6 + columnOffset + k])
						{
							Set(alignmentMap[baseMatrixSize - 1 - i * 2 - j], alignmentMap[i * 2 + k]);
						}
					}
				}
				rowOffset += rowSize * 8;
			}
			DrawModeMessage(compact, modeMessage);
			if (compact)
			{
				DrawBullsEye(size / 2, 5);
			}
			else
			{
				DrawBullsEye(size / 2, 7);
				for (int i = 0, j = 0; i < baseMatrixSize / 2 - 1; i += 15, j += 16)
				{
					for (int k = (size / 2) & 1; k < size; k += 2)
					{
						Set(size / 2 - j, k);
						Set(size / 2 + j, k);
						Set(k, size / 2 - j);
						Set(k, size / 2 + j);
					}
				}
			}
		}

		private void Set(int x, int y)
		{
			matrixBits[y * matrixSize + x] = true;
		}

		private void DrawBullsEye(int center, int size)
		{
			for (int i = 0; i < size; i += 2)
			{
				for (int j = center - i; j <= center + i; j++)
				{
					Set(j, center - i);
					Set(j, center + i);
					Set(center - i, j);
					Set(center + i, j);
				}
			}
			// Orientation marks at three corners of the mode message ring.
			Set(center - size, center - size);
			Set(center - size + 1, center - size);
			Set(center - size, center - size + 1);
			Set(center + size, center - size);
			Set(center + size, center - size + 1);
			Set(center + size, center + size - 1);
		}

		private void DrawModeMessage(bool compact, Bits modeMessage)
		{
			int center = matrixSize / 2;
			if (compact)
			{
				for (int i = 0; i < 7; i++)
				{
					int offset = center - 3 + i;
					if (modeMessage[i]) Set(offset, center - 5);
					if (modeMessage[i + 7]) Set(center + 5, offset);
					if (modeMessage[20 - i]) Set(offset, center + 5);
					if (modeMessage[27 - i]) Set(center - 5, offset);
				}
			}
			else
			{
				for (int i = 0; i < 10; i++)
				{
					int offset = center - 5 + i + i / 5;
					if (modeMessage[i]) Set(offset, center - 7);
					if (modeMessage[i + 10]) Set(center + 7, offset);
					if (modeMessage[29 - i]) Set(offset, center + 7);
					if (modeMessage[39 - i]) Set(center - 7, offset);
				}
			}
		}

		private static int TotalBitsInLayer(int layers, bool compact)
		{
			return ((compact ? 88 : 112) + 16 * layers) * layers;
		}

		private static Bits GenerateModeMessage(bool compact, int layers, int messageSizeInWords)
		{
			Bits modeMessage = new Bits();
			if (compact)
			{
				modeMessage.appendBits(layers - 1, 2);
				modeMessage.appendBits(messageSizeInWords - 1, 6);
				return GenerateCheckWords(modeMessage, 28, 4);
			}
			modeMessage.appendBits(layers - 1, 5);
			modeMessage.appendBits(messageSizeInWords - 1, 11);
			return GenerateCheckWords(modeMessage, 40, 4);
		}

		/// <summary>
		/// Appends Reed-Solomon check words to fill totalBits; the result is padded at its start
		/// to whole words of the layers.
		/// </summary>
		private static Bits GenerateCheckWords(Bits bits, int totalBits, int wordSize)
		{
			int messageSizeInWords = bits.Size / wordSize;
			ReedSolomonEncoder rs = new ReedSolomonEncoder(GetField(wordSize));
			int totalWords = totalBits / wordSize;
			int[] words = new int[totalWords];
			for (int i = 0; i < messageSizeInWords; i++)
			{
				int value = 0;
				for (int j = 0; j < wordSize; j++)
				{
					value |= bits[i * wordSize + j] ? (1 << (wordSize - j - 1)) : 0;
				}
				words[i] = value;
			}
			rs.encode(words, totalWords - messageSizeInWords);
			Bits messageBits = new Bits();
			messageBits.appendBits(0, totalBits % wordSize);
			foreach (int word in words)
			{
				messageBits.appendBits(word, wordSize);
			}
			return messageBits;
		}

		private static GenericGF GetField(int wordSize)
		{
			switch (wordSize)
			{
				case 4:
					return GenericGF.AZTEC_PARAM;
				case 6:
					return GenericGF.AZTEC_DATA_6;
				case 8:
					return GenericGF.AZTEC_DATA_8;
				case 10:
					return GenericGF.AZTEC_DATA_10;
				default:
					return GenericGF.AZTEC_DATA_12;
			}
		}

		/// <summary>
		/// Cuts the bits into words; a word of all ones or all zeros (but its last bit) gets a
		/// complementing last bit and its last data bit moves to the next word. Missing bits at
		/// the end are ones.
		/// </summary>
		private static Bits StuffBits(Bits bits, int wordSize)
		{
			Bits result = new Bits();
			int n = bits.Size;
			int mask = (1 << wordSize) - 2;
			for (int i = 0; i < n; i += wordSize)
			{
				int word = 0;
				for (int j = 0; j < wordSize; j++)
				{
					if (i + j >= n || bits[i + j])
					{
						word |= 1 << (wordSize - 1 - j);
					}
				}
				if ((word & mask) == mask)
				{
					result.appendBits(word & mask, wordSize);
					i--;
				}
				else if ((word & mask) == 0)
				{
					result.appendBits(word | 1, wordSize);
					i--;
				}
				else
				{
					result.appendBits(word, wordSize);
				}
			}
			return result;
		}
	}
}
