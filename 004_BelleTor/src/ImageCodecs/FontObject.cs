/*
 * Rewrites a font descriptor read from a source PDF so it can be written into a merged output.
 * FontDescriptor copies the descriptor's numeric and name entries, parses any embedded font
 * program into outline data, and on Draw writes a new descriptor dictionary.
 * EmbeddedCidToGidStream then emits the glyph-set stream the descriptor references. That stream is
 * either copied from the source object or built from raw bytes. Callers set NeedsMerge and
 * SubSetFont before Draw to choose between re-subsetting the parsed font and reusing the source
 * streams.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace ImageCodecs
{
	class EmbeddedCidToGidStream: PdfObjectBase
	{
		/// <summary>
		/// Set only by the dictionary constructor; when non-null, Draw copies this object and
		/// ignores bytes.
		/// </summary>
		private PdfMerging.PdfObject2 fontProgram; 
		private byte[] bytes;
		/// <summary>
		/// Never reassigned, so ResourceType always reports Default.
		/// </summary>
		private ResourceKind resourceType = ResourceKind.Default;

		internal EmbeddedCidToGidStream(PdfMerging.PdfObject2 dictionary) 
		{
			this.fontProgram = dictionary;

		} 
		internal EmbeddedCidToGidStream(byte[] streamBytes)
		{
			this.bytes = streamBytes;
		}
		public override void Draw(PdfWriter writer)
		{ 
			if(this.fontProgram != null)
			{
				writer.WriteBeginObject();
				this.fontProgram.WriteTo(writer);
				writer.WriteEndObject();
			}
			else
			{
				// The stream's compressed size is unknown until it is written, so Length points to
				// the next object, which is written after the stream with the real count.
				int  bytesWritten;
				writer.WriteBeginObject();
				writer.WriteDictionaryOpen();
				
				writer.WriteName(PdfObjectBase.LengthKey);
				// Offset 1 is the second object that RequiredPdfObjects reserves for this branch.
				writer.WriteReference(writer.GetObjectNumber(1));	
							
				writer.WriteName(PdfObjectBase.FilterKey);
				writer.WriteName(PdfObjectBase.FlateDecodeName);
				writer.WriteDictionaryClose();
				bytesWritten = writer.WriteStreamWithCompression(this.bytes,this.bytes.Length);
				writer.WriteEndObject();
				writer.WriteBeginObject();
				writer.WriteNumber(bytesWritten);
				writer.WriteEndObject();


			}

		}
		/// <summary>
		/// Must match the number of WriteBeginObject calls in Draw: one for a copied object, two
		/// for stream plus length.
		/// </summary>
		public override int RequiredPdfObjects
		{
			get
			{
				if(this.fontProgram != null)
					return 1;
				else
					return 2;
			}
		}
		public override ResourceKind ResourceType
		{ 
			get
			{
				return  resourceType;
			}
		}
	}
	class FontDescriptor: PdfObjectBase
	{
		private int descent;
		private string fontName;
		private PdfMerging.PdfArray fontBBox;
		private int flags;
		private int capHeight;
		private int missingWidth;
		private int xHeight;
		private int stemV;
		private PdfMerging.StreamObject fontFileStream;
		private PdfMerging.StreamObject fontFile3;
		private Fonts.OpenTypeFont outLineData;
		private bool hasFontFile =false;
		private bool mergeFont = false;
		private bool subsetFont;

		/// <summary>
		/// Walks the entry list once. Each value is cast to the type its key implies, so an entry
		/// of another type throws InvalidCastException. Keys that match no case are dropped.
		/// </summary>
		internal FontDescriptor(PdfMerging.PdfDictionary dictionary,System.Collections.Generic.Dictionary<int,long> locations,Core.BelleTor.Merger.MergeDocument sourceDoc)
		{
   
			for(PdfMerging.EntryNode currentNode = dictionary.Head; (currentNode != null); currentNode = currentNode.Next)
			{
				switch(currentNode.Key.GetObjectNumber())
				{
					case 112335347:
						this.descent = ((PdfMerging.NumberObjectBase)currentNode.Value.Resolve()).GetIntValue();
						break;
					case 113047147:
						this.fontName = ((PdfMerging.NameObjectBase)currentNode.Value.Resolve()).GetName();
						break;
					case 113166074:
						this.fontBBox = (PdfMerging.PdfArray)currentNode.Value.Resolve();
						break;
					case 718598880:
						this.flags = ((PdfMerging.NumberObjectBase)currentNode.Value.Resolve()).GetIntValue();

						break;
					case 30292314:
						this.capHeight = ((PdfMerging.NumberObjectBase)currentNode.Value.Resolve()).GetIntValue();

						break;
					case 77017937:
						this.missingWidth = ((PdfMerging.NumberObjectBase)currentNode.Value.Resolve()).GetIntValue();

						break;
					case 52525073:
						this.xHeight = ((PdfMerging.NumberObjectBase)currentNode.Value.Resolve()).GetIntValue();

						break;
					case 332553046:
						this.stemV = ((PdfMerging.NumberObjectBase)currentNode.Value.Resolve()).GetIntValue();

						break;
					case 102245492: // Font file
						this.fontFileStream = (PdfMerging.StreamObject)currentNode.Value.Resolve();	
						try
						{
							// Any parse failure is swallowed, leaving outLineData null and
							// hasFontFile false; FontFileParsed exposes this to callers.
							this.outLineData = Fonts.OpenTypeFont.ParseFontFromStream(new System.IO.MemoryStream(this.fontFileStream.GetRawData()),locations,null,0);
							this.hasFontFile = true; 
						}
						catch(System.Exception){} 
						break;


						
					case 52708561:
						this.fontFile3 = (PdfMerging.StreamObject)currentNode.Value.Resolve();


						break;
					default:
						break;

				}
			}
		}
		internal bool FontFileParsed
		{
			get
			{
				return hasFontFile;
			}
		}
		internal bool SubSetFont
		{
			set
			{
				this.subsetFont = value;
			}
		}
		/// <summary>
		/// Reads the parsed outlines, so it throws NullReferenceException unless FontFileParsed is
		/// true.
		/// </summary>
		internal Core.BelleTor.Text.OpenTypeFontTables.OutlineKind OutLineType
		{
			get
			{
				return this.outLineData.OutLineType;
			}
		}

		internal bool NeedsMerge
		{
			set
			{ 
				this.mergeFont = value;
			}
		}

		internal Fonts.OpenTypeFont FontOutlineData
		{
			get
			{ 
				return this.outLineData;
			}
		}
		internal string FontName
		{
			set
			{
				this.fontName = value;
			}
		}
		/// <summary>
		/// Packs the per-glyph used flags into bits, most significant bit first, one bit per glyph
		/// ID. Example: 10 glyphs gives 2 bytes, and glyph 9 sets bit 0x80 &gt;&gt; 1 = 0x40 in
		/// byte 1.
		/// </summary>
		internal byte[] BuildGlyphUsageMap()
		{

			bool[] subSetBytes = ((Fonts.TrueTypeCidFont)this.FontOutlineData).GlyfTable.GlyfUsed;

			byte[] buffer = new byte[(subSetBytes.Length /8) + ((subSetBytes.Length % 8) > 0 ? 1 : 0)];
			// Glyph 0's bit is preset only when the map spans more than one byte; the loop below
			// starts at glyph 1.
			if(buffer.Length > 1)
				buffer[0] = 0x80;
			for(int i =1; i< subSetBytes.Length;i++)
			{
				
				if(subSetBytes[i])
				{
					int k = i / 8;
					int j = i % 8;
					buffer[k] |= (byte)(0x80  >> j);
				}
     
			}
			return buffer;
		}
		public override void Draw(PdfWriter writer)
		{ 
			writer.WriteBeginObject();

			writer.WriteDictionaryOpen();
			
			writer.WriteName(PdfObjectBase.TypeKey);
            writer.WriteName(PdfFont.FontDescriptorName);
						
			writer.WriteName(PdfFont.DescentKey);
			writer.WriteNumber(this.descent);

			writer.WriteName(PdfFont.FontNameKey);
			writer.WriteName(this.fontName);
						
			writer.WriteName(PdfFont.FontBBoxKey);

			// fontBBox must have been read from the source dictionary, or this call throws.
			this.fontBBox.WriteTo(writer);

			writer.WriteName(PdfFont.FlagsKey);
			writer.WriteNumber(this.flags);



			writer.WriteName(PdfFont.CapHeightKey);
			writer.WriteNumber(this.capHeight);

			writer.WriteName(PdfFont.MissingWidthKey);
			writer.WriteNumber(this.missingWidth);
			
			writer.WriteName(PdfFont.XHeightKey);
			writer.WriteNumber(this.xHeight);

			writer.WriteName(PdfFont.StemVKey);
			writer.WriteNumber(this.stemV);

			// Only when both merging and subsetting are requested is the font program rebuilt from
			// parsed outlines and the glyph set regenerated from usage.
			if(mergeFont && subsetFont)
			{
				writer.WriteName(Fonts.OpenTypeFont.FontFile2Name); // Aways FontFile2
	
				writer.WriteReference(new  FontSubsetResource(this.outLineData));
 
				// A glyph-set entry is written only if the source descriptor had one, in both
				// branches.
				if(this.fontFile3 != null)
				{
					writer.WriteName(PdfFont.CIDSetKey);

					writer.WriteReference(new  EmbeddedCidToGidStream(this.BuildGlyphUsageMap()));

				}				
			}
			else
			{
				
				writer.WriteName(Fonts.OpenTypeFont.FontFile2Name); // Aways FontFile2
	
				writer.WriteReference(new FontSubsetResource(this.fontFileStream));	

				if(this.fontFile3 != null)
				{
					writer.WriteName(PdfFont.CIDSetKey);

					writer.WriteReference(new EmbeddedCidToGidStream(this.fontFile3));

				}
			}

			writer.WriteDictionaryClose();

			writer.WriteEndObject();
		}
 


		internal PdfMerging.PdfArray BBox
		{
			get
			{
				return this.fontBBox;
			}
		}


	}
}
