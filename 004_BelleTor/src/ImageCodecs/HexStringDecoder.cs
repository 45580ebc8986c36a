using System.Collections;
using System.Text;

namespace ImageCodecs
{
	/// <summary>
	/// Turns character codes of a simple font into text through the glyph names of its
	/// /Differences array (code to name in the code map); codes without a name use the base
	/// encoding (MacRomanEncoding, else WinAnsiEncoding). ReadDestination reads one destination of a
	/// ToUnicode CMap that is given as a glyph name or as a literal string.
	/// </summary>
	internal class HexStringDecoder
	{
		private readonly Hashtable codeMap;
		private readonly Encoding baseEncoding;

		internal HexStringDecoder()
			: this(null, null)
		{
		}

		internal HexStringDecoder(Hashtable codeMap, string encodingName)
		{
			this.codeMap = codeMap;
			baseEncoding = Encoding.GetEncoding(encodingName == "MacRomanEncoding" ? 10000 : 1252);
		}

		/// <summary>
		/// The Unicode value of a glyph name ("A", "eacute", "uni20AC", "u1F600", "a.sc"); a text
		/// that is no glyph name is read as the UTF-16 bytes of a literal string ("\0A" is 0x41).
		/// 0 when neither gives a value.
		/// </summary>
		internal long ReadDestination(string text)
		{
			int value = GetUnicode(text);
			if (value != 0 || text.Length == 0)
			{
				return value;
			}
			long result = 0;
			for (int i = 0; i < text.Length && i < 4; i++)
			{
				result = (result << 8) | (byte)text[i];
			}
			return result;
		}

		internal string Decode(byte[] codes)
		{
			StringBuilder text = new StringBuilder(codes.Length);
			for (int i = 0; i < codes.Length; i++)
			{
				text.Append(Decode(codes[i]));
			}
			return text.ToString();
		}

		internal string Decode(string codes)
		{
			StringBuilder text = new StringBuilder(codes.Length);
			for (int i = 0; i < codes.Length; i++)
			{
				text.Append(Decode((byte)codes[i]));
			}
			return text.ToString();
		}

		internal char Decode(char code)
		{
			return Decode((byte)code);
		}

		internal char Decode(byte code)
		{
			if (codeMap != null && codeMap.ContainsKey((int)code))
			{
				int value = GetUnicode((string)codeMap[(int)code]);
				if (value > 0 && value <= 0xFFFF)
				{
					return (char)value;
				}
			}
			return baseEncoding.GetChars(new byte[] { code })[0];
		}

		private static int GetUnicode(string name)
		{
			int value;
			if (name.Length == 1)
			{
				return name[0];
			}
			if (GlyphNames.TryGetValue(name, out value))
			{
				return value;
			}
			if (name.Length == 7 && name.StartsWith("uni") && TryHex(name.Substring(3), out value))
			{
				return value;
			}
			if (name.Length >= 5 && name.Length <= 7 && name[0] == 'u' && TryHex(name.Substring(1), out value))
			{
				return value;
			}
			int dot = name.IndexOf('.');
			if (dot > 0)
			{
				return GetUnicode(name.Substring(0, dot));
			}
			return 0;
		}

		private static bool TryHex(string digits, out int value)
		{
			return int.TryParse(digits, System.Globalization.NumberStyles.AllowHexSpecifier, null, out value);
		}
	}
}
