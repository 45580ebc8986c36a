/*
 * Holds a table's style values: frame, rules, border spacing on both axes, collapse mode, layout
 * mode, empty-cell handling and caption side. The constructor sets defaults for each of them, with
 * spacing left null. AddNode updates values from parsed declarations chosen by an attribute code,
 * and Clone copies every field declared here into a new instance. ColumnWidthResolver and TableBox
 * read the spacing, collapse mode and layout mode during layout.
 */
using System;

namespace Layout
{
    internal class TableStyleSet : StyleBase
    {
        private HtmlElements.TableFrameKind frame;
        private HtmlElements.TableRulesKind rules;
        /// <summary>
        /// Null until AddNode receives a spacing declaration. GetDeductableWidth,
        /// GetMaxNonBreakableContentWidth and Arrange read Value, which throws on null, while Draw2
        /// and Render fall back to zero.
        /// </summary>
        private System.Nullable<Units.Length2> horizontalBorderSpacing;
        private System.Nullable<Units.Length2> verticalBorderSpacing;
        private App.Html.Styling.BorderCollapseKind borderCollapse;
        /// <summary>
        /// ColumnWidthResolver compares this string with "fixed" to choose the fixed layout
        /// strategy.
        /// </summary>
        private string tableLayout;
        private App.Html.Styling.EmptyCellsKind emptyCells;
        private App.Html.Styling.BoxSide captionSide;
        /// <summary>
        /// The spacing flag is set only by AddNode together with both spacing values.
        /// </summary>
        private bool borderSpacingGiven;
        private bool rulesGiven;
        private bool frameGiven;

        internal TableStyleSet()
        {
            frame = HtmlElements.TableFrameKind.Box;
            rules = HtmlElements.TableRulesKind.None;
            horizontalBorderSpacing = null;
            verticalBorderSpacing = null;
            borderCollapse = App.Html.Styling.BorderCollapseKind.Separate;
            tableLayout = "auto";
            emptyCells = App.Html.Styling.EmptyCellsKind.Normal;
            captionSide = App.Html.Styling.BoxSide.Top;
            borderSpacingGiven = false;
            rulesGiven = false;
            frameGiven = false;
        }

        /// <summary>
        /// Returns the shared StyleBase.TableAttributes array, the same array for every instance.
        /// </summary>
        internal override int[] AttributeCodes
        {
            get { return StyleBase.TableAttributes; }
        }

        internal HtmlElements.TableFrameKind Frame
        {
            get { return frame; }
            set { frame = value; }
        }

        internal bool FrameGiven
        {
            get { return frameGiven; }
            set { frameGiven = value; }
        }

        internal HtmlElements.TableRulesKind Rules
        {
            get { return rules; }
            set { rules = value; }
        }

        internal bool RulesGiven
        {
            get { return rulesGiven; }
            set { rulesGiven = value; }
        }

        internal System.Nullable<Units.Length2> HorizontalBorderSpacing
        {
            get { return horizontalBorderSpacing; }
            set { horizontalBorderSpacing = value; }
        }

        internal System.Nullable<Units.Length2> VerticalBorderSpacing
        {
            get { return verticalBorderSpacing; }
            set { verticalBorderSpacing = value; }
        }

        internal bool BorderSpacingGiven
        {
            get { return borderSpacingGiven; }
            set { borderSpacingGiven = value; }
        }

        internal App.Html.Styling.BorderCollapseKind BorderCollapse
        {
            get { return borderCollapse; }
            set { borderCollapse = value; }
        }

        internal string TableLayout
        {
            get { return tableLayout; }
            set { tableLayout = value; }
        }

        internal App.Html.Styling.EmptyCellsKind EmptyCells
        {
            get { return emptyCells; }
            set { emptyCells = value; }
        }

        internal App.Html.Styling.BoxSide CaptionSide
        {
            get { return captionSide; }
            set { captionSide = value; }
        }

        /// <summary>
        /// The spacing values are nullable structs, so the clone holds its own copies; the layout
        /// string is shared by reference.
        /// </summary>
        internal override StyleBase Clone()
        {
            TableStyleSet clone = new TableStyleSet();
            clone.BorderCollapse = BorderCollapse;
            clone.BorderSpacingGiven = BorderSpacingGiven;
            clone.CaptionSide = CaptionSide;
            clone.EmptyCells = EmptyCells;
            clone.Frame = Frame;
            clone.FrameGiven = FrameGiven;
            clone.HorizontalBorderSpacing = HorizontalBorderSpacing;
            clone.Rules = Rules;
            clone.RulesGiven = RulesGiven;
            clone.TableLayout = TableLayout;
            clone.VerticalBorderSpacing = VerticalBorderSpacing;
            return clone;
        }

        /// <summary>
        /// Codes are matched as they stand, and unlisted codes are ignored. Only the spacing case
        /// checks source for null; the others cast it directly, so a null source throws
        /// NullReferenceException and a source of another type throws InvalidCastException.
        /// </summary>
        internal override void AddNode(int code, App.Html.Styling.AttributeSource source)
        {
            switch (code)
            {
                case 200780672:
                    if (source != null && ((App.Html.Styling.SpacingDeclaration)source).Spacing != null)
                    {
                        borderSpacingGiven = true;
                        // Both axes and the given flag are set together from one declaration.
                        horizontalBorderSpacing = new System.Nullable<Units.Length2>(((App.Html.Styling.SpacingDeclaration)source).Spacing.HorizontalLength);
                        verticalBorderSpacing = new System.Nullable<Units.Length2>(((App.Html.Styling.SpacingDeclaration)source).Spacing.VerticalLength);
                    }
                    break;
                case 1352615981:
                    borderCollapse = ((App.Html.Styling.CollapseDeclaration)source).CollapseValue.CollapseValue;
                    break;
                case 1005822593:
                    tableLayout = ((App.Html.Styling.TableLayoutProperty)source).LayoutValue.LayoutStyle;
                    break;
                case 2066421648:
                    emptyCells = ((App.Html.Styling.CellValueProperty)source).CellValue.Type;
                    break;
                case 275611842:
                    captionSide = ((App.Html.Styling.BoxSideDeclaration)source).SideValue.CaptionValue;
                    break;
            }
        }
    }
}
