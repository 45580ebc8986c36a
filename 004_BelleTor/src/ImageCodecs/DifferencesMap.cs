using System;
using System.Collections.Generic;
using System.Text;

namespace ImageCodecs
{
	/// <summary>
	/// Maps the codes of a font encoded through a CMap (embedded in the font's /Encoding stream, or
	/// a predefined CMap the library holds as a resource) to text. A code the CMap maps to
	/// Unicode (bfchar, bfrange) gives that character; a code it maps to a CID (cidchar,
	/// cidrange) is read through the ToUnicode CMap of the font's character collection
	/// ("Registry-Ordering", resource Registry_Ordering_UCS2) when the library holds it.
	/// </summary>
	internal class DifferencesMap
	{
		private readonly List<KeyValuePair<byte[], byte[]>> codeSpaces = new List<KeyValuePair<byte[], byte[]>>();

		private readonly Dictionary<int, string> unicodes = new Dictionary<int, string>();

		private readonly Dictionary<int, int> cids = new Dictionary<int, int>();

		private readonly Dictionary<int, string> cidUnicodes = new Dictionary<int, string>();

		internal DifferencesMap(string encodingName, string cidSystemInfo, PdfMerging.StreamObject encodingStream)
		{
			byte[] cmap = encodingStream != null ? encodingStream.GetDecodedData() : GetResource(encodingName);
			if (cmap != null)
			{
				Parse(Encoding.ASCII.GetString(cmap), codeSpaces, unicodes, cids);
			}
			byte[] collection = string.IsNullOrEmpty(cidSystemInfo) ? null : GetResource(cidSystemInfo + "-UCS2");
			if (collection != null)
			{
				Dictionary<int, int> unused = new Dictionary<int, int>();
				Parse(Encoding.ASCII.GetString(collection), new List<KeyValuePair<byte[], byte[]>>(), cidUnicodes, unused);
			}
		}

		/// <summary>
		/// A code given as hex digits; null when neither map knows it.
		/// </summary>
		internal char? Decode(string code)
		{
			string text = Lookup(Convert.ToInt32(code, 16));
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return text[0];
		}

		/// <summary>
		/// The text of a string: the codes are split by the CMap's code space ranges, and codes
		/// neither map knows are left out.
		/// </summary>
		internal string Decode(TextSegment segment)
		{
			byte[] bytes = segment.Content;
			if (!segment.LiteralString)
			{
				bytes = FontDecoderBase.HexToBytes(Encoding.ASCII.GetString(bytes));
			}
			StringBuilder text = new StringBuilder();
			int i = 0;
			while (i < bytes.Length)
			{
				int length = CodeLength(bytes, i);
				int code = 0;
				for (int n = 0; n < length && i + n < bytes.Length; n++)
				{
					code = (code << 8) | bytes[i + n];
				}
				i += length;
				text.Append(Lookup(code));
			}
			return text.ToString();
		}

		private string Lookup(int code)
		{
			string text;
			if (unicodes.TryGetValue(code, out text))
			{
				return text;
			}
			int cid;
			if (cids.TryGetValue(code, out cid) && cidUnicodes.TryGetValue(cid, out text))
			{
				return text;
			}
			return null;
		}

		/// <summary>
		/// Bytes of the code starting at offset: the shortest code space range that holds it, two
		/// bytes without ranges.
		/// </summary>
		private int CodeLength(byte[] bytes, int offset)
		{
			if (codeSpaces.Count == 0)
			{
				return 2;
			}
			for (int length = 1; length <= 4 && offset + length <= bytes.Length; length++)
			{
				foreach (KeyValuePair<byte[], byte[]> range in codeSpaces)
				{
					if (range.Key.Length != length)
					{
						continue;
					}
					bool inside = true;
					for (int n = 0; n < length && inside; n++)
					{
						inside = bytes[offset + n] >= range.Key[n] && bytes[offset + n] <= range.Value[n];
					}
					if (inside)
					{
						return length;
					}
				}
			}
			return 1;
		}

		/// <summary>
		/// Predefined CMaps are resources named with '_' for '-' and a leading '_' before a digit.
		/// </summary>
		private static byte[] GetResource(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (char.IsDigit(name[0]))
			{
				name = "_" + name;
			}
			return Graphics.BelleTor.PdfResources.ResourceManager.GetObject(name.Replace('-', '_')) as byte[];
		}

		private static void Parse(string cmap, List<KeyValuePair<byte[], byte[]>> spaces, Dictionary<int, string> toUnicode, Dictionary<int, int> toCid)
		{
			List<string> tokens = Tokenize(cmap);
			string section = null;
			List<string> operands = new List<string>();
			foreach (string token in tokens)
			{
				if (token.StartsWith("begin", StringComparison.Ordinal))
				{
					section = token;
					operands.Clear();
					continue;
				}
				if (token.StartsWith("end", StringComparison.Ordinal))
				{
					section = null;
					continue;
				}
				if (section == null)
				{
					continue;
				}
				operands.Add(token);
				switch (section)
				{
					case "begincodespacerange":
						if (operands.Count == 2)
						{
							spaces.Add(new KeyValuePair<byte[], byte[]>(Hex(operands[0]), Hex(operands[1])));
							operands.Clear();
						}
						break;
					case "beginbfchar":
						if (operands.Count == 2)
						{
							toUnicode[Number(operands[0])] = Text(operands[1]);
							operands.Clear();
						}
						break;
					case "begincidchar":
						if (operands.Count == 2)
						{
							toCid[Number(operands[0])] = Number(operands[1]);
							operands.Clear();
						}
						break;
					case "begincidrange":
						if (operands.Count == 3)
						{
							int low = Number(operands[0]);
							int high = Number(operands[1]);
							int cid = Number(operands[2]);
							for (int code = low; code <= high; code++)
							{
								toCid[code] = cid + code - low;
							}
							operands.Clear();
						}
						break;
					case "beginbfrange":
						if (operands.Count >= 3 && (operands[2] != "[" || operands[operands.Count - 1] == "]"))
						{
							int low = Number(operands[0]);
							int high = Number(operands[1]);
							if (operands[2] == "[")
							{
								for (int code = low; code <= high && 3 + code - low < operands.Count - 1; code++)
								{
									toUnicode[code] = Text(operands[3 + code - low]);
								}
							}
							else
							{
								byte[] first = Hex(operands[2]);
								for (int code = low; code <= high; code++)
								{
									byte[] value = (byte[])first.Clone();
									value[value.Length - 1] = (byte)(value[value.Length - 1] + code - low);
									toUnicode[code] = Encoding.BigEndianUnicode.GetString(value);
								}
							}
							operands.Clear();
						}
						break;
				}
			}
		}

		private static List<string> Tokenize(string cmap)
		{
			List<string> tokens = new List<string>();
			int i = 0;
			while (i < cmap.Length)
			{
				char c = cmap[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
				}
				else if (c == '%')
				{
					while (i < cmap.Length && cmap[i] != '\n' && cmap[i] != '\r')
					{
						i++;
					}
				}
				else if (c == '<' && i + 1 < cmap.Length && cmap[i + 1] != '<')
				{
					int end = cmap.IndexOf('>', i);
					end = end < 0 ? cmap.Length - 1 : end;
					tokens.Add(cmap.Substring(i, end - i + 1));
					i = end + 1;
				}
				else if (c == '[' || c == ']')
				{
					tokens.Add(c.ToString());
					i++;
				}
				else
				{
					int start = i;
					while (i < cmap.Length && !char.IsWhiteSpace(cmap[i]) && cmap[i] != '<' && cmap[i] != '[' && cmap[i] != ']')
					{
						i++;
					}
					if (i == start)
					{
						i++;
					}
					tokens.Add(cmap.Substring(start, i - start));
				}
			}
			return tokens;
		}

		private static byte[] Hex(string token)
		{
			return FontDecoderBase.HexToBytes(token);
		}

		private static int Number(string token)
		{
			if (token.StartsWith("<", StringComparison.Ordinal))
			{
				int value = 0;
				foreach (byte b in Hex(token))
				{
					value = (value << 8) | b;
				}
				return value;
			}
			int number;
			return int.TryParse(token, out number) ? number : 0;
		}

		/// <summary>
		/// The text of a bfchar destination: UTF-16BE hex, or a glyph name that is taken as is.
		/// </summary>
		private static string Text(string token)
		{
			if (token.StartsWith("<", StringComparison.Ordinal))
			{
				return Encoding.BigEndianUnicode.GetString(Hex(token));
			}
			return token.TrimStart('/');
		}
	}
}
