/*
 * Layout element for a text box that carries a TextStyle and uses BoxLayoutElement helpers for
 * measuring, splitting and drawing. Split always uses LayoutWithSizing and Draw2 always uses
 * DrawBox, whatever IsBlockElement holds. Render places the content under a Paragraph structure
 * tag, reusing the parent's tag when it is already a paragraph. GetContinuation splits off the
 * first word.
 */
using System.Collections.Generic;
using Units;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using App.Html.Styling;

namespace Layout
{
	internal class FontLayout:BoxLayoutElement
	{
		private TextStyle styles = new TextStyle();
		internal override StyleBase Styles
		{
			get
			{
				return styles;
			}
			set
			{
				this.styles = (TextStyle)value;
			}
		}
		private bool isBlockElement;
		internal override bool IsBlockElement
		{
			get
			{
				return isBlockElement;
			}
			set
			{
				this.isBlockElement = value;
			}
		}
		internal override int Id
		{
			get{return 6968946;}
		}
		internal override BoxLayoutElement GetSplittedElement
		{
			get{return new FontLayout();}
		}
		internal override Length2 GetMaxNonBreakableContentWidth()
		{
			EnsureMaxNonBreakableWidth();
			return this.MaxNonBreakableContentWidth;
		}
		internal override void Arrange()
		{
			EnsureMaximumContentWidth();
		}
		internal override LayoutElement Split(Length2 width, Length2 height)
		{
			return LayoutWithSizing(width, height);
		}	
		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{ 
			DrawBox(writer, x, y);
		}		
		internal override LayoutElement GetContinuation()
		{
			return SplitFirstWord();
		}
		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement temp, ref List<RelationEntry> relations)
		{
			StructureElement tag = null;			
			// If the parent tag is already a Paragraph it is reused. Otherwise a new Paragraph tag
			// is created as its child, so the content always ends up in a paragraph.
			if(temp.TagType == null || temp.TagType != StructureTagType.Paragraph)
			{
				tag = new StructureElement(StructureTagType.Paragraph, true);
				tag.Parent = temp;
			}
			else
			{
				tag = temp;
			}
			// Only an unsplit element (None) or the first piece of a split (First) adds a relation
			// entry, keyed by this object's hash code.
			if(this.Relation == ResultKind.First || this.Relation == ResultKind.None)
			{
				relations.Add(new RelationEntry(GetHashCode(), tag));
			}
			DrawWithRelations(writer, x, y, tag, ref relations);
		}
		/// <summary>
		/// The clone gets the same parent, cloned text and box styles, the block flag and cloned
		/// lines when present. No other state is carried over.
		/// </summary>
		internal override LayoutElement Clone()
		{
			FontLayout clone = new FontLayout();
			clone.ParentLayoutElement = this.ParentLayoutElement;
			clone.Styles = this.Styles.Clone();
			clone.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
			clone.IsBlockElement = this.isBlockElement;
			if(this.Lines != null)
			{
				clone.Lines = this.Lines.Clone();
			}
			return clone;
		}
	}
}
