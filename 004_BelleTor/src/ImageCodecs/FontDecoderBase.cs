using System;
using System.Collections.Generic;
using System.Text;

namespace ImageCodecs
{
	/// <summary>
	/// Base of the decoders that turn the bytes of a page's text strings back into text, one per
	/// kind of font (SimpleFontDecoder, TypeOneFontDecoder); ToUnicodeMap asks it for codes its
	/// own map lacks. It holds the string handling they share: the delimiters, literal escapes,
	/// hex strings and the MacRoman code page.
	/// </summary>
	internal abstract class FontDecoderBase
	{
		internal const string WinAnsiEncodingName = "WinAnsiEncoding";

		internal const string MacRomanEncodingName = "MacRomanEncoding";

		private const int MacRomanCodePage = 10000;

		internal abstract string DecodeText(TextSegment segment);

		/// <summary>
		/// The character of a one-byte code, or null when the font maps none.
		/// </summary>
		internal abstract char? GetUnicode(byte code);

		/// <summary>
		/// The character of a code given as hex digits, or null when the font maps none.
		/// </summary>
		internal virtual int? GetUnicode(string code)
		{
			return null;
		}

		internal virtual bool IsSingleByteEncoding
		{
			get { return false; }
		}

		internal virtual bool IsUnicoded
		{
			get { return false; }
		}

		/// <summary>
		/// The font whose metrics stand for the page font when none was loaded for it.
		/// </summary>
		internal virtual Graphics.BelleTor.PdfFont FontObject
		{
			get { return Graphics.BelleTor.PdfFont.Helvetica; }
		}

		/// <summary>
		/// The string's bytes without its delimiters: "(...)" or "&lt;...&gt;", and for a hex
		/// string without white space too.
		/// </summary>
		internal byte[] NormalizeContent(byte[] content)
		{
			if (content == null || content.Length < 2)
			{
				return content ?? new byte[0];
			}
			if (content[0] == '(' && content[content.Length - 1] == ')')
			{
				byte[] inner = new byte[content.Length - 2];
				Array.Copy(content, 1, inner, 0, inner.Length);
				return inner;
			}
			if (content[0] == '<' && content[content.Length - 1] == '>')
			{
				List<byte> digits = new List<byte>(content.Length);
				for (int i = 1; i < content.Length - 1; i++)
				{
					if (!IsWhiteSpace(content[i]))
					{
						digits.Add(content[i]);
					}
				}
				return digits.ToArray();
			}
			return content;
		}

		/// <summary>
		/// Resolves the escapes of a literal string: \n \r \t \b \f \( \) \\, octal \ddd, and a
		/// backslash before an end of line, which joins the lines.
		/// </summary>
		internal byte[] UnescapeLiteral(byte[] bytes)
		{
			List<byte> result = new List<byte>(bytes.Length);
			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				if (b != '\\' || i + 1 >= bytes.Length)
				{
					result.Add(b);
					continue;
				}
				byte next = bytes[++i];
				switch (next)
				{
					case (byte)'n': result.Add(10); break;
					case (byte)'r': result.Add(13); break;
					case (byte)'t': result.Add(9); break;
					case (byte)'b': result.Add(8); break;
					case (byte)'f': result.Add(12); break;
					case 13:
						if (i + 1 < bytes.Length && bytes[i + 1] == 10)
						{
							i++;
						}
						break;
					case 10:
						break;
					default:
						if (next >= '0' && next <= '7')
						{
							int value = next - '0';
							for (int n = 0; n < 2 && i + 1 < bytes.Length && bytes[i + 1] >= '0' && bytes[i + 1] <= '7'; n++)
							{
								value = value * 8 + (bytes[++i] - '0');
							}
							result.Add((byte)value);
						}
						else
						{
							// \( \) \\ and an unknown escape give the character itself.
							result.Add(next);
						}
						break;
				}
			}
			return result.ToArray();
		}

		internal string DecodeMacRoman(byte[] bytes)
		{
			return TextLayout.EncodingCatalog.GetEncoding(MacRomanCodePage).GetString(bytes);
		}

		/// <summary>
		/// A hex string (delimiters and white space allowed) read as MacRoman.
		/// </summary>
		internal string DecodeMacRoman(string hex)
		{
			return DecodeMacRoman(HexToBytes(hex));
		}

		/// <summary>
		/// A hex string (delimiters and white space allowed) read as code page 1252.
		/// </summary>
		internal string DecodeHexString(string hex)
		{
			return TextLayout.EncodingCatalog.GetEncoding(1252).GetString(HexToBytes(hex));
		}

		/// <summary>
		/// Pairs of hex digits to bytes; an odd last digit counts as followed by 0, as in PDF.
		/// </summary>
		internal static byte[] HexToBytes(string hex)
		{
			StringBuilder digits = new StringBuilder(hex.Length);
			foreach (char c in hex)
			{
				if (Uri.IsHexDigit(c))
				{
					digits.Append(c);
				}
			}
			if (digits.Length % 2 != 0)
			{
				digits.Append('0');
			}
			byte[] bytes = new byte[digits.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = Convert.ToByte(digits.ToString(2 * i, 2), 16);
			}
			return bytes;
		}

		private static bool IsWhiteSpace(byte b)
		{
			return b == 32 || b == 9 || b == 10 || b == 12 || b == 13 || b == 0;
		}
	}
}
