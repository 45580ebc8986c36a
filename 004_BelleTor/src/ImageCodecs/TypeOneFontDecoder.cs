/*
 * Decodes the strings drawn with a simple PDF font. ReadFontDictionary walks the font dictionary
 * once: it sets the single-byte and to-Unicode flags, builds a table from any Differences array,
 * and looks up an installed font by its base name. DecodeText and GetUnicode read that state, so
 * ReadFontDictionary must run first. DecodeText uses the differences decoder for a single-byte
 * font that has one, and the to-Unicode map when present. In every other case it uses code page
 * 1252 for literal strings or hex parsing for hex strings.
 */
namespace ImageCodecs
{
	internal class TypeOneFontDecoder : FontDecoderBase
	{
		private bool isSingleByte;

		private bool isUnicoded;

		private bool hasDifferences;

		private HexStringDecoder hexDecoder;

		private ToUnicodeMap toUnicodeMap;

		private Graphics.BelleTor.PdfFont fontObject;

		private string encodingName;

		internal void ReadFontDictionary(PdfMerging.EntryNode entry)
		{
			PdfMerging.PdfDictionary fontDictionary = null;
			if (entry.Value.PdfObjectType == PdfMerging.PdfObjectKind.IndirectObject)
			{
				fontDictionary = (PdfMerging.PdfDictionary)entry.Value.Resolve();
			}
			else if (entry.Value.PdfObjectType == PdfMerging.PdfObjectKind.Dictionary)
			{
				fontDictionary = (PdfMerging.PdfDictionary)entry.Value;
			}
			PdfMerging.EntryNode head = fontDictionary.Head;
			PdfMerging.PdfDictionary encodingDictionary = null;
			PdfMerging.PdfDictionary secondaryDictionary = null;
			string baseFont = null;
			bool done = false;
			PdfMerging.PdfDictionary toUnicode = null;
			while (head != null)
			{
				switch ((uint)head.Key.GetObjectNumber())
				{
				case 42320626u:
					if (head.Value.PdfObjectType == PdfMerging.PdfObjectKind.Name)
					{
						baseFont = ((PdfMerging.NameObjectBase)head.Value).GetName();
						// Here the base font name, not the dictionary, drives the font lookup.
						this.LoadFontObject(baseFont);
					}
					break;
				case 95985731u:
					if (head.Value.PdfObjectType == PdfMerging.PdfObjectKind.Name)
					{
						this.encodingName = ((PdfMerging.NameObjectBase)head.Value).GetName();
						// A single-byte encoding name ends the walk, so later entries, including a
						// to-Unicode stream, are never read.
						if (this.encodingName.Equals(WinAnsiEncodingName) || this.encodingName.Equals(MacRomanEncodingName))
						{
							this.isSingleByte = true;
							done = true;
						}
					}
					else
					{
						PdfMerging.PdfObject2 resolved = head.Value.Resolve();
						if (resolved.PdfObjectType == PdfMerging.PdfObjectKind.Dictionary)
						{
							encodingDictionary = (PdfMerging.PdfDictionary)resolved;
							if (encodingDictionary != null)
							{
								this.ReadEncodingDictionary(encodingDictionary);
							}
						}
						else if (resolved.PdfObjectType == PdfMerging.PdfObjectKind.Name)
						{
							this.encodingName = ((PdfMerging.NameObjectBase)resolved).GetName();
							if (this.encodingName.Equals(WinAnsiEncodingName) || this.encodingName.Equals(MacRomanEncodingName))
							{
								this.isSingleByte = true;
								done = true;
							}
						}
					}
					break;
				case 598973023u:
					secondaryDictionary = (PdfMerging.PdfDictionary)head.Value.Resolve();
					if (secondaryDictionary != null)
					{
						this.ReadEncodingDictionary(secondaryDictionary);
					}
					break;
				case 338928268u:
					if (head.Value.PdfObjectType == PdfMerging.PdfObjectKind.IndirectObject)
					{
						toUnicode = (PdfMerging.PdfDictionary)head.Value.Resolve();
						// An indirect to-Unicode stream clears the single-byte flag, so DecodeText
						// takes the map path.
						this.isUnicoded = true;
						this.isSingleByte = false;
						this.toUnicodeMap = new ToUnicodeMap(((PdfMerging.StreamObject)toUnicode).GetRawData());
					}
					break;
				}
				if (done)
				{
					break;
				}
				head = head.Next;
			}
		}

		internal override string DecodeText(TextSegment segment)
		{
			global::System.Text.Encoding encoding = TextLayout.EncodingCatalog.GetEncoding(1252);
			byte[] bytes = this.NormalizeContent(segment.Content);
			int kind = 1;
			if (segment.LiteralString)
			{
				kind = 0;
				bytes = this.UnescapeLiteral(bytes);
			}
			string result;
			// A single-byte font without differences falls through to the shared path below. So
			// does a font that is neither single-byte nor to-Unicode.
			if (this.isSingleByte && !this.isUnicoded)
			{
				if (this.hasDifferences)
				{
					if (kind == 0)
					{
						result = this.hexDecoder.Decode(bytes);
						return result;
					}
					result = this.hexDecoder.Decode(encoding.GetString(segment.Content));
					return result;
				}
			}
			else
			{
				if (this.isUnicoded)
				{
					segment.Content = bytes;
					result = this.toUnicodeMap.DecodeString(segment, this);
					return result;
				}
			}
			// Literal strings decode their unescaped bytes through code page 1252. Hex strings
			// pass the original content, as 1252 text, to DecodeHexString.
			if (kind == 0)
			{
				result = encoding.GetString(bytes);
			}
			else
			{
				result = this.DecodeHexString(encoding.GetString(segment.Content));
			}
			return result;
		}

		/// <summary>
		/// Without a differences table, the byte is returned as the same char value, so 0x41 gives
		/// 'A'. A null result never occurs here.
		/// </summary>
		internal override char? GetUnicode(byte code)
		{
			if (this.hasDifferences)
			{
				return new char?(this.hexDecoder.Decode(code));
			}
			return new char?((char)code);
		}

		/// <summary>
		/// Reads the encoding name under the single-byte rule and turns a Differences array into a
		/// code-to-name table. The hex decoder is built from that table.
		/// </summary>
		private void ReadEncodingDictionary(PdfMerging.PdfDictionary dictionary)
		{
			PdfMerging.EntryNode head = dictionary.Head;
			PdfMerging.PdfArray differences = null;
			global::System.Collections.Hashtable codeMap = null;
			while (head != null)
			{
				uint key = (uint)head.Key.GetObjectNumber();
				if (key == 738839499u)
				{
					if (head.Value.PdfObjectType == PdfMerging.PdfObjectKind.Name)
					{
						this.encodingName = ((PdfMerging.NameObjectBase)head.Value).GetName();
						if (this.encodingName.Equals(WinAnsiEncodingName) || this.encodingName.Equals(MacRomanEncodingName))
						{
							this.isSingleByte = true;
						}
					}
				}
				else if (key == 909148531u)
				{
					if (codeMap == null)
					{
						codeMap = new global::System.Collections.Hashtable();
					}
					// The array alternates start codes with runs of names: a number sets the code
					// for the next name, and each further name takes the following code. For
					// example, [10 /a /b 20 /c] maps 10 to a, 11 to b and 20 to c.
					differences = (PdfMerging.PdfArray)head.Value.Resolve();
					this.hasDifferences = true;
					int i = 0;
					int code = 0;
					while (i < differences.Length)
					{
						if (differences[i].PdfObjectType == PdfMerging.PdfObjectKind.Number)
						{
							// Hashtable.Add throws when a key is already present, so a code listed
							// twice ends the read with an exception.
							codeMap.Add(((PdfMerging.NumberObjectBase)differences[i]).GetIntValue(), ((PdfMerging.NameObjectBase)differences[i + 1]).GetName());
							code = ((PdfMerging.NumberObjectBase)differences[i]).GetIntValue();
							i += 2;
						}
						else
						{
							codeMap.Add(code + 1, ((PdfMerging.NameObjectBase)differences[i]).GetName());
							code++;
							i++;
						}
					}
					// Having differences marks the font single-byte, whatever its encoding name
					// is.
					this.isSingleByte = true;
				}
				head = head.Next;
			}
			// The decoder is built after the loop, so it gets the encoding name even when that key
			// comes after the differences.
			if (codeMap != null)
			{
				this.hexDecoder = new HexStringDecoder(codeMap, this.encodingName);
			}
		}

		/// <summary>
		/// A prefix before '+' is removed when the '+' is at index 2 or later. Commas and hyphens
		/// are then dropped, so "ABCDEF+Arial-Bold" becomes "ArialBold".
		/// </summary>
		private void LoadFontObject(string fontName)
		{
			if (fontName.IndexOf('+') > 1)
			{
				fontName = fontName.Substring(fontName.IndexOf('+') + 1);
			}
			fontName = fontName.Replace(",", string.Empty);
			fontName = fontName.Replace("-", string.Empty);
			this.fontObject = TextLayout.FontRegistry.FindFontByPostScriptName(fontName, false);
		}

		internal override bool IsSingleByteEncoding
		{
			get
			{
				return this.isSingleByte;
			}
		}

		internal override bool IsUnicoded
		{
			get
			{
				return this.isUnicoded;
			}
		}

		/// <summary>
		/// Falls back to the base class font when no installed font matched the base font name.
		/// </summary>
		internal override Graphics.BelleTor.PdfFont FontObject
		{
			get
			{
				Graphics.BelleTor.PdfFont font;
				if (this.fontObject != null)
				{
					font = this.fontObject;
				}
				else
				{
					font = base.FontObject;
				}
				return font;
			}
		}
	}
}
