using System.Collections.Generic;
using Barcodes;
using ZXing.Common.ReedSolomon;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// An Australia Post 4-state customer barcode: the format control code (2 digits) and the
	/// delivery point identifier (8 digits), for formats 59 and 62 followed by numeric customer
	/// information; digits as pairs of bars, filler tracker bars up to the format's length, four
	/// Reed-Solomon parity symbols over GF(64) (ZXing.Net's encoder; each symbol three bars) and
	/// ascender-tracker start and stop bars. Bar values are 0 full, 1 ascender, 2 descender and
	/// 3 tracker.
	/// </summary>
	internal class AustraliaPostBarcode : PostalBarcodeBase
	{
		/// <summary>
		/// Two bars for each digit.
		/// </summary>
		private static readonly string[] DigitBars = { "00", "01", "02", "10", "11", "12", "20", "21", "22", "30" };

		private static readonly GenericGF Field = new GenericGF(0x43, 64, 1);

		/// <summary>
		/// Full bars 0.2 inch (14.4 points) high, bars 1.44 points wide.
		/// </summary>
		public AustraliaPostBarcode(string value, float x, float y) : base(value, x, y, 14.4f, 1.44f)
		{
		}

		internal override int[] GetBars()
		{
			string value = Value.Replace(" ", "");
			foreach (char c in value)
			{
				if (c < '0' || c > '9')
				{
					throw new BarcodeDataException("Invalid Australia Post character, allows only digits.");
				}
			}
			if (value.Length < 10)
			{
				throw new BarcodeDataException("An Australia Post value starts with a 2-digit format control code and an 8-digit delivery point identifier.");
			}
			string fcc = value.Substring(0, 2);
			int totalBars;
			int customerDigits;
			switch (fcc)
			{
				case "11":
				case "45":
				case "87":
				case "92":
					totalBars = 37;
					customerDigits = 0;
					break;
				case "59":
					totalBars = 52;
					customerDigits = 8;
					break;
				case "62":
					totalBars = 67;
					customerDigits = 15;
					break;
				default:
					throw new BarcodeDataException("Unknown Australia Post format control code " + fcc + ".");
			}
			if (value.Length - 10 > customerDigits)
			{
				throw new BarcodeDataException("Format " + fcc + " holds at most " + customerDigits + " digits of customer information.");
			}
			List<int> data = new List<int>();
			foreach (char c in value)
			{
				foreach (char bar in DigitBars[c - '0'])
				{
					data.Add(bar - '0');
				}
			}
			while (data.Count < totalBars - 16)
			{
				data.Add(Tracker);
			}
			int[] symbols = new int[data.Count / 3 + 4];
			for (int i = 0; i < data.Count / 3; i++)
			{
				symbols[i] = data[3 * i] * 16 + data[3 * i + 1] * 4 + data[3 * i + 2];
			}
			new ReedSolomonEncoder(Field).encode(symbols, 4);
			List<int> bars = new List<int>();
			bars.Add(Ascender);
			bars.Add(Tracker);
			bars.AddRange(data);
			for (int i = data.Count / 3; i < symbols.Length; i++)
			{
				bars.Add(symbols[i] / 16);
				bars.Add(symbols[i] / 4 % 4);
				bars.Add(symbols[i] % 4);
			}
			bars.Add(Ascender);
			bars.Add(Tracker);
			return bars.ToArray();
		}
	}
}
