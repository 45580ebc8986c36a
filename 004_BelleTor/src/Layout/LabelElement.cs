/*
 * Lays out a label as a box element. Splitting is handed to LayoutWithSizing and drawing to
 * DrawBox. Render always opens a new Figure structure element under the given parent, gives it a
 * generated alternate text, and records it as a relation for the first or only fragment before
 * drawing through DrawWithRelations.
 */
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Units;
using Layout;
using System.Collections.Generic;
namespace Layout
{
    internal class LabelElement : BoxLayoutElement
    {
        internal override StyleBase Styles
        {
            get { return _textStyles; }
            set { _textStyles = (TextStyle)value; }
        }

        internal override int Id
        {
            get { return 673419368; }
        }

        bool _isBlockElement = false;
        internal override bool IsBlockElement
        {
            get
            {
                return _isBlockElement;
            }
            set
            {
                _isBlockElement = value;
            }
        }

        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                return new LabelElement();
            }
        }
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            this.EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            this.EnsureMaximumContentWidth();
        }
        internal override LayoutElement Split(Length2 width, Length2 height)
        {
            // Unlike FormInputElement, there is no fixed-height check; LayoutWithSizing decides
            // how the label breaks.
            return LayoutWithSizing(width, height);
        }
        internal override void Draw2(ContentWriter writer,
          Length2 x, Length2 y)
        {
            DrawBox(writer, x, y);
        }

        internal override void Render(ContentWriter writer, Length2 x, Length2 y,
            StructureElement parent, ref List<RelationEntry> relations)
        {
            // A new Figure is created even when the parent is already a Figure, unlike
            // FormInputElement, which reuses it.
            StructureElement figure = new StructureElement(StructureTagType.Figure, true);
            figure.AlternateText = "Label" + HtmlArea.GetNextId(1);               
            figure.Parent = parent;     
            // Only a fragment whose Relation is None or First adds an entry keyed by GetHashCode.
            // Fragments with any other Relation value add none.
            if (this.Relation == ResultKind.None || this.Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), figure));

            } 
            DrawWithRelations(writer, x, y, figure, ref relations);
        }

        /// <summary>
        /// The clone shares the parent reference, gets cloned styles, box styles and Lines, and
        /// keeps the block flag.
        /// </summary>
        internal override LayoutElement Clone()
        {
            LabelElement clone = new LabelElement();

            clone.ParentLayoutElement = this.ParentLayoutElement;

            clone.Styles = (TextStyle)this.Styles.Clone();

            clone.BoxStyles = (BoxStyle)this.BoxStyles.Clone();

            clone.IsBlockElement = this._isBlockElement;
            if (Lines != null)
            {
                clone.Lines = Lines.Clone();
            }

            return clone;
        }

        TextStyle _textStyles = new TextStyle();
    }
}
