/*
 * Lays out one table row whose lines hold the row's cells. It gathers the widest declared or
 * column-assigned width per column, sums cell widths with border spacing to get content widths,
 * and arranges, splits and draws its cells. Drawing comes in two forms: Draw2 paints plainly,
 * while Render also builds a TableRow structure element and records it in a relation list. The
 * row's background is painted inside the borders of the first and last cells. Cells with a row
 * span are listed in sorted order, and Clone copies the row with its styles and lines.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Layout
{
    internal class TableBox : BoxLayoutElement
    {
        private TableStyleSet tableStyles;
        /// <summary>
        /// The setter casts to TextStyle, so assigning any other StyleBase throws
        /// InvalidCastException.
        /// </summary>
        private TextStyle styles = new TextStyle();
        private int rowIndex;
        private int parentLevelRowIndex;
        /// <summary>
        /// Added to y before drawing in both Draw2 and Render.
        /// </summary>
        private Units.Length2 adjustedHeight = Units.Length2.Zero;
        /// <summary>
        /// Only ComputeColumnWidths changes it, and only by incrementing, so it grows with each
        /// call.
        /// </summary>
        private int assignedColWidthCount = 0;

        internal override StyleBase Styles
        {
            get { return styles; }
            set { styles = (TextStyle)value; }
        }

        internal override TableStyleSet TableStyles
        {
            get { return tableStyles; }
            set { tableStyles = value; }
        }

        internal override int Id
        {
            get { return 1946; }
        }

        internal override bool IsBlockElement
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a fresh, empty row that carries the table styles by reference, the marquee
        /// settings and the two measured widths; lines, styles, box styles and row indexes are not
        /// carried over.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                TableBox element = new TableBox();
                element.TableStyles = TableStyles;
                element.MarqueeDirection = MarqueeDirection;
                element.MarqueeEnable = MarqueeEnable;
                element.MaxNonBreakableContentWidth = MaxNonBreakableContentWidth;
                element.MaximumContentWidth = MaximumContentWidth;
                return element;
            }
        }

        internal override int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        internal override int ParentLevelRowIndex
        {
            get { return parentLevelRowIndex; }
            set { parentLevelRowIndex = value; }
        }

        internal Units.Length2 AdjustedHeight
        {
            set { adjustedHeight = value; }
        }

        internal int AssignedColWidthCount
        {
            get { return assignedColWidthCount; }
        }

        /// <summary>
        /// Merges this row's per-column maxima into the caller's arrays, considering only cells
        /// with ColSpan 1. A positive percentage width goes into percentageWidths and replaces the
        /// entry only if larger, so 20% and 30% in the same column leave 30%. Other declared widths
        /// go into widths the same way. A cell without a box width falls back to its ColWidth
        /// value. Only array elements change; the arrays themselves are never replaced.
        /// </summary>
        internal void ResolveColumnWidths(ref Units.Length2[] widths, ref App.Html.Styling.LengthWithAuto[] percentageWidths)
        {
            if (Lines != null)
            {
                LineNode lineNode = Lines.Head;
                ElementNode elementNode = null;
                for (; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    LayoutLine line = lineNode.Line;
                    elementNode = line.Elements.Head;
                    for (; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
                    {
                        if (((TextStyle)elementNode.Element.Styles).ColSpan == 1)
                        {
                            int columnIndex = ((TableCellElement)elementNode.Element).ColumnIndex;
                            Units.Length2 width;
                            if (elementNode.Element.BoxStyles.Width.HasValue)
                            {
                                width = elementNode.Element.BoxStyles.Width.Value;
                                // A zero or negative percentage is not treated as a percentage and
                                // reaches the fixed-width comparison below.
                                if (elementNode.Element.BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Percent && Units.Length2.GreaterThan(width, Units.Length2.Zero))
                                {
                                    // Column indexes beyond percentageWidths are ignored in this
                                    // branch.
                                    if (columnIndex < percentageWidths.Length)
                                    {
                                        if (percentageWidths[columnIndex] != null)
                                        {
                                            if (Units.Length2.LessThan(percentageWidths[columnIndex].Length, width))
                                            {
                                                percentageWidths[columnIndex].Length = width;
                                                percentageWidths[columnIndex].Percentage = true;
                                            }
                                        }
                                        else
                                        {
                                            percentageWidths[columnIndex] = new App.Html.Styling.LengthWithAuto(width);
                                            percentageWidths[columnIndex].Percentage = true;
                                        }
                                    }
                                }
                                else if (widths.Length > columnIndex && Units.Length2.LessThan(widths[columnIndex], width))
                                {
                                    widths[columnIndex] = width;
                                }
                            }
                            else
                            {
                                // Falls back to a width assigned through ColWidth; its Percentage
                                // flag decides which array receives it.
                                if (((TableCellElement)elementNode.Element).ColWidth != null && ((TableCellElement)elementNode.Element).ColWidth.WidthValue != null)
                                {
                                    width = ((TableCellElement)elementNode.Element).ColWidth.WidthValue.Length;
                                    if (((TableCellElement)elementNode.Element).ColWidth.WidthValue.Percentage)
                                    {
                                        if (percentageWidths[columnIndex] != null)
                                        {
                                            if (Units.Length2.LessThan(percentageWidths[columnIndex].Length, width))
                                            {
                                                percentageWidths[columnIndex].Length = width;
                                                percentageWidths[columnIndex].Percentage = true;
                                            }
                                        }
                                        else
                                        {
                                            percentageWidths[columnIndex] = new App.Html.Styling.LengthWithAuto(width);
                                            percentageWidths[columnIndex].Percentage = true;
                                        }
                                    }
                                    else if (Units.Length2.LessThan(widths[columnIndex], width))
                                    {
                                        widths[columnIndex] = width;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new array of columnCount widths built from this row alone. A cell with a box
        /// width writes into slot `position`, the running sum of ColSpan along the line, then adds
        /// its left and right borders and padding. With availableWidth 400, 25%, borders 1 and 1
        /// and padding 2 and 2, the slot gets 100 + 6 = 106. A ColWidth cell instead writes at its
        /// ColumnIndex, keeping the larger value.
        /// </summary>
        internal Units.Length2[] ComputeColumnWidths(int columnCount, Units.Length2 availableWidth)
        {
            Units.Length2[] widths = new Units.Length2[columnCount];
            if (Lines != null)
            {
                LineNode lineNode = Lines.Head;
                ElementNode elementNode = null;
                for (; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    elementNode = lineNode.Line.Elements.Head;
                    // position restarts at 0 for each line.
                    int position = 0;
                    Units.Length2 colWidth;
                    int columnIndex = 0;
                    for (; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
                    {
                        columnIndex = ((TableCellElement)elementNode.Element).ColumnIndex;
                        if (elementNode.Element.BoxStyles.Width.HasValue)
                        {
                            if (elementNode.Element.BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Percent)
                            {
                                // The percentage is divided by 100 before it is multiplied by the
                                // available width.
                                widths[position] = Units.Length2.Convert((float)Units.Length2.Convert(availableWidth) * (float)Units.Length2.Convert(Units.Length2.Divide(elementNode.Element.BoxStyles.Width.Value, 100)));
                            }
                            else
                            {
                                widths[position] = elementNode.Element.BoxStyles.Width.Value;
                            }
                            widths[position] = Units.Length2.Add(widths[position], elementNode.Element.BoxStyles.Border.LeftWidth);
                            widths[position] = Units.Length2.Add(widths[position], elementNode.Element.BoxStyles.Border.RightWidth);
                            widths[position] = Units.Length2.Add(widths[position], elementNode.Element.BoxStyles.Padding.Left);
                            widths[position] = Units.Length2.Add(widths[position], elementNode.Element.BoxStyles.Padding.Right);
                        }
                        else if (((TableCellElement)elementNode.Element).ColWidth != null && ((TableCellElement)elementNode.Element).ColWidth.WidthValue != null)
                        {
                            colWidth = ((TableCellElement)elementNode.Element).ColWidth.WidthValue.Length;
                            // Counted for every ColWidth cell, whether or not its width wins the
                            // comparison.
                            assignedColWidthCount += 1;
                            if (((TableCellElement)elementNode.Element).ColWidth.WidthValue.MetricType == App.Html.Styling.LengthUnit.Ems)
                            {
                                // The font size is truncated to an int before multiplying, so 2 em
                                // at font size 12.7 gives 2 × 12 = 24.
                                colWidth = Units.Length2.Multiply(colWidth, (int)(float)Units.Length2.Convert(((TextStyle)elementNode.Element.Styles).Font.FontSize));
                            }
                            if (Units.Length2.LessThan(widths[columnIndex], colWidth))
                            {
                                widths[columnIndex] = colWidth;
                            }
                        }
                        int colSpan = ((TextStyle)elementNode.Element.Styles).ColSpan;
                        // Advancing by ColSpan puts the next cell with a box width after the
                        // columns this cell spans.
                        position += colSpan;
                    }
                }
            }
            return widths;
        }

        /// <summary>
        /// Sums one leading spacing plus each cell's non-breakable width and one trailing spacing
        /// per cell; cells of 50 and 70 with spacing 2 give 2 + 52 + 72 = 126. Each cell receives
        /// the row's TableStyles before it is measured, and the total is stored as
        /// MaxNonBreakableContentWidth.
        /// </summary>
        internal override Units.Length2 GetMaxNonBreakableContentWidth()
        {
            Units.Length2 total = Units.Length2.Zero;
            Units.Length2 cellWidth = Units.Length2.Zero;
            // Reads Value directly, so HorizontalBorderSpacing must be set before measuring.
            total = Units.Length2.Add(total, tableStyles.HorizontalBorderSpacing.Value);
            if (Lines != null)
            {
                LineNode lineNode = Lines.Head;
                ElementNode elementNode = null;
                for (; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    elementNode = lineNode.Line.Elements.Head;
                    for (; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
                    {
                        elementNode.Element.TableStyles = TableStyles;
                        cellWidth = elementNode.Element.GetMaxNonBreakableContentWidth();
                        total = Units.Length2.Add(total, Units.Length2.Add(cellWidth, tableStyles.HorizontalBorderSpacing.Value));
                    }
                }
            }
            MaxNonBreakableContentWidth = total;
            return total;
        }

        /// <summary>
        /// Uses the same sum as the measurement above, but with each cell's MaximumContentWidth
        /// after that cell's own Arrange has run; the result is stored as MaximumContentWidth.
        /// </summary>
        internal override void Arrange()
        {
            Units.Length2 total = Units.Length2.Zero;
            Units.Length2 cellWidth = Units.Length2.Zero;
            total = Units.Length2.Add(total, tableStyles.HorizontalBorderSpacing.Value);
            if (Lines != null)
            {
                LineNode lineNode = Lines.Head;
                ElementNode elementNode = null;
                for (; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    elementNode = lineNode.Line.Elements.Head;
                    for (; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
                    {
                        elementNode.Element.TableStyles = TableStyles;
                        elementNode.Element.Arrange();
                        cellWidth = elementNode.Element.MaximumContentWidth;
                        total = Units.Length2.Add(total, Units.Length2.Add(cellWidth, tableStyles.HorizontalBorderSpacing.Value));
                    }
                }
            }
            MaximumContentWidth = total;
        }

        internal override LayoutElement Split(Units.Length2 width, Units.Length2 height)
        {
            // When IndexVariableForTd is set, cells are removed first, so the block layout only
            // sees the remaining ones.
            if (IndexVariableForTd)
            {
                RemoveCellsFromIndex();
            }
            return LayoutBlockBox(width, height);
        }

        /// <summary>
        /// Walks all cells across all lines with one counter that is not reset between lines,
        /// removing nodes once the count reaches IndexValueForTd. The node is advanced before
        /// counting and removal.
        /// </summary>
        private void RemoveCellsFromIndex()
        {
            if (Lines != null)
            {
                int count = 0;
                LineNode lineNode = Lines.Head;
                LayoutLine line = null;
                ElementNode elementNode = null;
                for (; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    line = lineNode.Line;
                    elementNode = line.Elements.Head;
                    while (elementNode != null && elementNode.Element != null)
                    {
                        elementNode = elementNode.Next;
                        count++;
                        if (count >= IndexValueForTd)
                        {
                            line.RemoveElement(elementNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spacing defaults to zero when unset. The background starts at x + spacing, and each line
        /// is drawn at the same x and the shifted y, with its HorizontalSpacing set to the row's
        /// spacing.
        /// </summary>
        internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
        {
            Units.Length2 spacing = Units.Length2.Zero;
            if (tableStyles.HorizontalBorderSpacing.HasValue)
            {
                spacing = tableStyles.HorizontalBorderSpacing.Value;
            }
            y = Units.Length2.Add(y, adjustedHeight);
            if (Lines != null)
            {
                DrawTableBackground(writer, Units.Length2.Add(x, spacing), y, Lines.Head);
                for (LineNode lineNode = Lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    LayoutLine line = lineNode.Line;
                    line.HorizontalSpacing = spacing;
                    line.DrawElements(writer, x, y);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as Draw2, but also creates a TableRow structure element under
        /// parent and draws cells with their positions into it. An entry keyed by this row's hash
        /// code is added only when Relation is None or First; other Relation values add none.
        /// </summary>
        internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, ref List<RelationEntry> relations)
        {
            Graphics.BelleTor.StructureElement rowElement = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.TableRow, true);
            rowElement.Parent = parent;
            Units.Length2 spacing = Units.Length2.Zero;
            if (tableStyles.HorizontalBorderSpacing.HasValue)
            {
                spacing = tableStyles.HorizontalBorderSpacing.Value;
            }
            y = Units.Length2.Add(y, adjustedHeight);
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), rowElement));
            }
            if (Lines != null)
            {
                DrawTableBackgroundTagged(writer, Units.Length2.Add(x, spacing), y, Lines.Head);
                for (LineNode lineNode = Lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    LayoutLine line = lineNode.Line;
                    line.HorizontalSpacing = spacing;
                    line.DrawElementsWithPosition(writer, x, y, rowElement, ref relations);
                }
            }
        }

        /// <summary>
        /// Shrinks the paint area to sit inside the borders of the first line's outer cells: left
        /// and top from the first cell, right and bottom from the last. A side counts only when its
        /// style is neither None nor Hidden. With width 200, a left border of 2 and a right border
        /// of 3, x moves by 2 and width becomes 195. Nothing is painted without a
        /// BackgroundImageResource.
        /// </summary>
        private void DrawTableBackground(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, LineNode firstLine)
        {
            Units.Length2 width = Width;
            Units.Length2 height = Height;
            if (firstLine != null && firstLine.Line != null)
            {
                LayoutLine line = firstLine.Line;
                if (line.Elements != null)
                {
                    // Head is used without a null check, so a present Elements list is assumed to
                    // have at least one node.
                    ElementNode elementNode = line.Elements.Head;
                    if (elementNode.Element != null)
                    {
                        if (elementNode.Element.BoxStyles.Border.LeftStyle != App.Html.Styling.BorderStyleKind.None && elementNode.Element.BoxStyles.Border.LeftStyle != App.Html.Styling.BorderStyleKind.Hidden)
                        {
                            x = Units.Length2.Add(x, elementNode.Element.BoxStyles.Border.LeftWidth);
                            width = Units.Length2.Subtract(width, elementNode.Element.BoxStyles.Border.LeftWidth);
                        }
                        if (elementNode.Element.BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.None && elementNode.Element.BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.Hidden)
                        {
                            y = Units.Length2.Add(y, elementNode.Element.BoxStyles.Border.TopWidth);
                            height = Units.Length2.Subtract(height, elementNode.Element.BoxStyles.Border.TopWidth);
                        }
                        while (elementNode.Next != null)
                        {
                            elementNode = elementNode.Next;
                        }
                        if (elementNode.Element.BoxStyles.Border.RightStyle != App.Html.Styling.BorderStyleKind.None && elementNode.Element.BoxStyles.Border.RightStyle != App.Html.Styling.BorderStyleKind.Hidden)
                        {
                            width = Units.Length2.Subtract(width, elementNode.Element.BoxStyles.Border.RightWidth);
                        }
                        if (elementNode.Element.BoxStyles.Border.BottomStyle != App.Html.Styling.BorderStyleKind.None && elementNode.Element.BoxStyles.Border.BottomStyle != App.Html.Styling.BorderStyleKind.Hidden)
                        {
                            height = Units.Length2.Subtract(height, elementNode.Element.BoxStyles.Border.BottomWidth);
                        }
                    }
                }
            }
            if (BackgroundImageResource != null)
            {
                BackgroundImageResource.PaintBackground(BoxStyles, writer, x, y, width, height);
            }
        }

        /// <summary>
        /// Computes the same area as DrawTableBackground, but paints through PaintWithGraphicsState
        /// for the tagged Render path.
        /// </summary>
        private void DrawTableBackgroundTagged(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, LineNode firstLine)
        {
            Units.Length2 width = Width;
            Units.Length2 height = Height;
            if (firstLine != null && firstLine.Line != null)
            {
                LayoutLine line = firstLine.Line;
                if (line.Elements != null)
                {
                    ElementNode elementNode = line.Elements.Head;
                    if (elementNode.Element != null)
                    {
                        if (elementNode.Element.BoxStyles.Border.LeftStyle != App.Html.Styling.BorderStyleKind.None && elementNode.Element.BoxStyles.Border.LeftStyle != App.Html.Styling.BorderStyleKind.Hidden)
                        {
                            x = Units.Length2.Add(x, elementNode.Element.BoxStyles.Border.LeftWidth);
                            width = Units.Length2.Subtract(width, elementNode.Element.BoxStyles.Border.LeftWidth);
                        }
                        if (elementNode.Element.BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.None && elementNode.Element.BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.Hidden)
                        {
                            y = Units.Length2.Add(y, elementNode.Element.BoxStyles.Border.TopWidth);
                            height = Units.Length2.Subtract(height, elementNode.Element.BoxStyles.Border.TopWidth);
                        }
                        while (elementNode.Next != null)
                        {
                            elementNode = elementNode.Next;
                        }
                        if (elementNode.Element.BoxStyles.Border.RightStyle != App.Html.Styling.BorderStyleKind.None && elementNode.Element.BoxStyles.Border.RightStyle != App.Html.Styling.BorderStyleKind.Hidden)
                        {
                            width = Units.Length2.Subtract(width, elementNode.Element.BoxStyles.Border.RightWidth);
                        }
                        if (elementNode.Element.BoxStyles.Border.BottomStyle != App.Html.Styling.BorderStyleKind.None && elementNode.Element.BoxStyles.Border.BottomStyle != App.Html.Styling.BorderStyleKind.Hidden)
                        {
                            height = Units.Length2.Subtract(height, elementNode.Element.BoxStyles.Border.BottomWidth);
                        }
                    }
                }
            }
            if (BackgroundImageResource != null)
            {
                BackgroundImageResource.PaintWithGraphicsState(BoxStyles, writer, x, y, width, height);
            }
        }

        /// <summary>
        /// Collects elements with id 3034 or 3418 whose RowSpan is over 1, each wrapped in a
        /// TableCellPosition. The list is sorted with TableCellPosition's ordering when it holds
        /// more than one entry. Every element is cast to BoxLayoutElement before its id is checked.
        /// </summary>
        internal List<TableCellPosition> GetRowSpanElements()
        {
            LineList lines = Lines;
            LineNode lineNode;
            List<TableCellPosition> result = new List<TableCellPosition>();
            if (lines != null)
            {
                lineNode = lines.Head;
                LayoutLine line = null;
                for (; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    line = lineNode.Line;
                    if (line.Elements != null)
                    {
                        ElementNode elementNode = line.Elements.Head;
                        BoxLayoutElement element = null;
                        for (; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
                        {
                            element = (BoxLayoutElement)elementNode.Element;
                            int id = element.Id;
                            if (id == 3034 || id == 3418)
                            {
                                if (((TextStyle)element.Styles).RowSpan > 1)
                                {
                                    result.Add(new TableCellPosition(element));
                                }
                            }
                        }
                    }
                }
            }
            if (result.Count > 1)
            {
                result.Sort();
            }
            return result;
        }

        /// <summary>
        /// Clones the styles, box styles, table styles and lines, and keeps the same parent
        /// reference. adjustedHeight, assignedColWidthCount and the measured widths start fresh.
        /// </summary>
        internal override LayoutElement Clone()
        {
            TableBox clone = new TableBox();
            clone.ParentLayoutElement = ParentLayoutElement;
            clone.Styles = Styles.Clone();
            clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
            clone.TableStyles = (TableStyleSet)TableStyles.Clone();
            clone.RowIndex = rowIndex;
            clone.ParentLevelRowIndex = parentLevelRowIndex;
            if (Lines != null)
            {
                clone.Lines = Lines.Clone();
            }
            return clone;
        }
    }
}
