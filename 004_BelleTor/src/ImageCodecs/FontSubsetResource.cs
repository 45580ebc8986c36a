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
				TableBuilder ttf = new TableBuilder( ((TrueTypeCidFont)font).GlyfTable.GlyfUsed );

				this.font.HeadTable.AddTo( ttf, 0 );
				this.font.HheaTable.AddTo( ttf, 1 );
				this.font.HmtxTable.AddTo( ttf, 2 );
				if ( ((TrueTypeCidFont)font).CvtTable != null )
					((TrueTypeCidFont)font).CvtTable.AddTo( ttf, 3 );
				if ( ((TrueTypeCidFont)font).FpgmTable != null )
					((TrueTypeCidFont)font).FpgmTable.AddTo( ttf, 4 );
				this.font.MaxpTable.AddTo( ttf, 5 );
				if ( ((TrueTypeCidFont)font).PrepTable != null )
					((TrueTypeCidFont)font).PrepTable.AddTo( ttf, 6 );
				if ( this.font.CmapTable != null )
					this.font.CmapTable.AddTo( ttf, 7 );
				((TrueTypeCidFont)font).GlyfTable.Subset( ((TrueTypeCidFont)font).GlyfTable.GlyfUsed );
				((TrueTypeCidFont)font).GlyfTable.AddTo( ttf, 8 );
				((TrueTypeCidFont)font).LocaTable.AddTo( ttf, true, 9 );
				if ( this.font.NameTable != null )
					this.font.NameTable.AddTo( ttf, 10 );
				ttf.WriteStreamObject( writer );
			}
		}

		public override ResourceKind ResourceType
		{
			get
			{
				return resourceType;
			}
		}
	}
}
