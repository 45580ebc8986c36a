/*
 * Defines a paragraph element that uses block layout and block drawing when IsBlockElement is set,
 * and inline box layout and drawing otherwise. Each instance owns its own FloatLayoutManager,
 * exposed as PositionBoundingElement. Render picks or creates a paragraph structure element,
 * registers it for the first piece, emits an empty marked-content sequence when there are no
 * lines, and then draws in the matching mode.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;
namespace Layout
{
	internal class ParagraphElement4 : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();
        /// <summary>
        /// The field initializer gives every instance, including clones and split pieces, a new
        /// manager, because neither Clone nor GetSplittedElement copies this one.
        /// </summary>
        private FloatLayoutManager positionBoundingElement = new FloatLayoutManager();
        private bool isBlockElement = true;
		private bool isIgnoreTopMargin = false;
		internal override FloatLayoutManager PositionBoundingElement{get{return positionBoundingElement;}
			set{positionBoundingElement = value;}}
		internal override StyleBase Styles{get{return textStyle;}
			set{textStyle = (TextStyle)value;}}
		internal override bool IsBlockElement{get{return isBlockElement;}
			set{isBlockElement = value;}}
		internal override bool IsIgnoreTopMargin{get{return isIgnoreTopMargin;}
			set{isIgnoreTopMargin = value;}}
		/// <summary>
		/// A fixed type identifier constant for this element kind.
		/// </summary>
		internal override int Id{get{return 33;}}
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }

		/// <summary>
		/// A split piece copies only the marquee direction and enable flag.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				ParagraphElement4 element = new ParagraphElement4();
				element.MarqueeDirection = this.MarqueeDirection;
				element.MarqueeEnable = this.MarqueeEnable;
				return element;
			}
		}

        internal override LayoutElement Split(Length2 availableWidth, Length2 availableHeight)
        {
            if (IsBlockElement)
            {
                return LayoutBlockBox(availableWidth, availableHeight);
            }
            else
            {
                return LayoutWithSizing(availableWidth, availableHeight);
            }
        }

        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            if (IsBlockElement)
            {
                DrawBlock(writer, x, y);
            }
            else
            {
                DrawBox(writer, x, y);
            }
        }

        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parentElement, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            StructureElement paragraph = null;
            // The parent is reused only if it is itself a paragraph and also has a parent of its
            // own; otherwise a new paragraph is nested under it.
            if (parentElement.Parent != null && parentElement.TagType == StructureTagType.Paragraph)
            {
                paragraph = parentElement;
            }
            else
            {
                paragraph = new StructureElement(StructureTagType.Paragraph, true);
                paragraph.Parent = parentElement;
            }

            // Only a None or First piece adds the relation entry, keyed by this object's hash
            // code.
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), paragraph));
            }

            // With no lines, the draw order is advanced and a begin/end marked-content pair with
            // nothing in between is written, so an empty paragraph still leaves a tagged sequence
            // in the output.
            if (Lines == null)
            {
                writer.DocumentWriter.DrawOrder = writer.DocumentWriter.DrawOrder + 1;
                paragraph.BeginMarkedContent(writer);
                PdfDocumentHelper.EndMarkedContent(writer);
            }

            if (IsBlockElement)
            {
                DrawInlineAnnotated(writer, x, y, paragraph, ref relations);
            }
            else
            {
                DrawWithRelations(writer, x, y, paragraph, ref relations);
            }
        }

        /// <summary>
        /// The parent is shared, styles are cloned, and both flags and any lines are copied. The
        /// float manager is not copied; the clone keeps the fresh one from its field initializer.
        /// </summary>
        internal override LayoutElement Clone()
        {
            ParagraphElement4 clone = new ParagraphElement4();
            clone.ParentLayoutElement = ParentLayoutElement;
            clone.Styles = (TextStyle)Styles.Clone();
            clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
            clone.IsIgnoreTopMargin = isIgnoreTopMargin;
            clone.IsBlockElement = isBlockElement;
            if (Lines != null)
            {
                clone.Lines = Lines.Clone();
            }

            return clone;
        }
	}
}
