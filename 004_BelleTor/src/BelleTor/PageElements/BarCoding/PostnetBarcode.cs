using System.Collections.Generic;
using System.Text;
using Barcodes;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A POSTNET barcode element: a ZIP (5 digits), ZIP+4 (9) or delivery point (11) code, each
	/// digit as five bars of which two are tall, with a check digit that brings the sum to a
	/// multiple of ten, between two tall frame bars. Short bars are 0.4 of Height, at the bottom.
	/// </summary>
	internal class PostnetBarcode : PostalBarcodeBase
	{
		/// <summary>
		/// Tall (1) and short (0) bars of each digit, weighted 7, 4, 2, 1, 0.
		/// </summary>
		private static readonly string[] DigitPatterns = {
			"11000", "00011", "00101", "00110", "01001", "01010", "01100", "10001", "10010", "10100" };

		/// <summary>
		/// Tall bars 0.125 inch (9 points) high, bars 0.02 inch (1.44 points) wide.
		/// </summary>
		public PostnetBarcode(string value, float x, float y) : base(value, x, y, 9f, 1.44f)
		{
		}

		internal string GetDigits()
		{
			StringBuilder digits = new StringBuilder();
			foreach (char c in Value)
			{
				if (c >= '0' && c <= '9')
				{
					digits.Append(c);
				}
				else if (c != '-' && c != ' ')
				{
					throw new BarcodeDataException("Invalid POSTNET character, allows only digits, spaces and hyphens.");
				}
			}
			if (digits.Length != 5 && digits.Length != 9 && digits.Length != 11)
			{
				throw new BarcodeDataException("A POSTNET value has 5, 9 or 11 digits.");
			}
			return digits.ToString();
		}

		internal override int[] GetBars()
		{
			string digits = GetDigits();
			List<int> bars = new List<int>();
			bars.Add(Full);
			int sum = 0;
			foreach (char c in digits)
			{
				sum += c - '0';
				AddDigit(bars, c - '0');
			}
			AddDigit(bars, (10 - sum % 10) % 10);
			bars.Add(Full);
			return bars.ToArray();
		}

		private static void AddDigit(List<int> bars, int digit)
		{
			foreach (char bar in DigitPatterns[digit])
			{
				bars.Add(bar == '1' ? Full : Descender);
			}
		}

		/// <summary>
		/// A short bar stands on the baseline, 0.4 of the tall bar.
		/// </summary>
		internal override void GetBarExtent(int state, float barsHeight, out float top, out float length)
		{
			if (state == Full)
			{
				top = 0f;
				length = barsHeight;
			}
			else
			{
				top = barsHeight * 0.6f;
				length = barsHeight * 0.4f;
			}
		}
	}
}
