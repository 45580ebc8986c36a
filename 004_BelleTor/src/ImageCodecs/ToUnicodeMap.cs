/*
 * Builds a map from character codes to Unicode out of the text of a CMap stream, then uses it to
 * turn the bytes of a text segment into a string. The constructor parses everything up front: the
 * first codespace block, then every bfrange block and every bfchar block, fill shared state that
 * the decode methods only read. Both decode paths take the code width from the codespace ranges,
 * forced to one byte while isSingleByte is still set. For each code they try multiCharMap, then
 * codeMap, then the caller's font decoder.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ImageCodecs
{
	internal class ToUnicodeMap
	{
		/// <summary>
		/// Indexed by source code, 0 to 65535, and allocated by the first bfchar or bfrange block.
		/// Zero means unmapped, so GetMappedCode treats a code mapped to U+0000 as absent. Targets
		/// with several units store their units' decimal values joined, e.g. &lt;00660069&gt;
		/// becomes 102105.
		/// </summary>
		private long[] codeMap;
		/// <summary>
		/// Raw lines from the codespace block, or null when the stream has none, which makes
		/// GetCodeLength report one byte.
		/// </summary>
		private List<string> codeSpaceRanges;
		/// <summary>
		/// Cleared once a source code wider than two hex digits is seen. While it stays set, both
		/// decoders read one-byte codes whatever the codespace says.
		/// </summary>
		private bool isSingleByte = true;

		/// <summary>
		/// Maps a source code to the raw hex of a destination holding several UTF-16 units.
		/// GetMultiCharString splits that hex back into characters.
		/// </summary>
		private IDictionary<int, string> multiCharMap;

		internal ToUnicodeMap(byte[] data)
		{
			Parse(data);
		}

		/// <summary>
		/// Literal segments hold raw code bytes and hex segments hold ASCII hex digits, so each
		/// needs its own reader.
		/// </summary>
		internal string DecodeString(TextSegment str, FontDecoderBase encodingMap)
		{
			if (str.LiteralString)
			{
				return DecodeLiteral(str.Content, encodingMap);
			}
			return DecodeHex(str.Content, encodingMap);
		}

		private void Parse(byte[] cmapStream)
		{
			// Decoded as ASCII so the keywords and hex tokens can be found with plain string
			// searches.
			string content = Encoding.ASCII.GetString(cmapStream);
			int spaceStart = content.IndexOf("begincodespacerange");
			int spaceEnd = content.IndexOf("endcodespacerange");
			// Only the first codespace block is read.
			if (spaceStart != -1 && spaceEnd != -1)
			{
				ParseCodeSpaceRange(content, spaceStart, spaceEnd);
			}
			int rangeStart = -1;
			int rangeEnd = -1;
			// Begin and end markers are searched independently, each from one past its last hit,
			// so the nth begin is paired with the nth end. The loop stops when no further begin
			// marker is found.
			do
			{
				rangeStart = content.IndexOf("beginbfrange", rangeStart + 1);
				rangeEnd = content.IndexOf("endbfrange", rangeEnd + 1);
				if (rangeStart != -1 && rangeEnd != -1)
				{
					ParseBfRange(rangeStart, rangeEnd, content);
				}
			}
			while (rangeStart != -1);
			int charStart = -1;
			int charEnd = -1;
			// bfchar blocks are parsed after bfrange blocks, so a code listed in both keeps its
			// bfchar value in codeMap.
			do
			{
				charStart = content.IndexOf("beginbfchar", charStart + 1);
				charEnd = content.IndexOf("endbfchar", charEnd + 1);
				if (charStart != -1 && charEnd != -1)
				{
					ParseBfChar(charStart, charEnd, content);
				}
			}
			while (charStart != -1);
		}

		private void ParseCodeSpaceRange(string content, int start, int end)
		{
			if (codeSpaceRanges == null)
			{
				codeSpaceRanges = new List<string>();
			}
			// 19 is the length of begincodespacerange. Each line is kept unparsed for
			// GetCodeLength.
			foreach (string line in content.Substring(start + 19, end - (start + 19)).Trim().Split('\n'))
			{
				codeSpaceRanges.Add(line);
			}
		}

		private void ParseBfChar(int start, int end, string content)
		{
			// 11 skips beginbfchar, and the extra -1 drops the character just before endbfchar.
			string section = content.Substring(start + 11, end - (start + 11) - 1);
			if (section == string.Empty)
			{
				return;
			}
			section = section.Trim();
			List<string> entries = SplitCharEntries(section);
			if (codeMap == null)
			{
				codeMap = new long[65536];
			}
			for (int i = 0; i < entries.Count; i++)
			{
				entries[i] = entries[i].Trim();
				string[] parts = SplitCharEntry(entries[i]);
				string source = parts[0].Substring(1, parts[0].Length - 2);
				// More than two hex digits means multi-byte codes. The one exception is a final
				// entry starting with 00, such as <0041>, which leaves the flag set.
				if (source.Length > 2)
				{
					if (i == entries.Count - 1 && isSingleByte)
					{
						if (source[0] != '0' || source[1] != '0')
						{
							isSingleByte = false;
						}
					}
					else
					{
						isSingleByte = false;
					}
				}
				if (parts.Length < 2)
				{
					continue;
				}
				int code = Convert.ToInt32(source, 16);
				long value = 0L;
				if (parts[1].StartsWith("<"))
				{
					// Removes the first '<' and the '>', so <0041> gives 0041.
					string str = parts[1].Remove(parts[1].IndexOf('<'), 1).Remove(parts[1].IndexOf('>') - 1, 1);
					// Up to four hex digits is one unit and is stored directly. Longer targets are
					// cut into four-digit units.
					if (str.Length < 5)
					{
						value = Convert.ToInt64(str, 16);
					}
					else
					{
						if (multiCharMap == null)
						{
							multiCharMap = new Dictionary<int, string>();
						}
						// A first unit above 0xD800 skips the entry, so the code stays unmapped.
						if (Convert.ToInt32(str.Substring(0, 4), 16) > 55296)
						{
							continue;
						}
						// Unit values are joined as decimal text: 00660069 gives 102 then 105, so
						// value is 102105. The raw hex goes to multiCharMap, which the decoders
						// check before codeMap.
						string text = Convert.ToInt32(str.Substring(0, 4), 16).ToString() + Convert.ToInt32(str.Substring(4, 4), 16);
						if (str.Length > 8)
						{
							text += Convert.ToInt32(str.Substring(8, 4), 16);
						}
						if (str.Length > 13)
						{
							text += Convert.ToInt32(str.Substring(12, 4), 16);
						}
						multiCharMap.Add(code, str);
						value = Convert.ToInt64(text);
					}
				}
				else if (parts[1].StartsWith("/") || parts[1].StartsWith("("))
				{
					// Named or parenthesized destinations are turned into one value by
					// ReadDestination.
					HexStringDecoder decoder = new HexStringDecoder();
					if (parts[1].StartsWith("("))
					{
						value = decoder.ReadDestination(parts[1].Substring(1, parts[1].LastIndexOf(")") - 1));
					}
					else
					{
						value = decoder.ReadDestination(parts[1].Substring(1));
					}
				}
				else
				{
					// Any other destination is read as a decimal number.
					value = Convert.ToInt64(parts[1]);
				}
				codeMap[code] = value;
			}
		}

		private void ParseBfRange(int start, int end, string content)
		{
			HexStringDecoder decoder = null;
			if (codeMap == null)
			{
				codeMap = new long[65536];
			}
			// 12 skips beginbfrange. NormalizeRangeSection returns null for an empty or
			// one-character section, which ends the block here.
			string section = content.Substring(start + 12, end - (start + 12));
			section = section.Trim();
			section = NormalizeRangeSection(section);
			if (section == null)
			{
				return;
			}
			// Falls back to carriage returns when splitting on newlines gives a single line.
			string[] lines = section.Split('\n');
			if (lines == null || lines.Length == 1)
			{
				lines = section.Split('\r');
			}
			for (int index = 0; index < lines.Length; index++)
			{
				lines[index] = lines[index].Trim();
				string[] parts = null;
				// Lines with spaces and no array are split on spaces. Otherwise the three tokens
				// are cut apart by their closing brackets: <01><03>[<0041><0042><0043>] gives
				// <01>, <03> and the array.
				if (lines[index].Contains(" ") && !lines[index].Contains("["))
				{
					parts = lines[index].Split(' ');
				}
				else
				{
					parts = new string[3];
					string line = lines[index].Trim();
					string opening = line.Substring(0, 1);
					char closing = ' ';
					if (opening == "(")
					{
						closing = ')';
					}
					else if (opening == "<")
					{
						closing = '>';
					}
					parts[0] = line.Substring(0, line.IndexOf(closing) + 1);
					if (parts[0].Length > 4)
					{
						isSingleByte = false;
					}
					int position = line.IndexOf(closing) + 1;
					parts[1] = line.Substring(position, line.IndexOf(closing, position) + 1 - position);
					position = line.IndexOf(closing, line.IndexOf(closing) + 1) + 1;
					parts[2] = line.Substring(position);
				}
				if (parts.Length > 1)
				{
					for (int i = 0; i < parts.Length; i++)
					{
						parts[i] = parts[i].Trim();
					}
					// A source token longer than four characters, such as <0041>, means two-byte
					// codes.
					if (parts[0].Length > 4)
					{
						isSingleByte = false;
					}
					string lowHex = parts[0].Remove(parts[0].IndexOf('<'), 1).Remove(parts[0].IndexOf('>') - 1, 1);
					string highHex = parts[1].Remove(parts[1].IndexOf('<'), 1).Remove(parts[1].IndexOf('>') - 1, 1);
					int low = Convert.ToInt32(lowHex, 16);
					int high = Convert.ToInt32(highHex, 16);
					parts[2] = parts[2].Trim();
					// Each code from low to high takes the next array element in order.
					if (parts[2].StartsWith("["))
					{
						string[] targets = null;
						if (parts[2].Contains(" "))
						{
							targets = parts[2].Remove(parts[2].IndexOf('['), 1).Remove(parts[2].IndexOf(']') - 1, 1).Trim()
								.Split(' ');
						}
						else
						{
							// Without spaces, the elements are separated by inserting a space
							// after every '>' except the last one.
							string joined = parts[2].Remove(parts[2].IndexOf('['), 1).Remove(parts[2].IndexOf(']') - 1, 1);
							for (int j = 0; j < joined.Length; j++)
							{
								if (joined[j] == '>' && j != joined.Length - 1)
								{
									joined = joined.Insert(j + 1, " ");
								}
							}
							targets = joined.Split(' ');
						}
						int targetIndex = 0;
						for (int k = low; k <= high; k++)
						{
							int key = k;
							// The first four hex digits become the decimal key text. A longer
							// element whose first unit is below 0xD800 also appends one further
							// unit, and its raw hex is recorded in multiCharMap.
							string unicode = Convert.ToInt32(targets[targetIndex].Substring(1, 4), 16).ToString();
							if (targets[targetIndex].Length > 6 && Convert.ToInt32(targets[targetIndex].Substring(1, 4), 16) < 55296)
							{
								if (multiCharMap == null)
								{
									multiCharMap = new Dictionary<int, string>();
								}
								if (targets[targetIndex].Length > 6 && targets[targetIndex].Length < 11)
								{
									unicode += Convert.ToInt32(targets[targetIndex].Substring(5, 4), 16);
								}
								else if (targets[targetIndex].Length > 10)
								{
									unicode += Convert.ToInt32(targets[targetIndex].Substring(9, 4), 16);
								}
								multiCharMap.Add(key, targets[targetIndex].Substring(1, targets[targetIndex].Length - 2));
							}
							codeMap[key] = Convert.ToInt64(unicode);
							targetIndex++;
						}
					}
					else if (parts[2].StartsWith("<"))
					{
						// A hex start value is incremented per code: <20> <22> <0041> maps 0x20,
						// 0x21 and 0x22 to 0x41, 0x42 and 0x43.
						long value = Convert.ToInt64(parts[2].Remove(parts[2].IndexOf('<'), 1).Remove(parts[2].IndexOf('>') - 1, 1), 16);
						for (int l = low; l <= high; l++)
						{
							int key2 = l;
							codeMap[key2] = value;
							value++;
						}
					}
					else if (parts[2].StartsWith("/") || parts[2].StartsWith("("))
					{
						// A named or parenthesized destination gives one value shared by every
						// code in the range, with no increment.
						decoder = decoder == null ? new HexStringDecoder() : decoder;
						long value = (parts[2].StartsWith("/") ? decoder.ReadDestination(parts[2].Substring(1)) : decoder.ReadDestination(parts[2].Substring(1, parts[2].LastIndexOf(")") - 1)));
						for (int m = low; m <= high; m++)
						{
							int key3 = m;
							codeMap[key3] = value;
						}
					}
					else
					{
						// A decimal start value is incremented per code, the same as the hex case.
						long value = Convert.ToInt64(parts[2]);
						for (int n = low; n <= high; n++)
						{
							int key4 = n;
							codeMap[key4] = value;
							value++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Splits an entry at its first '&gt;' into the source token and the destination. Spaces
		/// are removed from the destination, and the result always has two elements.
		/// </summary>
		private string[] SplitCharEntry(string s)
		{
			string[] array = new string[2];
			array[0] = s.Substring(0, s.IndexOf('>') + 1);
			array[1] = s.Substring(s.IndexOf('>') + 1).Trim();
			array[1] = array[1].Replace(" ", string.Empty);
			return array;
		}

		/// <summary>
		/// Copies the section, dropping spaces and line breaks inside each &lt;...&gt; or [...]
		/// token while keeping those between tokens. This leaves each token as one unbroken item on
		/// its line. The loop stops one character before the end, and an empty or one-character
		/// section yields null.
		/// </summary>
		private string NormalizeRangeSection(string section)
		{
			int position = 0;
			string result = null;
			while (position < section.Length - 1)
			{
				char current = section[position];
				char closing = ' ';
				if (current == '<')
				{
					closing = '>';
				}
				else if (current == '[')
				{
					closing = ']';
				}
				if (closing != ' ')
				{
					for (; section[position] != closing; position++)
					{
						if (section[position] != '\n' && section[position] != '\r' && section[position] != ' ')
						{
							result += section[position];
						}
					}
					if (section[position] == closing)
					{
						result += section[position];
						position++;
					}
				}
				else if (current == '/' && section[position + 1] == ' ' && section[position + 1] == '\r' && section[2] == '\n')
				{
					position++;
				}
				else
				{
					result += section[position];
					position++;
				}
			}
			return result;
		}

		/// <summary>
		/// Each group of codeLength raw bytes becomes a hex code. That code is looked up in
		/// multiCharMap when it exists, then in codeMap, then in the font decoder using the group's
		/// first byte.
		/// </summary>
		private string DecodeLiteral(byte[] arr, FontDecoderBase encodingDifference)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string text = null;
			int codeLength = GetCodeLength();
			if (codeLength > 1 && isSingleByte)
			{
				codeLength = 1;
			}
			// A code length of 4 matches no case and returns an empty string.
			switch (codeLength)
			{
			case 1:
				if (multiCharMap == null)
				{
					for (int j = 0; j < arr.Length; j++)
					{
						if (GetMappedCode(arr[j]).HasValue)
						{
							stringBuilder.Append((char)GetMappedCode(arr[j]).Value);
						}
						else if (encodingDifference.GetUnicode(arr[j]).HasValue)
						{
							stringBuilder.Append((object)encodingDifference.GetUnicode(arr[j]));
						}
					}
				}
				else
				{
					for (int k = 0; k < arr.Length; k++)
					{
						text = arr[k].ToString("X2");
						if (multiCharMap.ContainsKey(arr[k]))
						{
							stringBuilder.Append(GetMultiCharString(text));
						}
						else if (GetMappedCode(arr[k]).HasValue)
						{
							stringBuilder.Append((char)GetMappedCode(arr[k]).Value);
						}
						else if (encodingDifference.GetUnicode(arr[k]).HasValue)
						{
							stringBuilder.Append((object)encodingDifference.GetUnicode(arr[k]));
						}
					}
				}
				break;
			case 2:
				if (multiCharMap == null)
				{
					for (int l = 0; l < arr.Length; l += 2)
					{
						// An odd trailing byte forms a one-byte code on its own.
						text = ((l + 1 >= arr.Length) ? arr[l].ToString("X2") : (arr[l].ToString("X2") + arr[l + 1].ToString("X2")));
						int code = HexToInt(text);
						if (GetMappedCode(code).HasValue)
						{
							stringBuilder.Append((char)GetMappedCode(code).Value);
						}
						else if (encodingDifference.GetUnicode(arr[l]).HasValue)
						{
							stringBuilder.Append((object)encodingDifference.GetUnicode(arr[l]));
							// After a font-decoder fallback only the first byte is used up: l--
							// plus the loop's +2 moves on by one. A group matched nowhere is
							// dropped with all its bytes.
							l--;
						}
					}
				}
				else
				{
					for (int m = 0; m < arr.Length; m += 2)
					{
						text = ((m + 1 >= arr.Length) ? arr[m].ToString("X2") : (arr[m].ToString("X2") + arr[m + 1].ToString("X2")));
						int code = HexToInt(text);
						if (multiCharMap.ContainsKey(code))
						{
							stringBuilder.Append(GetMultiCharString(text));
						}
						else if (GetMappedCode(code).HasValue)
						{
							stringBuilder.Append((char)GetMappedCode(code).Value);
						}
						else if (encodingDifference.GetUnicode(arr[m]).HasValue)
						{
							stringBuilder.Append((object)encodingDifference.GetUnicode(arr[m]));
							m--;
						}
					}
				}
				break;
			case 3:
				if (multiCharMap == null)
				{
					for (int n = 0; n < arr.Length; n += 3)
					{
						text = arr[n].ToString("X2") + arr[n + 1].ToString("X2") + arr[n + 2].ToString("X2");
						int code = HexToInt(text);
						if (GetMappedCode(code).HasValue)
						{
							stringBuilder.Append((char)GetMappedCode(code).Value);
						}
						else if (encodingDifference.GetUnicode(arr[n]).HasValue)
						{
							stringBuilder.Append((object)encodingDifference.GetUnicode(arr[n]));
							// n -= 2 together with the +3 step moves on by one byte after a
							// single-byte fallback.
							n -= 2;
						}
					}
				}
				else
				{
					for (int i = 0; i < arr.Length; i += 3)
					{
						text = arr[i].ToString("X2") + arr[i + 1].ToString("X2") + arr[i + 2].ToString("X2");
						int code = HexToInt(text);
						if (multiCharMap.ContainsKey(code))
						{
							stringBuilder.Append(GetMultiCharString(text));
						}
						else if (GetMappedCode(code).HasValue)
						{
							stringBuilder.Append((char)GetMappedCode(code).Value);
						}
						else if (encodingDifference.GetUnicode(arr[i]).HasValue)
						{
							stringBuilder.Append((object)encodingDifference.GetUnicode(arr[i]));
							i -= 2;
						}
					}
				}
				break;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Returns the smallest byte width among the codespace upper bounds, starting from 4. For
		/// example, &lt;0000&gt; &lt;FFFF&gt; has four hex digits, giving 2.
		/// </summary>
		private int GetCodeLength()
		{
			int length = 4;
			if (codeSpaceRanges == null)
			{
				return 1;
			}
			foreach (string item in codeSpaceRanges)
			{
				string[] parts = null;
				string bound = null;
				if (item.Contains(" "))
				{
					parts = item.Split(' ');
					bound = parts[1].Remove(parts[1].IndexOf('<'), 1).Remove(parts[1].IndexOf('>') - 1, 1).Trim();
				}
				else
				{
					// Without a space, the bound is taken from just after the first '>' and its
					// following '<', dropping the final character: <00><FF> gives FF.
					int position = item.IndexOf('>');
					bound = item.Substring(position + 2, item.Length - position - 3);
				}
				if (bound.Length / 2 < length)
				{
					length = bound.Length / 2;
				}
			}
			return length;
		}

		/// <summary>
		/// arr holds ASCII hex digits, so a two-byte code spans four elements and a one-byte code
		/// spans two. The font decoder is given the hex text, and a code matched nowhere becomes a
		/// space.
		/// </summary>
		private string DecodeHex(byte[] arr, FontDecoderBase remap)
		{
			string text = string.Empty;
			StringBuilder stringBuilder = new StringBuilder();
			int codeLength = GetCodeLength();
			if (codeLength > 1 && isSingleByte)
			{
				codeLength = 1;
			}
			if (multiCharMap == null)
			{
				if (codeLength != 1)
				{
					for (int i = 0; i < arr.Length; i += 4)
					{
						text = BytesToString(arr, i, 4);
						int code = HexToInt(text);
						if (GetMappedCode(code).HasValue)
						{
							stringBuilder.Append((char)GetMappedCode(code).Value);
						}
						else if (remap.GetUnicode(text).HasValue)
						{
							stringBuilder.Append((object)remap.GetUnicode(text));
						}
						else
						{
							stringBuilder.Append(' ');
						}
					}
				}
				else
				{
					for (int j = 0; j < arr.Length; j += 2)
					{
						text = BytesToString(arr, j, 2);
						int code = HexToInt(text);
						if (GetMappedCode(code).HasValue)
						{
							stringBuilder.Append((char)GetMappedCode(code).Value);
						}
						else if (remap.GetUnicode(text).HasValue)
						{
							stringBuilder.Append((object)remap.GetUnicode(text));
						}
						else
						{
							stringBuilder.Append(' ');
						}
					}
				}
			}
			else if (codeLength != 1)
			{
				for (int k = 0; k < arr.Length; k += 4)
				{
					text = BytesToString(arr, k, 4);
					int code = HexToInt(text);
					if (multiCharMap.ContainsKey(code))
					{
						stringBuilder.Append(GetMultiCharString(text));
					}
					else if (GetMappedCode(code).HasValue)
					{
						stringBuilder.Append((char)GetMappedCode(code).Value);
					}
					else if (remap.GetUnicode(text).HasValue)
					{
						stringBuilder.Append((object)remap.GetUnicode(text));
					}
					else
					{
						stringBuilder.Append(' ');
					}
				}
			}
			else
			{
				for (int l = 0; l < arr.Length; l += 2)
				{
					text = BytesToString(arr, l, 2);
					int code = HexToInt(text);
					if (multiCharMap.ContainsKey(code))
					{
						stringBuilder.Append(GetMultiCharString(text));
					}
					else if (GetMappedCode(code).HasValue)
					{
						stringBuilder.Append((char)GetMappedCode(code).Value);
					}
					else if (remap.GetUnicode(text).HasValue)
					{
						stringBuilder.Append((object)remap.GetUnicode(text));
					}
					else
					{
						stringBuilder.Append(' ');
					}
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The stored long is narrowed to int here, and callers narrow it again to char.
		/// </summary>
		private int? GetMappedCode(int code)
		{
			if (codeMap != null && codeMap[code] != 0)
			{
				return (int)codeMap[code];
			}
			return null;
		}

		/// <summary>
		/// The first four hex digits make one char. When the hex has 5 to 8 digits, the rest makes
		/// one more char; with 9 to 12 digits, two more four-digit chars follow. For example,
		/// 00660069 gives "fi".
		/// </summary>
		private string GetMultiCharString(string hexcode)
		{
			string text = null;
			string mapped = multiCharMap[Convert.ToInt32(hexcode, 16)];
			text = text + (char)Convert.ToInt32(mapped.Substring(0, 4), 16) + string.Empty;
			if (mapped.Length > 4 && mapped.Length < 9)
			{
				return text + (char)Convert.ToInt32(mapped.Substring(4), 16) + string.Empty;
			}
			if (mapped.Length > 8 && mapped.Length < 13)
			{
				text = text + (char)Convert.ToInt32(mapped.Substring(4, 4), 16) + string.Empty;
				text = text + (char)Convert.ToInt32(mapped.Substring(8), 16) + string.Empty;
			}
			return text;
		}

		/// <summary>
		/// Widens each byte to a char, so ASCII hex digits come back as hex text.
		/// </summary>
		private string BytesToString(byte[] arr, int offset, int length)
		{
			int position = 0;
			char[] chars = new char[length];
			for (int i = offset; i < offset + length; i++)
			{
				chars[position] = (char)arr[i];
				position++;
			}
			return new string(chars);
		}

		private int HexToInt(string code)
		{
			return Convert.ToInt32(code, 16);
		}

		/// <summary>
		/// Cuts the block after every second '&gt;', because each entry holds a source token and a
		/// destination token. For example, &lt;01&gt; &lt;0041&gt;\n&lt;02&gt; &lt;0042&gt; gives
		/// two entries, and the second keeps its leading newline until the caller trims it.
		/// </summary>
		private List<string> SplitCharEntries(string entryString)
		{
			List<string> list = new List<string>();
			int closingCount = 0;
			int entryStart = 0;
			for (int i = 0; i < entryString.Length; i++)
			{
				if (entryString[i] == '>')
				{
					closingCount++;
					if (closingCount % 2 == 0)
					{
						list.Add(entryString.Substring(entryStart, i + 1 - entryStart));
						entryStart = i + 1;
					}
				}
			}
			return list;
		}
	}
}
