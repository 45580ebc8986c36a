/*
 * Layout element for a form container that carries a TextStyle and is a block by default.
 * IsBlockElement picks the layout and drawing paths: block boxes use LayoutBlockBox and DrawBlock,
 * and inline ones use LayoutWithSizing and DrawBox. Render always creates a new Form structure tag
 * as a child of the given tag and draws the content under it.
 */
using System.Collections.Generic;
using Units;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using App.Html.Styling;

namespace Layout
{
	internal class FormLayout:BoxLayoutElement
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
		internal override int Id
		{
			get{return 5629554;}
		}
		/// <summary>
		/// Starts as a block, whereas FontLayout starts as inline.
		/// </summary>
		private bool isBlockElement = true;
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
		internal override BoxLayoutElement GetSplittedElement
		{
			get{return new FormLayout();}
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
			if(this.IsBlockElement)
			{	
				return LayoutBlockBox(width, height);
			}
			else
			{
				return LayoutWithSizing(width, height);
			}
		}			
		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{ 
			if(this.IsBlockElement)
			{
				DrawBlock(writer, x, y);
			}
			else
			{
				DrawBox(writer, x, y);
			}		
		}		
		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement temp, ref List<RelationEntry> relations)
		{
			// Unlike FontLayout, which may reuse a parent Paragraph tag, this always creates a
			// fresh Form tag.
			StructureElement formTag = new StructureElement(StructureTagType.Form, true);	
			formTag.Parent = temp;
			// Only an unsplit element or the first piece of a split registers the Form tag, keyed
			// by this object's hash code.
			if(this.Relation == ResultKind.None || this.Relation == ResultKind.First)
			{
				relations.Add(new RelationEntry(GetHashCode(), formTag));
			}
			// Block forms render through DrawInlineAnnotated, and inline forms through
			// DrawWithRelations.
			if(this.IsBlockElement)
			{
				DrawInlineAnnotated(writer, x, y, formTag, ref relations);
			}
			else
			{
				DrawWithRelations(writer, x, y, formTag, ref relations);
			}

		}
		/// <summary>
		/// The clone gets the same parent, cloned styles, the block flag and cloned lines when
		/// present. No other state is copied.
		/// </summary>
		internal override LayoutElement Clone()
		{
			FormLayout clone = new FormLayout();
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
