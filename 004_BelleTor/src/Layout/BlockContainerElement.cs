/*
 * Represents a block container in layout. Its layout, drawing and tagged rendering each branch on
 * the IsBlockElement flag, choosing between the base class's block-box routines and its sized-box
 * routines. The Id given at construction is kept through splitting and cloning. During Render, the
 * Id also picks the heading level of the structure element that wraps the content. Render adds a
 * relation entry for the only or first fragment of a split element, and writes an empty
 * marked-content sequence when there are no lines, before passing the structure element to the
 * drawing routine.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;
using Core.BelleTor.PageElements.Html;

namespace Layout{
	internal class BlockContainerElement : BoxLayoutElement{

		#region Private
		/// <summary>
		/// Backing field for IsIgnoreTopMargin; false until something sets it.
		/// </summary>
		private bool ignoreTopMargin;			//IgnoreTopMargin

		/// <summary>
		/// Fixed at construction and has no setter, so split and cloned copies receive it through
		/// the constructor.
		/// </summary>
		private int id;			//Id

		/// <summary>
		/// The Styles setter casts to TextStyle, so assigning a style of another type throws
		/// InvalidCastException.
		/// </summary>
		private TextStyle styles = new TextStyle();

		/// <summary>
		/// Starts true, so Split, Draw2 and Render take the block path until the flag is changed.
		/// </summary>
		private bool isBlockElement = true;
		#endregion

		#region Constructor
		internal BlockContainerElement(int id):base(){
			this.id=id;
		}
		#endregion

		#region Public-Properties

		internal override StyleBase Styles{
			get{
				return styles;
			}
			set{
				styles = (TextStyle)value;
			}
		}

		internal override bool IsBlockElement{
			get{
				return isBlockElement;
			}
			set{
				isBlockElement=value;
			}
		}

		internal override bool IsIgnoreTopMargin{
			get{
				return ignoreTopMargin;
			}
			set{
				ignoreTopMargin=value;
			}
		}
		internal override int Id{
			get{
				return id;
			}
		}
		/// <summary>
		/// Builds a fresh element for the continuation of a split. Only the Id and the marquee
		/// settings carry over; styles, box styles and lines are not copied here.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement{
			get{
				BlockContainerElement temp = new BlockContainerElement(id);
				temp.MarqueeDirection=MarqueeDirection;
				temp.MarqueeEnable=MarqueeEnable;
				return temp;
			}
		}
		#endregion

		#region Internal-Methods

		/// <summary>
		/// EnsureMaxNonBreakableWidth fills MaxNonBreakableContentWidth before it is read.
		/// </summary>
		internal override Units.Length2 GetMaxNonBreakableContentWidth(){
			EnsureMaxNonBreakableWidth();			
			return MaxNonBreakableContentWidth;

		}

		/// <summary>
		/// Arranging only makes sure the maximum content width has been worked out.
		/// </summary>
		internal override void Arrange(){
			EnsureMaximumContentWidth();
		}

		internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight){

			if(IsBlockElement){
				return LayoutBlockBox(availableWidth, availableHeight);
			}else{
				return LayoutWithSizing(availableWidth, availableHeight);
			}


		}

		internal override void Draw2(ContentWriter writer, Units.Length2 x, Units.Length2 y)
		{

			if(IsBlockElement){
				DrawBlock(writer, x, y);
			}else{
				DrawBox(writer, x, y);
			}
		}

		/// <summary>
		/// Wraps the output in a heading structure element chosen by Id, links it under the parent,
		/// and then draws with relations or annotations.
		/// </summary>
		internal override void Render(ContentWriter writer, Units.Length2 x, Units.Length2 y,StructureElement parent,ref List<RelationEntry> relations){

			StructureElement tstruct = null;

			// Each of six Id values selects one heading level, from one to six.
			switch(Id){
				case 879:
					tstruct = new StructureElement(StructureTagType.HeadingLevel1, true);
					break;
				case 3119:
					tstruct = new StructureElement(StructureTagType.HeadingLevel2, true);
					break;
				case 687:
					tstruct = new StructureElement(StructureTagType.HeadingLevel3, true);
					break;
				case 3375:
					tstruct = new StructureElement(StructureTagType.HeadingLevel4, true);
					break;
				case 431:
					tstruct = new StructureElement(StructureTagType.HeadingLevel5, true);
					break;
				case 3567:
					tstruct = new StructureElement(StructureTagType.HeadingLevel6, true);
					break;
			}

			tstruct.Parent = parent;
			
			// Only an unsplit element or the first fragment adds a relation entry keyed by its
			// hash code, so later fragments of the same element do not add another.
			if(Relation==ResultKind.None || Relation==ResultKind.First){
				relations.Add(new RelationEntry(GetHashCode(),tstruct));
			}

			// With no lines there is nothing to draw, but the draw order still advances and an
			// empty marked-content sequence is written for the tag.
			if(Lines==null){
				writer.DocumentWriter.DrawOrder ++;
				tstruct.BeginMarkedContent(writer);
				PdfDocumentHelper.EndMarkedContent(writer);
			}

			if(isBlockElement){
				DrawInlineAnnotated(writer, x, y, tstruct, ref relations);
			}else{
				DrawWithRelations(writer, x, y, tstruct, ref relations);
			}

		}


		/// <summary>
		/// Copies the Id, the parent, cloned text and box styles, the block flag and cloned lines.
		/// Marquee settings are not copied here, unlike in GetSplittedElement.
		/// </summary>
		internal override LayoutElement Clone()
		{
			BlockContainerElement temp= new BlockContainerElement(Id);
			temp.ParentLayoutElement=ParentLayoutElement;
			temp.Styles=Styles.Clone();
			temp.BoxStyles = (BoxStyle)BoxStyles.Clone();
			temp.IsBlockElement=isBlockElement;
			if(Lines!=null)
			{
				temp.Lines = Lines.Clone();
			}
			return temp;
		}
		#endregion
	}
}
