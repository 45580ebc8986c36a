/*
 * Holds a block of shaped text lines with alignment, colours, outline and underline, and draws it
 * onto a content writer at the top, centre or bottom of the element box. During pagination the
 * element reports how much of it fits a given height and registers break ranges between its lines.
 * It can also split itself into a continuation whose lines are cut from its own layout. When the
 * document is tagged, drawing wraps the text in paragraph structure tags.
 */
using System;
using Graphics.BelleTor;
using Core.BelleTor.Text;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using BelleTor.LayoutEngine.Layout;

namespace ReportRendering
{
	internal class TextBlockElement : PageElementBase
	{
		private TextLayout2 _ShapedTextLines;
		private TextAlignment _Align;
		private VerticalAlign _VAlign = VerticalAlign.Top;
		private Color2 _TextColor;
		private Color2 _TextOutlineColor;
		private float _TextOutlineWidth;
		private bool _Underline;
		private short _RelationshipId;

		#region constructors

		/// <summary>
		/// Copy constructor used by Clone; the line layout is cloned, and its leading and paragraph
		/// settings are then copied from the source layout.
		/// </summary>
		internal TextBlockElement(TextBlockElement source) : base(source.X, source.Y, source.Height)
		{
			this.AddLicenseLevel(33);

			this._ShapedTextLines = source.Lines.Clone();
			this._Align = source._Align;
			this._VAlign = source._VAlign;
			this._TextColor = source._TextColor;
			this._Underline = source._Underline;
			this._TextOutlineColor = source._TextOutlineColor;
			this._TextOutlineWidth = source._TextOutlineWidth;
			this.Angle = source.Angle;
			this._RelationshipId = source._RelationshipId;

			this._ShapedTextLines.Leading = source._ShapedTextLines.Leading;
			this._ShapedTextLines.AutoLeading = source._ShapedTextLines.AutoLeading;
			this._ShapedTextLines.CleanParagraphBreaks = source._ShapedTextLines.CleanParagraphBreaks;
			this._ShapedTextLines.ParagraphIndent = source._ShapedTextLines.ParagraphIndent;
			this._ShapedTextLines.ParagraphSpacing = source._ShapedTextLines.ParagraphSpacing;
		}

		/// <summary>
		/// Builds a continuation from a text area: the lines are split from the source layout at
		/// offset y, and the styling and relationship id come from the source.
		/// </summary>
		internal TextBlockElement(Units.Length2 x, Units.Length2 y, BelleTor.PageElements.TextArea text)	: base(text.X, x, y, text.Angle)
		{
			this._ShapedTextLines = text.Lines.SplitFrom((float)Units.Length2.ToDouble(y));
			this._Align = text.Align;
			this._VAlign = text.VAlign;
			this._TextColor = text.TextColor;
			this._TextOutlineColor = text.TextOutlineColor;
			this._TextOutlineWidth = text.TextOutlineWidth;
			this._Underline = text.Underline;
			this._RelationshipId = text.RelationshipId;
		}

		/// <summary>
		/// Works like the text area constructor but continues another text block; CreateSplit uses
		/// it.
		/// </summary>
		internal TextBlockElement(Units.Length2 x, Units.Length2 y, TextBlockElement source) : base(source.X, x, y, source.Angle)
		{
			this._ShapedTextLines = source.Lines.SplitFrom((float)Units.Length2.ToDouble(y));
			this._Align = source.Align;
			this._VAlign = source.VAlign;
			this._TextColor = source.TextColor;
			this._TextOutlineColor = source._TextOutlineColor;
			this._TextOutlineWidth = source._TextOutlineWidth;
			this._Underline = source.Underline;
			this._RelationshipId = source.RelationshipId;
		}

		#endregion constructors

		#region properties

		internal TextLayout2 Lines
		{
			get{ return this._ShapedTextLines; }
		}

		internal TextAlignment Align
		{
			get{ return this._Align; }
		}

		internal VerticalAlign VAlign
		{
			get{ return this._VAlign; }
		}

		internal Color2 TextColor
		{
			get{ return this._TextColor; }
		}

		internal bool Underline
		{
			get{ return this._Underline; }
		}

		internal override short RelationshipId
		{
			get{ return this._RelationshipId; }
		}

		#endregion properties

		#region methods

		/// <summary>
		/// Vertical placement example: with Y 100, Height 50 and text height 20, Top draws at 100,
		/// Center at 100 + 25 - 10 = 115, and Bottom at 100 + 50 - 20 = 130.
		/// </summary>
		protected override void DrawRotated(ContentWriter writer)
		{
			if (writer.Document.Tag != null)
			{
				// Tagged output switches the writer to text mode and resets the line layout before
				// the tagged draw, then returns so the text is not drawn a second time.
				writer.SetTextMode ();
				this._ShapedTextLines.ResetLayout ( );
				this.DrawWithTags(writer);
				return;
			}

			switch(this._VAlign)
			{
				case VerticalAlign.Top:
					this._ShapedTextLines.Draw(writer, base.X, base.Y, this._Align, this._TextColor, this._TextOutlineColor, this._TextOutlineWidth, this._Underline, false, false);
				break;

				case VerticalAlign.Center:
					float num = base.Y + base.Height / 2f - this._ShapedTextLines.GetTextHeight ( ) / 2f;
					this._ShapedTextLines.Draw(writer, base.X, num, this._Align, this._TextColor, this._TextOutlineColor, this._TextOutlineWidth, this._Underline, false, false);
				break;

				case VerticalAlign.Bottom:
					float num2 = base.Y + base.Height - this._ShapedTextLines.GetTextHeight ( );
					this._ShapedTextLines.Draw(writer, base.X, num2, this._Align, this._TextColor, this._TextOutlineColor, this._TextOutlineWidth, this._Underline, false, false);
				break;
			}
		}
		/// <summary>
		/// When the layout needs nested tags, a paragraph structure element with a layout rectangle
		/// attribute is built, parented to any current container, and passed to the line drawer.
		/// Otherwise a paragraph is opened as marked content around the whole draw.
		/// </summary>
		private void DrawWithTags(ContentWriter writer)
		{
			AttributeList taggedText = null;
			ClassList taggedTable = null;
			StructureElement tag = null;
			if ( this._ShapedTextLines.NeedNestedTag )
			{
				tag = new StructureElement ( StructureTagType.Paragraph, true );
				Graphics.BelleTor.Attribute marker = new Graphics.BelleTor.Attribute(AttributeOwner.Layout);
				marker.AddLayoutRectangleAttribute(writer, this);
				tag.AttributeLists.Add(marker);

				// For underlined text, the line drawer also receives a copy of the tag's attribute
				// list.
				if(this._Underline)				
					taggedText = tag.GetAttributeListCopy ( );				

				tag.Order = this.TagOrder;
				if(writer.ContainerTag != null)
					tag.Parent = writer.ContainerTag;
			}
			else
			{
				StructureElement paragraphTag = new StructureElement ( StructureTagType.Paragraph, true );
				paragraphTag.Order = base.TagOrder;
				paragraphTag.BeginMarkedContent(writer, this);
			}

			switch(this._VAlign)
			{
				case VerticalAlign.Top:
					this._ShapedTextLines.DrawForTagging(writer, base.X, base.Y, this._Align, this._TextColor, this._TextOutlineColor, this._TextOutlineWidth, this._Underline, false, false, tag, taggedText, taggedTable);
				break;

				case VerticalAlign.Center:
					float num = base.Y + base.Height / 2f - this._ShapedTextLines.GetTextHeight ( ) / 2f;
					this._ShapedTextLines.DrawForTagging(writer, base.X, num, this._Align, this._TextColor, this._TextOutlineColor, this._TextOutlineWidth, this._Underline, false, false, tag, taggedText, taggedTable);
				break;

				case VerticalAlign.Bottom:
					float num2 = base.Y + base.Height - this._ShapedTextLines.GetTextHeight ( );
					this._ShapedTextLines.DrawForTagging(writer, base.X, num2, this._Align, this._TextColor, this._TextOutlineColor, this._TextOutlineWidth, this._Underline, false, false, tag, taggedText, taggedTable);
				break;
			}

			// Marked content is closed here only on the non-nested path, where it was opened, and
			// only when underline is off.
			if (!this._ShapedTextLines.NeedNestedTag && !this._Underline)			
				PdfDocumentHelper.EndMarkedContent ( writer );			
		}

		internal override byte PageElementType
		{
			get{ return 70; }
		}

		/// <summary>
		/// A single visible line, or a first break line equal to the visible line count, leaves
		/// formatting to the base class. Otherwise a break range is registered from the element top
		/// to the bottoms of the first and last break lines, both measured from Y.
		/// </summary>
		internal override void ApplyFormatting(App.Pagination.LayoutContext context)
		{
			if ( this._ShapedTextLines.VisibleLineCount == 1 )
			{
				base.ApplyFormatting ( context );
				return;
			}
			int num = this._ShapedTextLines.GetFirstBreakLine ( );
			if ( this._ShapedTextLines.VisibleLineCount == num )
			{
				base.ApplyFormatting ( context );
				return;
			}
			Units.Length2 firstBottom = Units.Length2.FromSingle(this._ShapedTextLines.GetTextHeight ( num ) + base.Y );
			int num2 = this._ShapedTextLines.GetLastBreakLine ( );
			Units.Length2 lastBottom = Units.Length2.FromSingle(this._ShapedTextLines.GetTextHeight ( num2 ) + base.Y );
			context.AddBreakRange ( base.Top, firstBottom, lastBottom );
		}

		/// <summary>
		/// A positive offset reduces TPointY by the same amount; the line layout itself is not
		/// touched.
		/// </summary>
		internal override void ShiftVertical(Units.Length2 offset)
		{
			base.TPointY = Units.Length2.Subtract ( base.TPointY, offset );
		}

		/// <summary>
		/// Returns how much height the text takes within availableHeight. With Leading 12, less
		/// than 12 available asks for a split, and more than the full required height returns that
		/// required height. Otherwise, if 4 lines fit, the legacy rule gives 4 × 12 + 0.001 =
		/// 48.001, and the current rule also subtracts the font's line gap at this font size.
		/// </summary>
		internal override Units.Length2 AdjustHeight(Units.Length2 availableHeight)
		{
			if ( Units.Length2.LessThan ( availableHeight, Units.Length2.FromDouble((double) this._ShapedTextLines.Leading ) ) )
			{
				return App.Pagination.LayoutPartBuilder.SplitActionSplit;
			}
			if ( Units.Length2.GreaterThan ( availableHeight, Units.Length2.FromDouble((double) this._ShapedTextLines.GetRequiredHeight ( 0 ) ) ) )
			{
				return Units.Length2.FromDouble((double) this._ShapedTextLines.GetRequiredHeight ( 0 ) );
			}
			float height = this._ShapedTextLines.Height;
			// Lines.Height drives VisibleLineCount, so it is set temporarily and restored below;
			// AdjustHeight must leave the element unchanged.
			this._ShapedTextLines.Height = (float) Units.Length2.ToDouble ( availableHeight );
			Units.Length2 result;
			if ( PageSettings.UseLegacyTextHeightCalculations )
			{
				result = Units.Length2.FromDouble((double) ( (double) this._ShapedTextLines.VisibleLineCount * (double) this._ShapedTextLines.Leading ) + 0.001 );
			}
			else
			{
				result = Units.Length2.FromDouble((double) ( (double) this._ShapedTextLines.VisibleLineCount * (double) this._ShapedTextLines.Leading - (double) this._ShapedTextLines.Font.GetLineGap ( this._ShapedTextLines.FontSize ) ) + 0.001 );
			}
			this._ShapedTextLines.Height = height;
			return result;
		}

		/// <summary>
		/// Fits the lines to availableHeight and, unlike AdjustHeight, keeps that height on this
		/// layout. If some lines no longer fit, a continuation is built at x zero and y equal to
		/// Height + 0.001 minus availableHeight; with Height 100 and 40 available, y is 60.001. If
		/// every line fits, null means no split is needed.
		/// </summary>
		internal override DocumentElement CreateSplit(Units.Length2 availableHeight)
		{
			this._ShapedTextLines.Height = (float) Units.Length2.ToDouble ( availableHeight );
			if ( this._ShapedTextLines.VisibleLineCount < this.Lines.Count )
			{
				return new TextBlockElement ( Units.Length2.Zero, Units.Length2.Subtract ( Units.Length2.FromDouble((double) ( (double) this.Height + 0.001 ) ), availableHeight ), this );
			}
			return null;
		}

		/// <summary>
		/// Goes through the copy constructor, which also clones the line layout.
		/// </summary>
		internal override DocumentElement Clone()
		{
			return new TextBlockElement (this);
		}
		#endregion methods
	}
}
