/*
 * Lays out and draws a box that is block-level by default and carries its own TableStyleSet.
 * Split, Draw2 and Render branch on IsBlockElement in the same way as the paragraph element.
 * Render always wraps the content in a new Caption structure element under the given structure.
 * When the parent has a particular Id, a top offset is worked out from the parent's border
 * heights, border spacing and top margin.
 */
using App.Html.Styling;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class TableElement : BoxLayoutElement
    {
        internal override StyleBase Styles
        {
            get { return this.styles; }
            set { this.styles = (TextStyle)value; }
        }
        private TextStyle styles = new TextStyle();

        /// <summary>
        /// Starts as an empty TableStyleSet. Clone shares this object rather than copying it, so
        /// changes made through a clone also affect the original.
        /// </summary>
        internal override TableStyleSet TableStyles
        {
            get { return this.tableStyles; }
            set { this.tableStyles = value; }
        }
        private TableStyleSet tableStyles = new TableStyleSet();

        internal override int Id
        {
            get { return 258605815; }
        }
        private bool isBlockElement = true;

        internal override bool IsBlockElement
        {
            get { return this.isBlockElement; }
            set { this.isBlockElement = value; }
        }
        /// <summary>
        /// The marquee direction and enable flag pass to the new element, so content that continues
        /// after a split keeps the same marquee behaviour.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                TableElement result = new TableElement();
                result.MarqueeDirection = MarqueeDirection;
                result.MarqueeEnable = MarqueeEnable;
                return result;
            }
        }

        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            this.EnsureMaxNonBreakableWidth();
            return this.MaxNonBreakableContentWidth;
        }
        internal override void Arrange()
        {
            this.EnsureMaximumContentWidth();
        }
        /// <summary>
        /// Block mode uses LayoutBlockBox and inline mode uses LayoutWithSizing, matching the
        /// branches in Draw2 and Render.
        /// </summary>
        internal override LayoutElement Split(Length2 width, Length2 height)
        {
            if (this.IsBlockElement == true)
            {
                return LayoutBlockBox(width, height);
            }
            else
            {
                return LayoutWithSizing(width, height);
            }
        }
        /// <summary>
        /// For a parent with the checked Id, topOffset starts from the parent's collapsed top
        /// height under collapsed borders, or from its full top height otherwise. It then adds any
        /// vertical border spacing and subtracts the parent's top margin. Example: TopHeight 10,
        /// spacing 2 and margin 3 give 9.
        /// </summary>
        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            if (this.IsBlockElement == true)
            {
                LayoutElement parent = this.ParentLayoutElement;
                Length2 topOffset = Length2.Zero;
                if (parent.Id == 144937050)
                {
                    if (parent.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
                    {
                        topOffset = parent.BoxStyles.CollapsedTopHeight;
                    }
                    else
                    {
                        topOffset = parent.BoxStyles.TopHeight;
                    }
                    if (parent.TableStyles.VerticalBorderSpacing != null)
                    {
                        topOffset = Length2.Add(topOffset, parent.TableStyles.VerticalBorderSpacing.Value);
                    }
                    topOffset = Length2.Subtract(topOffset, parent.BoxStyles.Margin.Top);
                }
                this.DrawBlock(writer, x, y);
                return;
            }
            this.DrawBox(writer, x, y);
        }
        /// <summary>
        /// A new Caption element is created on every call and parented to structure. No relation
        /// entry is added here.
        /// </summary>
        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement structure, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            StructureElement caption = new StructureElement(StructureTagType.Caption, true);
            caption.Parent = structure;
            if (this.IsBlockElement == true)
            {
                LayoutElement parent = this.ParentLayoutElement;
                Length2 topOffset = Length2.Zero;
                if (parent.Id == 144937050)
                {
                    if (parent.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
                    {
                        topOffset = parent.BoxStyles.CollapsedTopHeight;
                    }
                    else
                    {
                        topOffset = parent.BoxStyles.TopHeight;
                    }
                    if (parent.TableStyles.VerticalBorderSpacing != null)
                    {
                        topOffset = Length2.Add(topOffset, parent.TableStyles.VerticalBorderSpacing.Value);
                    }
                    topOffset = Length2.Subtract(topOffset, parent.BoxStyles.Margin.Top);
                }
                this.DrawInlineAnnotated(writer, x, y, caption, ref relations);
                return;
            }
            this.DrawWithRelations(writer, x, y, caption, ref relations);
        }
        /// <summary>
        /// Copies the parent link, the cloned styles, the block flag and cloned lines. The table
        /// styles are passed by reference, not cloned.
        /// </summary>
        internal override LayoutElement Clone()
        {
            TableElement clone = new TableElement();
            clone.ParentLayoutElement = this.ParentLayoutElement;
            clone.Styles = this.Styles.Clone();
            clone.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
            clone.IsBlockElement = this.isBlockElement;
            clone.TableStyles = this.tableStyles;
            if (this.Lines != null)
            {
                clone.Lines = this.Lines.Clone();
            }
            return clone;
        }
    }
}
