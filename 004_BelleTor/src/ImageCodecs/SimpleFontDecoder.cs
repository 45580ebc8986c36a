/*
 * Decodes the strings drawn with a PDF font into Unicode. ReadFontDictionary must run first: it
 * sets the single-byte, to-Unicode and differences-map flags and builds the maps that DecodeText
 * and GetUnicode read. For each string, DecodeText tries these paths in order: the single-byte
 * code-page path, the to-Unicode map, the differences map, and finally a fixed string. GetUnicode
 * answers lookups for one code at a time through the same state. FontObject returns the font
 * loaded from the dictionary in preference to the base one.
 */
namespace ImageCodecs
{
	internal class SimpleFontDecoder : FontDecoderBase
	{
		private bool isSingleByte;

		private bool isUnicoded;

		private bool hasDifferences;

		/// <summary>
		/// Set by ReadFontDictionary only while isUnicoded is false, for an encoding stream or a
		/// known CMap name.
		/// </summary>
		private bool usesDifferencesMap;

		private string encodingName;

		private Graphics.BelleTor.PdfFont fontObject;

		private HexStringDecoder hexDecoder;

		private ToUnicodeMap toUnicodeMap;

		private DifferencesMap differencesMap;

		/// <summary>
		/// The two CID system strings joined by a hyphen, for example "Adobe-Japan1", or null when
		/// the font has no such entry.
		/// </summary>
		private string cidSystemInfo;

		private Core.BelleTor.Text.IEncoderSource encoderSource;

		/// <summary>
		/// Walks the font dictionary's entries once and sets the decoding flags. The entry holds
		/// that dictionary directly or an indirect reference to it.
		/// </summary>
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
			bool done = false;
			PdfMerging.PdfDictionary toUnicode = null;
			PdfMerging.StreamObject encodingStream = null;
			while (head != null)
			{
				// Each key is matched by the number it reports, not by its name text, and each
				// case handles one dictionary entry.
				switch ((uint)head.Key.GetObjectNumber())
				{
				case 42320626u:
					if (head.Value.PdfObjectType == PdfMerging.PdfObjectKind.Name)
					{
						// The whole font dictionary, not this entry's value, builds the font
						// accessor. Its encoder later serves the glyph-index fallback in
						// GetUnicode.
						this.LoadFontObject(fontDictionary);
					}
					break;
				case 95985731u:
					if (head.Value.PdfObjectType == PdfMerging.PdfObjectKind.Name)
					{
						this.encodingName = ((PdfMerging.NameObjectBase)head.Value).GetName();
						// A name equal to either single-byte encoding constant marks the font
						// single-byte and stops the walk. Later entries, including a to-Unicode
						// stream, are then never read.
						if (this.encodingName.Equals(WinAnsiEncodingName) || this.encodingName.Equals(MacRomanEncodingName))
						{
							this.isSingleByte = true;
							done = true;
						}
					}
					else if (head.Value is PdfMerging.StreamObject)
					{
						// An encoding stream is kept until after the walk, where it feeds the
						// differences map.
						encodingStream = (PdfMerging.StreamObject)head.Value;
					}
					else
					{
						// Any other value is resolved. It is then read as an encoding dictionary,
						// or as a name under the same single-byte rule.
						PdfMerging.PdfObject2 resolved = head.Value.Resolve();
						if (resolved.PdfObjectType == PdfMerging.PdfObjectKind.Dictionary)
						{
							encodingDictionary = (PdfMerging.PdfDictionary)head.Value.Resolve();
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
				case 750505570u:
					this.cidSystemInfo = this.ReadCidSystemInfo(head);
					break;
				case 338928268u:
					if (head.Value.PdfObjectType == PdfMerging.PdfObjectKind.IndirectObject)
					{
						toUnicode = (PdfMerging.PdfDictionary)head.Value.Resolve();
						// Only an indirect to-Unicode stream counts. It clears the single-byte
						// flag, and its raw data builds the map that DecodeText uses.
						this.isUnicoded = true;
						this.isSingleByte = false;
						this.toUnicodeMap = new ToUnicodeMap(((PdfMerging.StreamObject)toUnicode).GetRawData());
					}
					break;
				}
				// The early exit is checked after the switch, so the current entry is fully
				// applied and only later entries are skipped.
				if (done)
				{
					break;
				}
				head = head.Next;
			}
			// A differences map is used for an encoding stream, or for a known CMap name whose
			// system info has a non-empty second part. For example, "Adobe-" has its hyphen at
			// index 5, which equals Length - 1, so it fails.
			if (encodingStream != null || (this.encodingName != null && this.IsKnownCMap(this.encodingName) && this.cidSystemInfo.IndexOf('-') != this.cidSystemInfo.Length - 1))
			{
				// IsKnownCMap accepts Identity-H and Identity-V, but they are excluded here, as is
				// any font that already has a to-Unicode map.
				if (!this.isUnicoded && !(this.encodingName == "Identity-H") && !(this.encodingName == "Identity-V"))
				{
					this.usesDifferencesMap = true;
					this.differencesMap = new DifferencesMap(this.encodingName, this.cidSystemInfo, encodingStream);
				}
			}
		}

		internal override string DecodeText(TextSegment segment)
		{
			// Code page 1252 decodes the bytes for the single-byte paths.
			global::System.Text.Encoding encoding = TextLayout.EncodingCatalog.GetEncoding(1252);
			byte[] bytes = this.NormalizeContent(segment.Content);
			int kind = 1;
			// Literal strings are unescaped and marked as kind 0. Hex strings stay kind 1, and the
			// single-byte path reads them from the original Content as text.
			if (segment.LiteralString)
			{
				kind = 0;
				bytes = this.UnescapeLiteral(bytes);
			}
			if (this.IsSingleByteEncoding && !this.IsUnicoded)
			{
				if (kind == 0)
				{
					// On the literal path, the differences decoder is tried first, then MacRoman,
					// then code page 1252.
					return this.hasDifferences ? this.hexDecoder.Decode(bytes) : (this.encodingName.Equals(MacRomanEncodingName) ? this.DecodeMacRoman(bytes) : encoding.GetString(bytes));
				}
				// The hex path follows the same order, but each branch gets the original content
				// as 1252 text. Without differences or MacRoman, DecodeHexString parses the hex
				// digits.
				return this.hasDifferences ? this.hexDecoder.Decode(encoding.GetString(segment.Content)) : (this.encodingName.Equals(MacRomanEncodingName) ? this.DecodeMacRoman(encoding.GetString(segment.Content)) : this.DecodeHexString(encoding.GetString(segment.Content)));
			}
			if (this.isUnicoded && !this.usesDifferencesMap)
			{
				// The map reads its bytes from the segment, so Content is replaced with the
				// processed bytes before the call.
				segment.Content = bytes;
				return this.toUnicodeMap.DecodeString(segment, this);
			}
			if (this.usesDifferencesMap)
			{
				segment.Content = bytes;
				return this.differencesMap.Decode(segment);
			}
			// A font with none of the three flags set returns a fixed string constant instead of
			// decoded text.
			if (!this.isUnicoded && !this.usesDifferencesMap && !this.isSingleByte)
			{
				return "\uDBC0\uDC36";
			}
			return encoding.GetString(bytes);
		}

		/// <summary>
		/// Maps one byte code. It uses the differences decoder when present; a single-byte font
		/// returns the same value as a char, so 0x41 gives 'A'. Otherwise it returns null, and the
		/// caller must handle the missing mapping.
		/// </summary>
		internal override char? GetUnicode(byte code)
		{
			char? result;
			if (this.hasDifferences)
			{
				result = new char?(this.hexDecoder.Decode(code));
			}
			else
			{
				if (this.isSingleByte)
				{
					result = new char?((char)code);
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// The code is hex text, so "41" parses to 65. The parsed value is cast to a byte before
		/// the byte decoder sees it, so "1FF" (511) becomes 255. Any case without a matching branch
		/// returns null.
		/// </summary>
		internal override int? GetUnicode(string code)
		{
			if (this.IsUnicoded)
			{
				if (this.usesDifferencesMap)
				{
					char? c = this.differencesMap.Decode(code);
					if (c.HasValue)
					{
						c = this.differencesMap.Decode(code);
						if (!c.HasValue)
						{
							return null;
						}
						return new int?((int)c.GetValueOrDefault());
					}
					else
					{
						if (this.encoderSource != null)
						{
							// The hex code is used as a glyph index, and the encoder must be a
							// WebFontEncoder for this cast to succeed.
							return new int?(((TextLayout.WebFontEncoder)this.encoderSource).GetUnicodeForGlyph(global::System.Convert.ToInt32(code, 16)));
						}
					}
				}
				else
				{
					if (this.hasDifferences)
					{
						int value = global::System.Convert.ToInt32(code, 16);
						return new int?((int)this.hexDecoder.Decode((byte)value));
					}
				}
			}
			else
			{
				if (this.usesDifferencesMap && this.hasDifferences)
				{
					int value = global::System.Convert.ToInt32(code, 16);
					return new int?((int)this.hexDecoder.Decode((byte)value));
				}
			}
			return null;
		}

		/// <summary>
		/// Reads only one key. A name value there becomes the encoding name under the same
		/// single-byte rule; no differences table is built here.
		/// </summary>
		private void ReadEncodingDictionary(PdfMerging.PdfDictionary dictionary)
		{
			PdfMerging.EntryNode head = dictionary.Head;
			while (head != null)
			{
				if (head.Key.GetObjectNumber() == 738839499u)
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
				head = head.Next;
			}
		}

		/// <summary>
		/// Accepts either a dictionary or an array of dictionaries. In an array, each non-null
		/// element overwrites the result, so the last one wins. Any other value gives null.
		/// </summary>
		private string ReadCidSystemInfo(PdfMerging.EntryNode entry)
		{
			string result = null;
			if (entry.Value.Resolve().PdfObjectType == PdfMerging.PdfObjectKind.Dictionary)
			{
				PdfMerging.PdfDictionary dictionary = (PdfMerging.PdfDictionary)entry.Value.Resolve();
				result = this.ReadRegistryOrdering(dictionary);
			}
			else
			{
				if (entry.Value.Resolve().PdfObjectType == PdfMerging.PdfObjectKind.Array)
				{
					PdfMerging.PdfArray array = (PdfMerging.PdfArray)entry.Value.Resolve();
					for (int index = 0; index < array.Length; index++)
					{
						if (array[index] != null)
						{
							PdfMerging.PdfDictionary dictionary = (PdfMerging.PdfDictionary)array[index].Resolve();
							result = this.ReadRegistryOrdering(dictionary);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Stops at the first entry with the matched key and reads two strings from its dictionary,
		/// each given directly or by indirect reference. It returns null when that key is absent.
		/// </summary>
		private string ReadRegistryOrdering(PdfMerging.PdfDictionary dictionary)
		{
			PdfMerging.EntryNode head = dictionary.Head;
			bool found = false;
			string ordering = null;
			string registry = null;
			while (head != null)
			{
				if (head.Key.GetObjectNumber() == 821360159u)
				{
					for (PdfMerging.EntryNode item = ((PdfMerging.PdfDictionary)head.Value.Resolve()).Head; item != null; item = item.Next)
					{
						uint key = (uint)item.Key.GetObjectNumber();
						if (key == 264819413u)
						{
							if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.String)
							{
								ordering = ((PdfMerging.StringObjectBase)item.Value).GetText();
							}
							else
							{
								if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.IndirectObject)
								{
									ordering = ((PdfMerging.StringObjectBase)item.Value.Resolve()).GetText();
								}
							}
						}
						else if (key == 311768778u)
						{
							if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.String)
							{
								registry = ((PdfMerging.StringObjectBase)item.Value).GetText();
							}
							else
							{
								if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.IndirectObject)
								{
									registry = ((PdfMerging.StringObjectBase)item.Value.Resolve()).GetText();
								}
							}
						}
					}
					found = true;
				}
				if (found)
				{
					break;
				}
				head = head.Next;
			}
			string result;
			// A missing string joins as empty. Only "Adobe" gives "Adobe-", and neither string
			// gives "-".
			if (found)
			{
				result = registry + "-" + ordering;
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// A leading digit gets an underscore prefix, and hyphens become underscores only for the
		/// resource lookup. For example, "90ms-RKSJ-H" is looked up as "_90ms_RKSJ_H".
		/// </summary>
		private bool IsKnownCMap(string name)
		{
			if (char.IsNumber(name[0]))
			{
				name = "_" + name;
			}
			bool result;
			if (Graphics.BelleTor.PdfResources.ResourceManager.GetObject(name.Replace('-', '_')) != null)
			{
				result = true;
			}
			else
			{
				// Replace returned a new string, so name still has its hyphens here. This lets the
				// two Identity names count as known without any resource.
				result = name == "Identity-H" || name == "Identity-V";
			}
			return result;
		}

		/// <summary>
		/// Wraps the font dictionary and keeps its encoder for the glyph-index fallback in
		/// GetUnicode.
		/// </summary>
		private void LoadFontObject(PdfMerging.PdfObject2 fontDictionary)
		{
			this.fontObject = new FormMerging.FontAccessor(fontDictionary);
			if (this.fontObject != null)
			{
				this.encoderSource = this.fontObject.Encoder;
			}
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
		/// Falls back to the base class font when no font was loaded from the dictionary.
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
