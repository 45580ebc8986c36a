/*
 * Lays out a paragraph box with a TextStyle. Arranging, splitting, drawing and continuation are
 * passed to inherited box helpers, and when rendering, the content is placed under a Paragraph
 * structure element.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class ParagraphLayoutElement : BoxLayoutElement
    {
        /// <summary>
        ///  Copies the Styles of the current object to a new object. The reference of the parent layout element is also copied to the new object.
        /// </summary>
        /// <returns>Clone of the current object</returns>
        internal override LayoutElement Clone()
        {

            // The parent reference is shared, while Styles, BoxStyles and Lines (when present) are
            // replaced by their Clone results. The casts require those clones to keep their types,
            // and Lines stays unset when this element has none.
            ParagraphLayoutElement box = new ParagraphLayoutElement();
            box.ParentLayoutElement = ParentLayoutElement;
            box.Styles = (TextStyle)Styles.Clone();
            box.BoxStyles = (BoxStyle)BoxStyles.Clone();
            box.IsBlockElement = IsBlockElement;
            if (Lines != null)
                box.Lines = Lines.Clone();


            return box;

        }
        private TextStyle styles = new TextStyle();
        internal override StyleBase Styles
        {
            get
            {
                return styles;
            }
            set
            {
                // Assigning a non-null value that is not a TextStyle throws InvalidCastException
                // here.
                styles = (TextStyle)value;
            }
        }
        private bool isBlockElement;

        internal override bool IsBlockElement
        {
            get { return isBlockElement; }
            set { isBlockElement = value; }
        }

        internal override int Id
        {
            get { return 57; }
        }

        /// <summary>
        /// Element that receives the content when the box splits
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                // Each read builds a new empty paragraph element, so callers get a separate
                // instance every time.
                return new ParagraphLayoutElement();
            }
        }

        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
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

        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement owner, ref List<RelationEntry> relations)
        {
            StructureElement newOwner = null;
            // A new Paragraph structure element is created under owner unless owner already is a
            // Paragraph, in which case that owner is reused.
            if (owner.TagType == null || owner.TagType != StructureTagType.Paragraph)
            {
                newOwner = new StructureElement(StructureTagType.Paragraph, true);
                newOwner.Parent = owner;
            }
            else
            {
                newOwner = owner;
            }

            // A relation keyed by this object's hash code is recorded only when Relation is None
            // or First. Other kinds draw without adding an entry.
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), newOwner));
            }

            DrawWithRelations(writer, x, y, newOwner, ref relations);
        }
    }
}
