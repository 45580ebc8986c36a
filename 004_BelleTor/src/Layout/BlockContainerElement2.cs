/*
 * Defines a layout element that lays out, draws and tags its content either as a block or as an
 * inline box, depending on its IsBlockElement flag. Split, Draw2 and Render all check that flag,
 * so one instance follows the same mode through layout, painting and tagged rendering. Render
 * wraps the output in a new paragraph structure element under the caller's parent. Split pieces
 * and clones carry over only the fields their members copy explicitly.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;
namespace Layout
{
	internal class BlockContainerElement2 : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();
		private bool isIgnoreTopMargin = false;
		private bool isBlockElement = true;
		internal override StyleBase Styles{get{return textStyle;}
			set{textStyle = (TextStyle)value;}}
		internal override bool IsBlockElement{get{return isBlockElement;}
			set{isBlockElement = value;}}
		internal override bool IsIgnoreTopMargin{get{return isIgnoreTopMargin;}
			set{isIgnoreTopMargin = value;}}
		/// <summary>
		/// A fresh piece created when this element is split. It copies only the two marquee
		/// settings; styles, lines and flags are left at their defaults for the caller to fill in.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				BlockContainerElement2 element = new BlockContainerElement2();
				element.MarqueeDirection = this.MarqueeDirection;
				element.MarqueeEnable = this.MarqueeEnable;
				return element;
			}
		}

		/// <summary>
		/// A fixed type identifier constant for this element kind.
		/// </summary>
		internal override int Id{get{return 34721;}}
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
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
            StructureElement paragraph = new StructureElement(StructureTagType.Paragraph, true);
            paragraph.Parent = parentElement;
            // Only a None or First piece registers the paragraph under this object's hash code, so
            // later pieces of a split element do not add a second entry.
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), paragraph));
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

        internal override LayoutElement Clone()
        {
            BlockContainerElement2 clone = new BlockContainerElement2();
            // The parent reference is shared with the original, while the two style objects are
            // duplicated through their own Clone methods.
            clone.ParentLayoutElement = ParentLayoutElement;
            clone.Styles = (TextStyle)Styles.Clone();
            clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
            clone.IsIgnoreTopMargin = isIgnoreTopMargin;
            clone.IsBlockElement = isBlockElement;
            if (Lines != null)
            {
                // IsFloatEnable is carried over only when there are lines to clone. A clone with
                // no lines keeps the default float setting.
                clone.IsFloatEnable = IsFloatEnable;
                clone.Lines = Lines.Clone();
            }

            return clone;
        }
	}
}
