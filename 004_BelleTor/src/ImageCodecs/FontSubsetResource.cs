/*
 * Writes one embedded TrueType font object to PDF output, either by copying an existing parsed PDF
 * object or by building a subset from an OpenTypeFont. Each constructor sets one of these two
 * sources, and both RequiredPdfObjects and Draw branch on whether pdfObject is null.
 */
using Fonts;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using PdfMerging;

namespace ImageCodecs
{
	/// <summary>
	/// Represents embedded TrueType font data.
	/// </summary>
	internal class FontSubsetResource : PdfObjectBase
	{
		private PdfObject2 pdfObject;
		private OpenTypeFont font;
		private ResourceKind resourceType = ResourceKind.Default;

		internal FontSubsetResource( PdfObject2 pdfObject )
		{
			this.pdfObject = pdfObject;
		}

		internal FontSubsetResource( OpenTypeFont font )
		{
			this.font = font;
		}

		public override int RequiredPdfObjects
		{
			get
			{
				// A copied object needs one object number, while the subset path reserves two.
				if ( pdfObject != null )
					return 1;
				else
					return 2;
			}
		}

		public override void Draw( PdfWriter writer )
		{
			if ( pdfObject != null )
			{
				writer.WriteBeginObject();
				this.pdfObject.WriteTo( writer );
				writer.WriteEndObject();
			}
			else
			{
				// The subset path needs the font to be a TrueTypeCidFont, or these casts throw
				// InvalidCastException, and only the glyphs in GlyfUsed go into the builder.
				TableBuilder ttf = new TableBuilder( ((TrueTypeCidFont)font).GlyfTable.GlyfUsed );

				this.font.HeadTable.WriteTable( ttf, 0 );
				this.font.HheaTable.WriteTable( ttf, 1 );
				this.font.HmtxTable.WriteTable( ttf, 2 );
				// Optional tables are skipped when they are absent; the numbers passed are each
				// table's fixed slot in the builder, from 0 to 10.
				if ( ((TrueTypeCidFont)font).CvtTable != null )
					((TrueTypeCidFont)font).CvtTable.WriteTable( ttf, 3 );
				if ( ((TrueTypeCidFont)font).FpgmTable != null )
					((TrueTypeCidFont)font).FpgmTable.WriteTable( ttf, 4 );
				this.font.MaxpTable.WriteTable( ttf, 5 );
				if ( ((TrueTypeCidFont)font).PrepTable != null )
					((TrueTypeCidFont)font).PrepTable.WriteTable( ttf, 6 );
				if ( this.font.CmapTable != null )
					this.font.CmapTable.WriteTable( ttf, 7 );
				((TrueTypeCidFont)font).GlyfTable.MarkComposites( ((TrueTypeCidFont)font).GlyfTable.GlyfUsed );
				((TrueTypeCidFont)font).GlyfTable.WriteGlyfTable( ttf, 8 );
				((TrueTypeCidFont)font).LocaTable.WriteGlyphLocations( ttf, true, 9 );
				if ( this.font.NameTable != null )
					this.font.NameTable.WriteTable( ttf, 10 );
				// The builder is written out as a stream object only after all of its tables have
				// been added.
				ttf.WriteStreamObject( writer );
			}
		}

		public override ResourceKind ResourceType
		{
			get
			{
				// The field is never assigned after its initializer, so this is always
				// ResourceKind.Default.
				return resourceType;
			}
		}
	}
}
