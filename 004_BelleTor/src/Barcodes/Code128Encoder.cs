using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZXing;
using ZXing.OneD;

namespace Barcodes
{
	/// <summary>
	/// Builds a Code 128 bit pattern (false marks a bar module, true a space module, as the other
	/// linear encoders) by handing the value to ZXing.Net's Code 128 writer, which chooses the code
	/// sets and adds the check character. GS1-128 values are written with their application
	/// identifiers in parentheses, "(01)12345678901231"; the encoder drops the parentheses and
	/// puts FNC1 at the start and after each variable-length field.
	/// </summary>
	internal class Code128Encoder
	{
		/// <summary>
		/// Application identifiers (by their first two digits) whose fields have a fixed length,
		/// AI included, so need no FNC1 after them.
		/// </summary>
		private static readonly Dictionary<string, int> FixedLengthIdentifiers = new Dictionary<string, int>
		{
			{ "00", 20 }, { "01", 16 }, { "02", 16 }, { "03", 16 }, { "04", 18 },
			{ "11", 8 }, { "12", 8 }, { "13", 8 }, { "14", 8 }, { "15", 8 }, { "16", 8 }, { "17", 8 }, { "18", 8 }, { "19", 8 },
			{ "20", 4 }, { "31", 10 }, { "32", 10 }, { "33", 10 }, { "34", 10 }, { "35", 10 }, { "36", 10 }, { "41", 16 }
		};

		private const char Fnc1 = '\u00f1';

		private string text;

		private float xDimension;

		private int ignoredCharacter;

		private bool processTilde;

		private bool gs1;

		private bool forceCodeSetB;

		private bool[] modules;

		/// <param name="text">The value; with gs1, application identifiers in parentheses.</param>
		/// <param name="xDimension">Width of a module in points.</param>
		/// <param name="ignoredCharacter">A character code left out of the value (32: spaces that
		/// group the digits of a printed value), or -1.</param>
		/// <param name="processTilde">When set, "~1" in the value is an FNC1.</param>
		/// <param name="gs1">Writes GS1-128: FNC1 first and after variable-length fields.</param>
		/// <param name="forceCodeSetB">Writes the whole value in code set B.</param>
		internal Code128Encoder(string text, float xDimension, int ignoredCharacter, bool processTilde, bool gs1, bool forceCodeSetB)
		{
			this.text = text;
			this.xDimension = xDimension;
			this.ignoredCharacter = ignoredCharacter;
			this.processTilde = processTilde;
			this.gs1 = gs1;
			this.forceCodeSetB = forceCodeSetB;
		}

		/// <summary>
		/// The printed form of an EAN-14 (GTIN-14) value: "(01)" and the 14 digits, the check digit
		/// computed when 13 are given.
		/// </summary>
		internal static string FormatValue(string value)
		{
			StringBuilder digits = new StringBuilder();
			string number = value.StartsWith("(01)") ? value.Substring(4) : value;
			foreach (char c in number)
			{
				if (c >= '0' && c <= '9')
				{
					digits.Append(c);
				}
				else if (c != ' ')
				{
					throw new BarcodeDataException("Invalid EAN-14 character, allows only digits.");
				}
			}
			if (digits.Length == 13)
			{
				int sum = 0;
				for (int i = 0; i < 13; i++)
				{
					// From the right, the last data digit weighs 3, the next 1, and so on.
					sum += (digits[i] - '0') * (i % 2 == 0 ? 3 : 1);
				}
				digits.Append((char)('0' + (10 - sum % 10) % 10));
			}
			if (digits.Length != 14)
			{
				throw new BarcodeDataException("An EAN-14 value has 13 or 14 digits.");
			}
			return "(01)" + digits;
		}

		internal BitArray Encode()
		{
			bool[] bars = GetModules();
			BitArray code = new BitArray(bars.Length, true);
			for (int i = 0; i < bars.Length; i++)
			{
				if (bars[i])
				{
					code[i] = false;
				}
			}
			return code;
		}

		internal float GetWidth()
		{
			return GetModules().Length * xDimension;
		}

		private bool[] GetModules()
		{
			if (modules != null)
			{
				return modules;
			}
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			if (forceCodeSetB)
			{
				hints[EncodeHintType.FORCE_CODE_SET] = "B";
			}
			string contents = Prepare();
			try
			{
				bool[] encoded = new Code128Writer().encode(contents, hints);
				// The writer adds a quiet zone of ten modules on each side; the element leaves its
				// own margins.
				int first = Array.IndexOf(encoded, true);
				int last = Array.LastIndexOf(encoded, true);
				modules = new bool[last - first + 1];
				Array.Copy(encoded, first, modules, 0, modules.Length);
			}
			catch (ArgumentException e)
			{
				throw new BarcodeDataException(e.Message);
			}
			return modules;
		}

		private string Prepare()
		{
			StringBuilder contents = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == ignoredCharacter)
				{
					continue;
				}
				if (processTilde && c == '~' && i + 1 < text.Length && text[i + 1] == '1')
				{
					contents.Append(Fnc1);
					i++;
					continue;
				}
				contents.Append(c);
			}
			if (!gs1)
			{
				return contents.ToString();
			}
			return Fnc1 + JoinElementStrings(contents.ToString(), Fnc1);
		}

		/// <summary>
		/// GS1 element strings written "(AI)data(AI)data" joined for a symbol: the parentheses
		/// dropped, and the separator after each field whose AI has no fixed length (a value
		/// without parentheses is taken as it is).
		/// </summary>
		internal static string JoinElementStrings(string value, char separator)
		{
			StringBuilder result = new StringBuilder();
			if (value.IndexOf('(') < 0)
			{
				return value;
			}
			int position = 0;
			bool needsSeparator = false;
			while (position < value.Length)
			{
				if (value[position] != '(')
				{
					throw new BarcodeDataException("A GS1 value starts each field with its application identifier in parentheses.");
				}
				int close = value.IndexOf(')', position);
				if (close < 0)
				{
					throw new BarcodeDataException("An application identifier is not closed by ')'.");
				}
				string identifier = value.Substring(position + 1, close - position - 1);
				int next = value.IndexOf('(', close);
				if (next < 0)
				{
					next = value.Length;
				}
				if (needsSeparator)
				{
					result.Append(separator);
				}
				string field = value.Substring(close + 1, next - close - 1);
				result.Append(identifier).Append(field);
				int fixedLength;
				needsSeparator = !(identifier.Length >= 2 && FixedLengthIdentifiers.TryGetValue(identifier.Substring(0, 2), out fixedLength)
					&& identifier.Length + field.Length == fixedLength);
				position = next;
			}
			return result.ToString();
		}
	}
}
