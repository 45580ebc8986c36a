/*
 * Reads a page's resource dictionaries and font dictionaries while merging PDF content, then
 * writes them back out. PageResources splits a resource dictionary into one sub-dictionary per
 * category. It can route the Font category through a FontCollection, but only after
 * SetMergeDocument and then PrepareFontMerge or GetPageItems have run. It writes the result,
 * combining entries added by a ContentStream with the page's original entries. MergedResourceNode
 * reads one dictionary in a chain on first use, starting from its prior node's values and
 * overriding them with its own. TrueTypeFontResource and Type0FontResource parse font
 * dictionaries, become FontParsed only when the embedded font data parses, and are then written by
 * reference to a rebuilt font object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PdfMerging;
using Fonts;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Core.BelleTor.Text.OpenTypeFontTables;
using Core.BelleTor.Merger;

namespace ImageCodecs
{
	/// <summary>
	/// Holds one page's resource dictionary and the resolved sub-dictionary for each category found
	/// in it. A category the page lacks stays null, and every write path below checks for that
	/// before using it.
	/// </summary>
	internal class PageResources
	{
		private PdfDictionary content;//main
		private PdfDictionary fontResource;//Font
		private PdfDictionary exgstProperty;//ExtGState
		private PdfDictionary xobjResource;//XObject
		private PdfDictionary colorSpaceResource;//ColorSpace
		private PdfDictionary patternResource;//Pattern
		private PdfDictionary propertyResource;//Properties
		private PdfDictionary shadingResource;//Shading
		/// <summary>
		/// One more than the value left after -1 has been passed through ShiftOffsets of every
		/// present sub-dictionary. It is filled on the first read of MinumumNameNumber.
		/// </summary>
		private long maxNameNumber;
		private bool maxNumberCalculated = false;

		/// <summary>
		/// Built by PrepareFontMerge or GetPageItems. While it is non-null, both WriteResources
		/// overloads write the Font category through it instead of through fontResource.
		/// </summary>
		private FontCollection subsetFontResourceDict;
		/// <summary>
		/// The Font entry of content, kept so that PrepareFontMerge can mark it excluded.
		/// </summary>
		private EntryNode fontEntry;
		private ConditionalPdfPage mergePage;

		/// <summary>
		/// Raw name bytes handed to PdfWriter.WriteName. Font is internal so other types can write
		/// the same name.
		/// </summary>
		static byte[] ResourceName = {82,101,115,111,117,114,99,101,115};
		static byte[] ProcSetNameStr = {80,114,111,99,83,101,116};
		static byte[] PDF = {80,68,70};
		static byte[] ImageC = {73,109,97,103,101,67};
		static byte[] ImageI = {73,109,97,103,101,73};
		static byte[] ImageB = {73,109,97,103,101,66};
		static byte[] Text = {84,101,120,116};
		internal static byte[] Font = {70,111,110,116};
		static byte[] Cspace = {67,111,108,111,114,83,112,97,99,101};
		static byte[] ExtGs = {69,120,116,71,83,116,97,116,101};
		static byte[] Pattern = {80,97,116,116,101,114,110};
		static byte[] Property = {80,114,111,112,101,114,116,105,101,115};
		static byte[] Shading = {83,104,97,100,105,110,103};
		static byte[] XObjectName = {88,79,98,106,101,99,116};

		/// <summary>
		/// Walks the linked entry list once and matches each key by the integer from
		/// GetObjectNumber. Unmatched keys are ignored, and a repeated key overwrites the earlier
		/// value. Each cast expects the matched value to resolve to a dictionary.
		/// </summary>
		internal PageResources(PdfDictionary cont)
		{
			content = cont;
			for(EntryNode entry = content.Head; entry != null; entry = entry.Next)
			{
				int name = entry.Key.GetObjectNumber();
				switch(name)
				{
					case 1768372://Font
					{
						fontResource = (PdfDictionary)entry.Value.Resolve();
						fontEntry = entry;
						break;
					}
					case 87121142://ExtGState
					{
						exgstProperty = (PdfDictionary)entry.Value.Resolve();
						break;
					}
					case 406725201://XObject
					{
						xobjResource = (PdfDictionary)entry.Value.Resolve();
						break;
					}
					case 276615959://ColorSpace
					{
						colorSpaceResource = (PdfDictionary)entry.Value.Resolve();
						break;
					}
					case 277299595://Pattern
					{
						patternResource = (PdfDictionary)entry.Value.Resolve();
						break;
					}
					case 572024150://Properties
					{
						propertyResource = (PdfDictionary)entry.Value.Resolve();
						break;
					}
					case 329388686://Shading
					{
						shadingResource = (PdfDictionary)entry.Value.Resolve();
						break;
					}
				}
			}
		}

		private void UpdateResourceMaxNumber()
		{
			if(maxNumberCalculated == false)
			{
				// The running value is handed from one sub-dictionary to the next in a fixed
				// order, so the result covers every category present. With no sub-dictionaries at
				// all, the result is -1 + 1 = 0.
				long number = -1;
				if(fontResource != null)
				{
					number = fontResource.ShiftOffsets(number);
				}
				if(exgstProperty != null)
				{
					number = exgstProperty.ShiftOffsets(number);
				}
				if(xobjResource != null)
				{
					number = xobjResource.ShiftOffsets(number);
				}
				if(colorSpaceResource != null)
				{
					number = colorSpaceResource.ShiftOffsets(number);
				}
				if(patternResource != null)
				{
					number = patternResource.ShiftOffsets(number);
				}
				if(propertyResource != null)
				{
					number = propertyResource.ShiftOffsets(number);
				}
				if(shadingResource != null)
				{
					number = shadingResource.ShiftOffsets(number);
				}
				maxNameNumber = number + 1;
			}
			maxNumberCalculated = true;
		}

		/// <summary>
		/// Must be called before PrepareFontMerge or GetPageItems; both do nothing, or return null,
		/// while mergePage is null.
		/// </summary>
		internal void SetMergeDocument(ConditionalPdfPage source)
		{
			mergePage = source;
		}

		/// <summary>
		/// Does nothing unless SetMergeDocument has been called first and the page has a Font
		/// dictionary. Marking the Font entry as excluded keeps the original font dictionary from
		/// being written beside the subset one.
		/// </summary>
		internal void PrepareFontMerge()
		{
			if(mergePage != null && fontResource != null)
			{
				subsetFontResourceDict = new FontCollection(fontResource, mergePage.PdfDocument);
				fontEntry.Include = false;
			}
		}

		/// <summary>
		/// Returns null unless SetMergeDocument has run and the page has a Font dictionary. The
		/// collection built here has no merge document and replaces any collection PrepareFontMerge
		/// built, so later writes use this one.
		/// </summary>
		internal List<FontInfo> GetPageItems()
		{
			if(mergePage != null && fontResource != null)
			{
				subsetFontResourceDict = new FontCollection(fontResource);
				return subsetFontResourceDict.GetFontInfos();
			}
			return null;
		}

		/// <summary>
		/// Each read runs the scan, but the scan itself happens only once.
		/// </summary>
		internal long MinumumNameNumber
		{
			get
			{
				UpdateResourceMaxNumber();
				return maxNameNumber;
			}
		}
		/// <summary>
		/// Writes the name bytes and then the whole dictionary. When a font collection exists,
		/// content.Write receives it so that fonts are written from the collection.
		/// </summary>
		internal void WriteResources(PdfWriter writer)
		{
			writer.WriteName(ResourceName);
			if(subsetFontResourceDict != null)
			{
				content.Write(writer, subsetFontResourceDict, null);
			}
			else
			{
				content.WriteTo(writer);
			}
		}
		/// <summary>
		/// With no ContentStream, writes only the dictionary body, without the name the other
		/// overload writes. Otherwise it builds a new dictionary: a fixed ProcSet array, then a
		/// category entry whenever the original sub-dictionary has entries or the stream added
		/// some. Inside each category, the stream's entries come before the original ones.
		/// </summary>
		internal void WriteResources(PdfWriter writer, ContentStream page)
		{
			if(page == null)
			{
				if(subsetFontResourceDict != null)
				{
					content.Write(writer, subsetFontResourceDict, null);
				}
				else
				{
					content.WriteTo(writer);
				}
				return;
			}
			writer.WriteName(ResourceName);
			writer.WriteDictionaryOpen();
			writer.WriteName(ProcSetNameStr);
			writer.WriteArrayOpen();
			writer.WriteName(PDF);
			writer.WriteName(ImageC);
			writer.WriteName(ImageI);
			writer.WriteName(ImageB);
			writer.WriteName(Text);
			writer.WriteArrayClose();
			// && binds tighter than ||, so this reads as (fontResource has entries) or (the stream
			// has fonts). Every category below repeats the same shape.
			if(fontResource != null && fontResource.Head != null || page.Fonts.Count > 0)
			{
				// The font collection writes the whole Font entry itself. It receives the stream's
				// fonts, or null when the stream added none.
				if(subsetFontResourceDict != null)
				{
					if(page.Fonts.Count > 0)
					{
						subsetFontResourceDict.WriteFontResources(writer, page.Fonts);
					}
					else
					{
						subsetFontResourceDict.WriteFontResources(writer, null);
					}
				}
				else
				{
					writer.WriteName(Font);
					writer.WriteDictionaryOpen();
					if (page.Fonts.Count > 0)
					{
						page.Fonts.DrawEntries(writer);
					}
					if(fontResource != null)
					{
						fontResource.WriteEntries(writer);
					}
					writer.WriteDictionaryClose();
				}
			}

			if(xobjResource != null && xobjResource.Head != null || page.XObjects.Count > 0)
			{
				writer.WriteName(XObjectName);
				writer.WriteDictionaryOpen();
				if(page.XObjects.Count>0)
				{
					page.XObjects.DrawEntries(writer);
				}
				if(xobjResource != null)
				{
					xobjResource.WriteEntries(writer);
				}
				writer.WriteDictionaryClose();
			}
			if(exgstProperty != null && exgstProperty.Head != null || page.ExtGStates.Count > 0)
			{
				writer.WriteName(ExtGs);
				writer.WriteDictionaryOpen();
				if(page.ExtGStates.Count > 0)
				{
					page.ExtGStates.DrawEntries(writer);
				}
				if(exgstProperty != null)
				{
					exgstProperty.WriteEntries(writer);
				}
				writer.WriteDictionaryClose();
			}
			if(colorSpaceResource != null && colorSpaceResource.Head != null || page.ColorSpaces.Count > 0)
			{
				writer.WriteName(Cspace);
				writer.WriteDictionaryOpen();
				if(page.ColorSpaces.Count > 0)
				{
					page.ColorSpaces.DrawEntries(writer);
				}
				if(colorSpaceResource != null)
				{
					colorSpaceResource.WriteEntries(writer);
				}
				writer.WriteDictionaryClose();
			}
			if(patternResource != null && patternResource.Head != null || page.Patterns.Count > 0)
			{
				writer.WriteName(Pattern);
				writer.WriteDictionaryOpen();
				if(page.Patterns.Count > 0)
				{
					page.Patterns.DrawEntries(writer);
				}
				if(patternResource != null)
				{
					patternResource.WriteEntries(writer);
				}
				writer.WriteDictionaryClose();
			}
			if(propertyResource != null && propertyResource.Head != null || page.Properties.Count > 0)
			{
				writer.WriteName(Property);
				writer.WriteDictionaryOpen();
				if(page.Properties.Count > 0)
				{
					page.Properties.DrawEntries(writer);
				}
				if(propertyResource != null)
				{
					propertyResource.WriteEntries(writer);
				}
				writer.WriteDictionaryClose();
			}
			if(shadingResource != null && shadingResource.Head != null || page.Shadings.Count > 0)
			{
				writer.WriteName(Shading);
				writer.WriteDictionaryOpen();
				if(page.Shadings.Count > 0)
				{
					page.Shadings.DrawEntries(writer);
				}
				if(shadingResource != null)
				{
					shadingResource.WriteEntries(writer);
				}
				writer.WriteDictionaryClose();
			}
			writer.WriteDictionaryClose();
		}
		internal PdfDictionary FontResources
		{
			get
			{
				return fontResource;
			}
		}
		internal PdfDictionary XObject
		{
			get
			{
				return xobjResource;
			}
		}
	}

	/// <summary>
	/// One link in a chain of dictionaries in which each node starts from its prior node's values.
	/// Nothing is read until the first getter call. Process then recurses back through every
	/// earlier node that has not been processed yet.
	/// </summary>
	internal class MergedResourceNode
	{
		private MergeDocument document;
		private PdfDictionary dictionary;
		private MergedResourceNode prior;
		private bool processed = false;
		private PageResources res;
		private PageBoxes boxes;
		private int offset;

		internal MergedResourceNode(MergeDocument doc, PdfDictionary dict, MergedResourceNode prev)
		{
			document = doc;
			dictionary = dict;
			prior = prev;
			return;
		}

		/// <summary>
		/// Seeds res, offset and boxes from the prior node, or starts with empty boxes on the first
		/// node. Entries in this dictionary then overwrite those values. A node without its own
		/// resources entry shares the prior node's PageResources object, while the boxes are a
		/// copy.
		/// </summary>
		private void Process()
		{
			if(processed == true)
				return;
			if(prior == null)
			{
				boxes = new PageBoxes();
			}
			else
			{
				res = prior.GetPageResources();
				offset = prior.GetNameIndex();
				boxes = prior.GetFontSet();
			}
			for(EntryNode entry = dictionary.Head; entry != null; entry = entry.Next)
			{
				int name = entry.Key.GetObjectNumber();
				switch(name)
				{
					case 308085382://Resources
					{
						res = new PageResources((PdfDictionary)entry.Value.Resolve());
						break;
					}
					case 314525777:
					{
						// Sets the value GetNameIndex returns and later nodes inherit.
						offset = ((NumberObjectBase)entry.Value).GetIntValue();
						break;
					}
					case 227959193:
					{
						// A value that resolves to null leaves the inherited media box unchanged.
						PdfArray obj = (PdfArray)entry.Value.Resolve();
						if(obj != null)
							boxes.SetMediaBox(new Rectangle(obj));
						break;
					}
					case 63633402:
					{
						// A value that resolves to null leaves the inherited crop box unchanged.
						PdfArray obj = (PdfArray)entry.Value.Resolve();
						if(obj != null)
							boxes.SetCropBox(new Rectangle(obj));
						break;
					}
				}
			}
			// Set only after the loop completes, so an exception thrown during the loop leaves the
			// node unprocessed and the next getter retries it.
			processed = true;
		}

		internal PageResources GetPageResources()
		{
			Process();
			if(res == null)
				return null;
			return res;
		}
		/// <summary>
		/// Returns a clone, so a following node can set its own boxes without changing this node's.
		/// </summary>
		internal PageBoxes GetFontSet()
		{
			Process();
			if(boxes == null)
				return null;
			return boxes.Clone();
		}
		internal int GetNameIndex()
		{
			Process();
			return offset;
		}

		internal MergeDocument PdfDocument
		{
			get
			{
				return document;
			}
		}
	}

	/// <summary>
	/// Parses a simple font dictionary. When the font qualifies, output replaces that dictionary
	/// with a rebuilt one written as its own object.
	/// </summary>
	internal class TrueTypeFontResource : FontBase
	{
		static byte[] trueTypeName = {84,114,117,101,84,121,112,101};
		static byte[] winAnisEncoding = {87,105,110,65,110,115,105,69,110,99,111,100,105,110,103};
		static byte[] firstTagChar = {70,105,114,115,116,67,104,97,114};
		static byte[] lastTagChar = {76,97,115,116,67,104,97,114};
		string fontName;
		string fontEncoding;
		bool isSubsetFont;
		string originalFontName;
		int lastChar;
		int firstChar;
		PdfArray widths;
		FontDescriptor pdfFontDescriptor;
		
		public override ResourceKind ResourceType
		{
			get
			{
				return ResourceKind.Font;
			}
		}

		/// <summary>
		/// Reads keys by number in a single pass. FontDescriptor and the widths are handled only
		/// after the loop, so firstChar and the encoding are already known by then.
		/// </summary>
		internal TrueTypeFontResource(PdfDictionary dict,  MergeDocument source)
		{
			if(dict != null)
			{
				EntryNode d = dict.Head;
				PdfDictionary pdfFontDescriptor = null;
				while(d != null)
				{
					int key = d.Key.GetObjectNumber();

					switch(key)
					{
						case 42320626:
						{
							fontName  = ((NameObjectBase)d.Value.Resolve()).GetRawText();

							// A subset tag is six characters that IsAllUpper accepts, followed by
							// '+'. For "ABCDEF+Sample", originalFontName becomes "Sample";
							// "Abc+Sample" keeps the whole name. The hash uses the untagged name,
							// so a subset and its full font hash alike.
							if(fontName.Contains("+") && fontName.Substring(0, fontName.IndexOf("+")).Length == 6 && IsAllUpper(fontName.Substring(0, fontName.IndexOf("+"))))
							{
								isSubsetFont = true;
								originalFontName = fontName.Substring(fontName.IndexOf("+") + 1);
								// The "TrueType" suffix keeps this hash apart from a Type0 font
								// with the same name.
								base.FontNameHash = (originalFontName+"TrueType").GetHashCode();
							}
							else
							{
								originalFontName = fontName;
								base.FontNameHash = (originalFontName+"TrueType").GetHashCode();
							}
							break;
						}
						case 95985731:
						{	
							// Only a name value sets fontEncoding. Any other kind of value leaves
							// it null, so the font is not marked parsed.
							PdfObject2 val = d.Value.Resolve();
							if(val.PdfObjectType == PdfObjectKind.Name)
							{
								fontEncoding = ((NameObjectBase)val).GetRawText();
							}
							break;
						}
						case 598973023:
						{
							pdfFontDescriptor = (PdfDictionary)d.Value.Resolve();
							break;
						}
						case 210089329:
						{
							lastChar = ((NumberObjectBase)d.Value.Resolve()).GetIntValue();
							break;
						}
						case 111780998:
						{
							firstChar = ((NumberObjectBase)d.Value.Resolve()).GetIntValue();
							break;
						}
						case 396774683://Widths
						{
							widths = (PdfArray)d.Value.Resolve();
							  break;
						}
					}
					d = d.Next;
				}
			

				// The font is marked FontParsed only when all of these hold: it has a descriptor,
				// its encoding is WinAnsiEncoding, it has outline data with more than 300 glyphs,
				// and its font file parsed. Otherwise FontParsed is not set here.
				if(pdfFontDescriptor != null && fontEncoding != null && fontEncoding.Equals("WinAnsiEncoding"))
				{
					FontDescriptor = new FontDescriptor(pdfFontDescriptor, null, source);
					if(FontDescriptor.FontOutlineData != null && FontDescriptor.FontOutlineData.MaxpTable.NumberOfGlyphs > 300)
					{
						FontDescriptor.SubSetFont = isSubsetFont;
						if(FontDescriptor.FontFileParsed)
						{
							// The descriptor receives the full name, including any subset tag.
							FontDescriptor.FontName = fontName;
							this.FontParsed = true;
							this.SetGlyphWidths(widths);
						}
					}
				}
			}
			return;
		}

		internal override FontResourceKind? FontType
		{
			get{return FontResourceKind.TrueType;}
		}

		internal override FontDescriptor FontDescriptor
		{
			get{return pdfFontDescriptor;}
			set{pdfFontDescriptor = value;}
		}
		/// <summary>
		/// Maps consecutive codes from firstChar onward to the array entries. For example,
		/// firstChar 32 with widths [250, 333] gives 32→250 and 33→333. A new map is created only
		/// while GlyfWidths is still null.
		/// </summary>
		internal void SetGlyphWidths(PdfArray w)
		{
			SortedDictionary<int,int> hWidth = null;
			if(this.GlyfWidths == null)
			{
				hWidth = new SortedDictionary<int,int>();
			}
			int indexPosition = firstChar;
			for(int i=0; i< w.Length;i++)
			{
				hWidth.Add(indexPosition++,((NumberObjectBase)w[i]).GetIntValue());
			}
			
			base.GlyfWidths = hWidth;
		}

		internal override OutlineKind? GetOutlineType()
		{
			return pdfFontDescriptor.OutLineType;
		}
		internal override string GetFontName()
		{
			return fontName;
		}

		internal SortedDictionary<int, int> GlyfWidths
		{
			get { return base.GlyfWidths;}
		}

		/// <summary>
		/// Merges widths from another font into this one. Codes not yet present are added, and an
		/// existing width of 0 is replaced; other existing widths are kept. The range widens to
		/// cover both fonts: 32–126 merged with 20–100 gives 20–126. Nothing is merged while this
		/// font has no width map.
		/// </summary>
		internal override void AddGlyphWidths(SortedDictionary<int,int> glyfWidths, int firstChar, int lastChar)
		{
			SortedDictionary<int,int> oldGlyfWidth = base.GlyfWidths;
			if(oldGlyfWidth != null)
			{
				foreach(KeyValuePair<int,int> kvp in glyfWidths)
				{
					if(oldGlyfWidth.ContainsKey(kvp.Key) == false)
					{
						oldGlyfWidth.Add(kvp.Key,kvp.Value);
					}
					else
					{
						if(oldGlyfWidth[kvp.Key] == 0)
						{
							oldGlyfWidth[kvp.Key] = glyfWidths[kvp.Key];
						}
					}
				}
			}
			base.GlyfWidths = oldGlyfWidth;
			if(this.firstChar > firstChar)
			{
				this.firstChar = firstChar;
			}
			if(this.lastChar < lastChar)
			{
				this.lastChar = lastChar;
			}
		}

		internal override int FontNameHash
		{
			get {return base.FontNameHash;}
		}

		internal override bool IsSubsettedFont
		{
			get{return isSubsetFont;}
		}

		internal  int LastChar
		{
			get{return lastChar;}
		}

		internal int FirstChar
		{
			get{return firstChar;}
		}

		/// <summary>
		/// A parsed font is written as a reference to the object Draw produces. Any other font
		/// falls back to the base output.
		/// </summary>
		public override void WriteFontDictionary(PdfWriter writer)
		{
			if(this.FontParsed)
			{
				writer.WriteReference(this);
			}
			else
			{
				base.WriteFontDictionary(writer);
			}
		}
		/// <summary>
		/// Writes nothing unless FontParsed. Widths come out in ascending code order because the
		/// map is sorted. A reader pairs the n-th width with FirstChar + n, so the keys must run
		/// without gaps from FirstChar to LastChar.
		/// </summary>
		public override void Draw(PdfWriter writer)
		{			
			if(this.FontParsed)
			{
				writer.WriteBeginObject();
				writer.WriteDictionaryOpen();
				writer.WriteName(PdfObjectBase.Type); writer.WriteName(PdfObjectBase.Font);
				writer.WriteName(PdfObjectBase.Subtype); writer.WriteName(trueTypeName);
				writer.WriteName(PdfFont.BaseFont); writer.WriteName(fontName);
				writer.WriteName(PdfFont.Encoding); writer.WriteName(winAnisEncoding);
				if(pdfFontDescriptor != null)
				{
					writer.WriteName(PdfFont.FontDescriptor);writer.WriteReference(pdfFontDescriptor);
				}
				writer.WriteName(firstTagChar);writer.WriteNumber(firstChar);
				writer.WriteName(lastTagChar);writer.WriteNumber(lastChar);
				writer.WriteName(PdfFont.Widths); writer.WriteArrayOpen();
				foreach(KeyValuePair<int,int> kvp in GlyfWidths)
				{
					writer.WriteNumber(kvp.Value);
				}
				writer.WriteArrayClose();
				writer.WriteDictionaryClose();
				writer.WriteEndObject();
			}
		}
	}

	/// <summary>
	/// Parses a composite font dictionary. The font is used only when it has Identity-H encoding, a
	/// ToUnicode stream that parses, and a descendant font that parses. Its widths and descriptor
	/// then come from that descendant.
	/// </summary>
	internal class Type0FontResource : FontBase
	{
		string fontName;
		string encoding;
		bool isSubsetFont;
		string originalFontName;
		PdfObject2 toUnicodeContent;
		ToUnicodeCMap toUnicode;
		Type2CidFont decedentFont;

		internal Type0FontResource(PdfDictionary dict, MergeDocument source)
		{
			if(dict != null)
			{
				EntryNode d = dict.Head;
				PdfArray descendFonts = null;
				
				while(d != null)
				{
					int key = d.Key.GetObjectNumber();

					switch(key)
					{
						case 42320626:
						{
							fontName  = ((NameObjectBase)d.Value.Resolve()).GetRawText();

							// Same subset-tag test as the TrueType class, but with a "Type0"
							// suffix so the two kinds never share a hash.
							if(fontName.Contains("+") && fontName.Substring(0, fontName.IndexOf("+")).Length == 6 && IsAllUpper(fontName.Substring(0, fontName.IndexOf("+"))))
							{
								isSubsetFont = true;
								originalFontName = fontName.Substring(fontName.IndexOf("+") + 1);
								base.FontNameHash = (originalFontName+"Type0").GetHashCode();
							}
							else
							{
								originalFontName = fontName;
								base.FontNameHash = (originalFontName+"Type0").GetHashCode();
							}
							break;
						}
						case 95985731:
						{
							PdfObject2 val = d.Value.Resolve();
							if(val.PdfObjectType == PdfObjectKind.Name)
							{
								encoding  = ((NameObjectBase)val).GetRawText();
							}
							break;
						}
						case 750505570:
						{
							descendFonts = (PdfArray)d.Value.Resolve();
							break;
						}
						case 338928268:
						{
							// Stream data that fails to parse as a ToUnicode CMap is skipped
							// silently. That leaves toUnicode null, so the descendant font is
							// never built.
							toUnicodeContent = d.Value.Resolve();
							if(toUnicodeContent.PdfObjectType == PdfObjectKind.Stream)
							{
								try
								{
									this.toUnicode	= new ToUnicodeCMap(((StreamObject)toUnicodeContent).GetRawData());
								}
								catch(Exception){}
							}
							break;
						}
					}
					d = d.Next;
				}

				if(descendFonts != null && encoding != null && toUnicode != null && encoding.Equals("Identity-H"))
				{
					// The descendant receives the CMap's glyph-to-Unicode map together with the
					// descendant array. Its FontParsed result decides this font's, and its widths
					// become this font's widths.
					this.decedentFont= new Type2CidFont(descendFonts, toUnicode.GlyphIndexUnicodeMaping,source);
					this.decedentFont.SubSetFont = isSubsetFont;
					if(this.decedentFont.FontParsed == true)
					{
						this.FontParsed  = true;
						this.GlyfWidths =  this.decedentFont.GlyfWidths;
					}
					else
					{
						this.FontParsed = false;
					}
				}
			}
			return;
		}

		internal override bool IsSubsettedFont
		{
			get{return isSubsetFont;}
		}
		internal override FontDescriptor FontDescriptor
		{
			get {return this.decedentFont.PdfFontDescriptor;}
		}
		internal override FontResourceKind? FontType
		{
			get{return FontResourceKind.Type0;}
		}
		internal override ToUnicodeCMap ToUnicodeContent
		{
			get {return this.toUnicode;}
		}

		internal override Type2CidFont DecendantFont
		{
			get {return this.decedentFont;}
		}

		public override void WriteFontDictionary(PdfWriter writer)
		{
			if(this.FontParsed)
			{
				writer.WriteReference(this);
			}
			else
			{
				base.WriteFontDictionary(writer);
			}
		}
		/// <summary>
		/// Writes the object whether or not FontParsed. The ToUnicode and DescendantFonts entries
		/// appear only when those parts exist.
		/// </summary>
		public override void Draw(PdfWriter writer)
		{			
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfObjectBase.Type); writer.WriteName(PdfObjectBase.Font);
			writer.WriteName(PdfObjectBase.Subtype); writer.WriteName(PdfFont.Type0);
			writer.WriteName(PdfFont.BaseFont); writer.WriteName(fontName);
			writer.WriteName(PdfFont.Encoding); writer.WriteName(OpenTypeFont.IdentityHEncodingName);
			if(toUnicode != null)
			{
				writer.WriteName(OpenTypeFont.UnicodeEncodingName);writer.WriteReference(toUnicode);
			}
			if(decedentFont != null)
			{
				writer.WriteName(PdfFont.DescendantFonts); writer.WriteArrayOpen();writer.WriteReference(decedentFont);writer.WriteArrayClose();
			}
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}
	}
}

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Exception raised for merge failures, optionally carrying the underlying cause.
	/// </summary>
	internal class MergeException : Exception
	{		
		internal MergeException(string message) : base(message)
		{

		}

		internal MergeException(string message, Exception innerException) : base(message, innerException)
		{

		}
	}
}
