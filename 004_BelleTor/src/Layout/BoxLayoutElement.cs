using System.Collections;
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    /// <summary>
    /// A layout element that is a CSS box: it owns lines of child elements (Lines), the box model
    /// that resolves its margins, borders and padding (BoxModel), and the flags that tell which of
    /// its edges were cut off by a page split (IsTopBorder and the others: a set flag means that
    /// edge belongs to another piece and is neither spaced nor drawn here).
    /// </summary>
    internal abstract class BoxLayoutElement : LayoutElement
    {
        private LineList lines;
        private LineList extractedLines;
        private BoxLayout boxModel;
        private Core.BelleTor.PageElements.Html.HtmlArea htmlAreaRef;
        private BackgroundImagePainter backgroundImageResource;
        private bool isTopBorder;
        private bool isBottomBorder;
        private bool isLeftBorder;
        private bool isRightBorder;
        private Length2 boxAreaWidth = Length2.Zero;
        private Length2 boxAreaHeight = Length2.Zero;
        private ColumnWidthResolver tableStructure;
        private bool needElementYAdjustment;
        private LayoutLine splittedImageLine;
        private LayoutLine splittedPositionLine;
        private bool hasRowSpannedCell;
        private bool? isRowSpannedCellSplitted;
        private bool needToPush;
        private Length2 positionHeight = Length2.Zero;
        private bool isBoxStyleWidthAssigned;
        private bool maxNonBreakableWidthDone;
        private bool maximumContentWidthDone;

        /// <summary>
        /// Space given to the line being laid out by LineList.LayoutLines (see SetAvailableSize).
        /// </summary>
        private Length2 availableLineWidth = Length2.Zero;
        private Length2 availableLineHeight = Length2.Zero;

        /// <summary>
        /// A new, empty box of the same kind, used as the continuation of a split. Null here: a box
        /// that is never continued on another page (it fits or moves whole) has none.
        /// </summary>
        internal virtual BoxLayoutElement GetSplittedElement
        {
            get { return null; }
        }

        /// <summary>
        /// The floats inside this box, when it holds its own (a float, a relatively positioned
        /// box or a table cell); created on first use.
        /// </summary>
        internal override FloatLayoutManager OwnBoundingStructure
        {
            get
            {
                if (base.OwnBoundingStructure == null)
                {
                    base.OwnBoundingStructure = new FloatLayoutManager();
                }
                return base.OwnBoundingStructure;
            }
            set { base.OwnBoundingStructure = value; }
        }

        internal LineList Lines
        {
            get { return lines; }
            set { lines = value; }
        }

        internal LineList ExtractedLines
        {
            get { return extractedLines; }
            set { extractedLines = value; }
        }

        /// <summary>
        /// Created on first use; it works on this element's styles and flags.
        /// </summary>
        internal BoxLayout BoxModel
        {
            get
            {
                if (boxModel == null)
                {
                    boxModel = new BoxLayout(this);
                }
                return boxModel;
            }
        }

        internal Core.BelleTor.PageElements.Html.HtmlArea HtmlAreaRef
        {
            get { return htmlAreaRef; }
            set { htmlAreaRef = value; }
        }

        internal BackgroundImagePainter BackgroundImageResource
        {
            get { return backgroundImageResource; }
            set { backgroundImageResource = value; }
        }

        internal bool IsTopBorder
        {
            get { return isTopBorder; }
            set { isTopBorder = value; }
        }

        internal bool IsBottomBorder
        {
            get { return isBottomBorder; }
            set { isBottomBorder = value; }
        }

        internal bool IsLeftBorder
        {
            get { return isLeftBorder; }
            set { isLeftBorder = value; }
        }

        internal bool IsRightBorder
        {
            get { return isRightBorder; }
            set { isRightBorder = value; }
        }

        /// <summary>
        /// Horizontal and vertical space taken by margins, borders and padding.
        /// </summary>
        internal Length2 BoxAreaWidth
        {
            get { return boxAreaWidth; }
            set { boxAreaWidth = value; }
        }

        internal Length2 BoxAreaHeight
        {
            get { return boxAreaHeight; }
            set { boxAreaHeight = value; }
        }

        internal ColumnWidthResolver TableStructure
        {
            get { return tableStructure; }
            set { tableStructure = value; }
        }

        internal bool NeedElementYAdjustment
        {
            get { return needElementYAdjustment; }
            set { needElementYAdjustment = value; }
        }

        internal LayoutLine SplittedImageLine
        {
            get { return splittedImageLine; }
            set { splittedImageLine = value; }
        }

        internal LayoutLine SplittedPositionLine
        {
            get { return splittedPositionLine; }
            set { splittedPositionLine = value; }
        }

        internal bool HasRowSpannedCell
        {
            get { return hasRowSpannedCell; }
            set { hasRowSpannedCell = value; }
        }

        internal bool? IsRowSpannedCellSplitted
        {
            get { return isRowSpannedCellSplitted; }
            set { isRowSpannedCellSplitted = value; }
        }

        internal bool NeedToPush
        {
            get { return needToPush; }
            set { needToPush = value; }
        }

        internal Length2 PositionHeight
        {
            get { return positionHeight; }
            set { positionHeight = value; }
        }

        internal bool IsBoxStyleWidthAssigned
        {
            get { return isBoxStyleWidthAssigned; }
            set { isBoxStyleWidthAssigned = value; }
        }

        /// <summary>
        /// Margin, border and padding on the left and right.
        /// </summary>
        internal Length2 GetContentExtent()
        {
            return BoxModel.GetHorizontalExtras();
        }

        /// <summary>
        /// Computes MaxNonBreakableContentWidth once: the widest child that cannot be broken, plus
        /// this box's horizontal extras.
        /// </summary>
        internal void EnsureMaxNonBreakableWidth()
        {
            if (maxNonBreakableWidthDone)
            {
                return;
            }
            maxNonBreakableWidthDone = true;
            Length2 widest = Length2.Zero;
            for (LineNode node = lines != null ? lines.Head : null; node != null && node.Line != null; node = node.Next)
            {
                for (ElementNode element = node.Line.Elements != null ? node.Line.Elements.Head : null; element != null && element.Element != null; element = element.Next)
                {
                    Length2 width = element.Element.GetMaxNonBreakableContentWidth();
                    if (width > widest)
                    {
                        widest = width;
                    }
                }
            }
            if (BoxStyles.Width.HasValue && BoxStyles.WidthMetricType != LengthUnit.Percent && BoxStyles.Width.Value > widest)
            {
                widest = BoxStyles.Width.Value;
            }
            MaxNonBreakableContentWidth = widest + GetContentExtent();
        }

        /// <summary>
        /// Computes MaximumContentWidth once: the widest line when nothing is broken (the children
        /// of one line side by side, a block child on a line of its own), plus the horizontal
        /// extras.
        /// </summary>
        internal void EnsureMaximumContentWidth()
        {
            if (maximumContentWidthDone)
            {
                return;
            }
            maximumContentWidthDone = true;
            Length2 widest = Length2.Zero;
            for (LineNode node = lines != null ? lines.Head : null; node != null && node.Line != null; node = node.Next)
            {
                Length2 lineWidth = Length2.Zero;
                for (ElementNode element = node.Line.Elements != null ? node.Line.Elements.Head : null; element != null && element.Element != null; element = element.Next)
                {
                    element.Element.Arrange();
                    if (element.Element.IsBlockElement)
                    {
                        if (lineWidth > widest)
                        {
                            widest = lineWidth;
                        }
                        lineWidth = Length2.Zero;
                        if (element.Element.MaximumContentWidth > widest)
                        {
                            widest = element.Element.MaximumContentWidth;
                        }
                    }
                    else
                    {
                        // The line layout fits each word with 0.001 added (TextLayoutHelper), so the
                        // run is measured with it: a box sized to its content keeps its line whole.
                        lineWidth = lineWidth + element.Element.MaximumContentWidth + (Length2)(0.001f * element.Element.WordCount);
                    }
                }
                if (lineWidth > widest)
                {
                    widest = lineWidth;
                }
            }
            if (BoxStyles.Width.HasValue && BoxStyles.WidthMetricType != LengthUnit.Percent)
            {
                widest = BoxStyles.Width.Value;
            }
            MaximumContentWidth = widest + GetContentExtent();
        }

        /// <summary>
        /// Width and height a child block is laid out against: the CSS width when one is given,
        /// else the available width less this box's extras.
        /// </summary>
        internal void SetWidthConstraints(Length2 availableWidth, Length2 availableHeight)
        {
            if (BoxStyles.Width.HasValue && BoxStyles.WidthMetricType != LengthUnit.Percent && BoxStyles.Width.Value > Length2.Zero)
            {
                MaximumWidth = BoxStyles.Width.Value + GetContentExtent();
            }
            else if (availableWidth > Length2.Zero)
            {
                MaximumWidth = availableWidth;
            }
            if (availableHeight > Length2.Zero)
            {
                MaximumHeight = availableHeight;
            }
        }

        /// <summary>
        /// Called by LineList.LayoutLines before each line: the width and height left for it.
        /// </summary>
        internal void SetAvailableSize(Length2 availableWidth, Length2 availableHeight)
        {
            availableLineWidth = availableWidth;
            availableLineHeight = availableHeight;
        }

        /// <summary>
        /// Margin collapsing: the range of this block's top margins ([minTop, maxTop]) and bottom
        /// margins, as the box model resolved and merged them with those of its first and last
        /// children (BoxMetrics' MinTop/MaxTop/MinBottom/MaxBottom).
        /// </summary>
        internal void ComputeBoxSpacing(ref Length2 minTop, ref Length2 maxTop, ref Length2 minBottom, ref Length2 maxBottom)
        {
            BoxMetrics margin = BoxStyles.Margin;
            minTop = margin.MinTop;
            maxTop = margin.MaxTop;
            minBottom = margin.MinBottom;
            maxBottom = margin.MaxBottom;
        }

        /// <summary>
        /// The last line of this inline box when it wrapped over more than one (null otherwise):
        /// its later lines start back at the line start, so what follows the box goes on from there.
        /// </summary>
        internal LayoutLine WrappedLastLine
        {
            get
            {
                LineNode last = lines != null && !IsBlockElement ? lines.Head : null;
                if (last == null || last.Next == null || last.Next.Line == null)
                {
                    return null;
                }
                while (last.Next != null && last.Next.Line != null)
                {
                    last = last.Next;
                }
                return last.Line;
            }
        }

        /// <summary>
        /// Lays out one line of children: each child is prepared by the box model and split
        /// against its width (a block's own, else what is left of the line). A child's remainder and the children after it go
        /// to a new line, which is returned (null when everything fitted).
        /// </summary>
        internal LayoutLine LayoutLinesInBox(LineNode lineNode, int lineIndex, Length2 offsetY, bool clearedFloat)
        {
            LayoutLine line = lineNode.Line;
            Length2 usedWidth = Length2.Zero;
            Length2 lineHeight = Length2.Zero;
            Length2 maxAscender = Length2.Zero;
            Length2 maxDescender = Length2.Zero;
            bool isBlockStarted = false;
            LayoutLine overflow = null;
            ElementNode node = line.Elements != null ? line.Elements.Head : null;
            int position = 0;
            while (node != null && node.Element != null)
            {
                LayoutElement element = node.Element;
                if (element.ParentLayoutElement == null)
                {
                    element.ParentLayoutElement = this;
                }
                // Positions count from 1 on each line: the first text of a line drops its
                // leading space. A later line of this box starts back at the line start, as if
                // the box were first on it.
                element.Index = ++position;
                element.ParentElementIndex = lineNode == lines.Head ? Index : 1;
                // LayoutLines passes the height left below the lines above this one.
                Length2 remainingHeight = availableLineHeight;
                BoxModel.LayoutChildElement(node, lineIndex, offsetY, ref isBlockStarted, ParagraphCount, availableLineWidth, remainingHeight);
                // A table cell is laid out in its columns' width, another block child in the
                // line's width (its containing block), inline content in what is left of the line.
                Length2 width = availableLineWidth - usedWidth;
                TableCellElement cell = element as TableCellElement;
                if (cell != null && ColumnWidths != null && cell.ColumnIndex < ColumnWidths.Count)
                {
                    width = GetCellWidth(cell);
                }
                else if (element.IsBlockElement)
                {
                    width = availableLineWidth;
                }
                else if (element is BoxLayoutElement)
                {
                    // An inline box starts where the line has got to: its first line has what is
                    // left of it (InlineBoundX), its later lines start back at the line start.
                    element.InlineBoundX = usedWidth;
                    element.InlineStartLineWidth = usedWidth;
                }
                if (width < Length2.Zero)
                {
                    width = Length2.Zero;
                }
                LayoutElement rest = element.Split(width, remainingHeight);
                if (!element.IsHeightFit || !IsHeightFit)
                {
                    // The child did not fit in height: this box stops here and LayoutLines moves
                    // what is left to the continuation. A child that placed nothing moves whole:
                    // with the line when it opens the line, else on a line of its own.
                    IsHeightFit = false;
                    bool placedNothing = rest == null || ReferenceEquals(rest, element);
                    if (placedNothing && node.Previous == null)
                    {
                        return null;
                    }
                    overflow = new LayoutLine(placedNothing ? element : rest);
                    if (!placedNothing)
                    {
                        rest.ParentLayoutElement = this;
                        usedWidth = usedWidth + element.Width;
                        if (element.Height > lineHeight)
                        {
                            lineHeight = element.Height;
                        }
                    }
                    for (ElementNode next = node.Next; next != null && next.Element != null; next = next.Next)
                    {
                        overflow.Elements.Append(next.Element);
                    }
                    if (placedNothing)
                    {
                        node.Previous.Next = null;
                    }
                    else
                    {
                        node.Next = null;
                    }
                    break;
                }
                if (ReferenceEquals(rest, element) && (node.Previous != null || element.ParentElementIndex > 1))
                {
                    // The child placed nothing: it goes to the next line with the children after
                    // it, as a word does; first on the first line of a box that does not open the
                    // line, the box itself goes (its first line stays not laid out).
                    if (node.Previous == null)
                    {
                        return null;
                    }
                    overflow = new LayoutLine(element);
                    for (ElementNode next = node.Next; next != null && next.Element != null; next = next.Next)
                    {
                        overflow.Elements.Append(next.Element);
                    }
                    node.Previous.Next = null;
                    break;
                }
                LayoutLine wrappedLine = element is BoxLayoutElement ? ((BoxLayoutElement)element).WrappedLastLine : null;
                usedWidth = wrappedLine != null ? wrappedLine.Width : usedWidth + element.Width;
                if (element.Height > lineHeight)
                {
                    lineHeight = element.Height;
                }
                if (element.MaxAscender > maxAscender)
                {
                    maxAscender = element.MaxAscender;
                }
                if (element.MaxDescender > maxDescender)
                {
                    maxDescender = element.MaxDescender;
                }
                // The box's largest font so far: a sub or sup inside it is offset in proportion to it.
                if (element.MaxFontSize > MaxFontSize)
                {
                    MaxFontSize = element.MaxFontSize;
                }
                if (rest != null && !ReferenceEquals(rest, element))
                {
                    // The remainder opens the next line, followed by the children not laid out.
                    overflow = new LayoutLine(rest);
                    rest.ParentLayoutElement = this;
                    for (ElementNode next = node.Next; next != null && next.Element != null; next = next.Next)
                    {
                        overflow.Elements.Append(next.Element);
                    }
                    node.Next = null;
                    break;
                }
                node = node.Next;
            }
            if (line.Elements != null)
            {
                int count = 0;
                for (ElementNode counted = line.Elements.Head; counted != null && counted.Element != null; counted = counted.Next)
                {
                    count++;
                }
                line.Elements.ElementCount = count;
            }
            line.Width = usedWidth;
            line.Height = lineHeight;
            line.Ascender = maxAscender;
            line.Descender = maxDescender;
            line.LaidOut = true;
            if (usedWidth > Width && !IsBlockElement)
            {
                Width = usedWidth;
            }
            return overflow;
        }

        /// <summary>
        /// A cell's width: the widths of the columns it spans, with the border spacing between
        /// them.
        /// </summary>
        private Length2 GetCellWidth(TableCellElement cell)
        {
            int span = ((TextStyle)cell.Styles).ColSpan;
            if (span < 1)
            {
                span = 1;
            }
            Length2 spacing = TableStyles != null && TableStyles.HorizontalBorderSpacing.HasValue ? TableStyles.HorizontalBorderSpacing.Value : Length2.Zero;
            Length2 width = Length2.Zero;
            for (int column = cell.ColumnIndex; column < cell.ColumnIndex + span && column < ColumnWidths.Count; column++)
            {
                if (column > cell.ColumnIndex)
                {
                    width = width + spacing;
                }
                width = width + (Length2)ColumnWidths[column];
            }
            return width;
        }

        /// <summary>
        /// Lays out an inline box: resolves the box, lays its lines out in the given space and
        /// returns the continuation holding the lines that did not fit (null when all fitted).
        /// </summary>
        internal BoxLayoutElement LayoutWithSizing(Length2 availableWidth, Length2 availableHeight)
        {
            BoxModel.LayoutBoxWithAreas(availableWidth, availableHeight);
            if (lines == null)
            {
                return null;
            }
            Length2 contentWidth = availableWidth - BoxAreaWidth;
            lines.SplittedLineList = null;
            lines.LayoutLines(contentWidth, availableHeight - BoxAreaHeight, this, Length2.Zero);
            if (!lines.Head.Line.LaidOut)
            {
                return this;
            }
            Width = lines.LineMaxWidth + BoxAreaWidth;
            Height = lines.Height + BoxAreaHeight;
            return CreateContinuation(false);
        }

        /// <summary>
        /// Lays out a block box: it takes the full available width (or its CSS width), its
        /// lines are laid out inside the margins, borders and padding, and its height follows the
        /// content or the CSS height. Returns the continuation for the next page, or null.
        /// </summary>
        internal BoxLayoutElement LayoutBlockBox(Length2 availableWidth, Length2 availableHeight)
        {
            ListElement list = this as ListElement;
            if (list != null && list.ListType == HtmlElements.HtmlListKind.Ordered && !IsSplittedElement)
            {
                NumberListItems(list);
            }
            ListMarkerElement marker = GetListMarker();
            if (marker != null && !marker.LaidOut)
            {
                marker.Split(availableWidth, availableHeight);
            }
            if (ParentLayoutElement != null)
            {
                // The page's size is handed down from the body, so an hr centres against it.
                ActualPageWidth = ParentLayoutElement.ActualPageWidth;
                ActualPageHeight = ParentLayoutElement.ActualPageHeight;
            }
            SetWidthConstraints(availableWidth, availableHeight);
            BoxModel.LayoutBoxWithAreas(availableWidth, availableHeight);
            if (!BoxStyles.Width.HasValue || BoxStyles.WidthMetricType == LengthUnit.Percent)
            {
                Width = MaximumWidth > Length2.Zero ? MaximumWidth : availableWidth;
            }
            Length2 top = BoxModel.GetTopEdge();
            Length2 bottom = BoxModel.GetBottomEdge();
            if (lines == null)
            {
                Height = BoxStyles.Height.HasValue ? BoxStyles.Height.Value + top + bottom : top + bottom;
                return null;
            }
            lines.SplittedLineList = null;
            lines.LayoutLines(Width - BoxAreaWidth, availableHeight - top, this, Length2.Zero);
            if (BoxStyles.Height.HasValue && BoxStyles.Height.Value + top + bottom > lines.Height + top + bottom)
            {
                Height = BoxStyles.Height.Value + top + bottom;
            }
            else
            {
                Height = lines.Height + top + bottom;
            }
            return CreateContinuation(true);
        }

        /// <summary>
        /// When LayoutLines left lines over, makes the continuation box that carries them, with
        /// this box's styles; this piece then has no bottom edge and the continuation no top.
        /// </summary>
        private BoxLayoutElement CreateContinuation(bool isBlock)
        {
            if (lines.SplittedLineList == null)
            {
                return null;
            }
            BoxLayoutElement continuation = GetSplittedElement;
            if (continuation == null)
            {
                // A box without continuations moves to the next page whole.
                IsHeightFit = false;
                return this;
            }
            BoxModel.CloneStylesTo(continuation, true);
            continuation.IsBlockElement = isBlock;
            continuation.MaximumWidth = MaximumWidth;
            continuation.HtmlAreaRef = HtmlAreaRef;
            continuation.IsTopBorder = true;
            continuation.IsSplittedElement = true;
            continuation.Lines = lines.SplittedLineList;
            BoxModel.AttachChildElements(continuation);
            IsBottomBorder = true;
            lines.SplittedLineList = null;
            return continuation;
        }

        /// <summary>
        /// Splits off the first word: used by inline boxes that have no width to lay out in. The
        /// box moves whole to the next line when nothing has been placed before it.
        /// </summary>
        internal BoxLayoutElement SplitFirstWord()
        {
            return LayoutWithSizing(MaximumWidth, MaximumHeight);
        }

        /// <summary>
        /// A copy for a repeated part (such as a table header on each page): styles, box flags and
        /// a deep copy of the lines; withBorders keeps the edge flags of this piece.
        /// </summary>
        internal BoxLayoutElement CloneForSplit(bool withBorders)
        {
            BoxLayoutElement copy = (BoxLayoutElement)Clone();
            if (copy == null)
            {
                copy = GetSplittedElement;
                BoxModel.CloneStylesTo(copy, false);
                if (lines != null)
                {
                    copy.Lines = lines.Clone();
                }
            }
            copy.HtmlAreaRef = HtmlAreaRef;
            copy.BackgroundImageResource = BackgroundImageResource;
            copy.TableStructure = TableStructure;
            copy.ColumnWidths = ColumnWidths;
            copy.TableStyles = TableStyles;
            if (withBorders)
            {
                copy.IsTopBorder = IsTopBorder;
                copy.IsBottomBorder = IsBottomBorder;
                copy.IsLeftBorder = IsLeftBorder;
                copy.IsRightBorder = IsRightBorder;
            }
            return copy;
        }

        /// <summary>
        /// The widths given to a table's columns by its cells (CSS width), zero for a column
        /// without one; percentage widths are returned. The table layout then sizes the columns
        /// from these and the content.
        /// </summary>
        internal LengthWithAuto[] BuildColumnWidths(ref Length2[] columnWidths, int columnCount, Length2 availableWidth)
        {
            columnWidths = new Length2[columnCount];
            LengthWithAuto[] percentageWidths = new LengthWithAuto[columnCount];
            BoxModel.CollectColumnWidths(ref columnWidths, ref percentageWidths, columnCount, availableWidth, lines);
            return percentageWidths;
        }

        /// <summary>
        /// Positioned children ordered by z-index (stable: equal indexes keep document order).
        /// </summary>
        internal List<ElementRef> SortByZIndex(List<ElementRef> elements)
        {
            List<ElementRef> sorted = new List<ElementRef>();
            if (elements == null)
            {
                return sorted;
            }
            foreach (ElementRef element in elements)
            {
                int index = sorted.Count;
                while (index > 0 && GetZIndex(sorted[index - 1]) > GetZIndex(element))
                {
                    index--;
                }
                sorted.Insert(index, element);
            }
            return sorted;
        }

        /// <summary>
        /// Index of the first entry with a z-index of zero or more (the count when there is none).
        /// </summary>
        internal int FindNonNegativeZIndexIndex(List<ElementRef> sorted)
        {
            for (int i = 0; i < sorted.Count; i++)
            {
                if (GetZIndex(sorted[i]) >= 0)
                {
                    return i;
                }
            }
            return sorted.Count;
        }

        private static int GetZIndex(ElementRef element)
        {
            return element.Element.BoxStyles.ZIndex;
        }

        /// <summary>
        /// The structure element recorded for the element whose hash is given, or null.
        /// </summary>
        internal StructureElement FindRelatedElement(int hash, List<RelationEntry> relations)
        {
            if (relations != null)
            {
                foreach (RelationEntry entry in relations)
                {
                    if (entry.RelationHashName == hash)
                    {
                        return entry.Element;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Paints the box's background colour and image and its borders over the given area.
        /// </summary>
        internal void DrawBackground(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
        {
            if (BoxStyles.Background != null)
            {
                BoxStyles.Background.DrawBackground(canvas, x, y, width, height);
            }
            if (BackgroundImageResource != null)
            {
                BackgroundImageResource.PaintBackground(BoxStyles, canvas, x, y, width, height);
            }
            if (BoxStyles.Border != null)
            {
                BoxStyles.Border.IsTopBorder = IsTopBorder;
                BoxStyles.Border.IsBottomBorder = IsBottomBorder;
                BoxStyles.Border.IsLeftBorder = IsLeftBorder;
                BoxStyles.Border.IsRightBorder = IsRightBorder;
                BoxStyles.Border.DrawBorders(canvas, x, y, width, height);
            }
        }

        /// <summary>
        /// Same as DrawBackground, for tagged output: the image goes through the graphics-state
        /// path so it does not mix with the marked content around it.
        /// </summary>
        internal void DrawBackgroundAtPosition(ContentWriter writer, Length2 x, Length2 y, Length2 width, Length2 height)
        {
            if (BoxStyles.Background != null)
            {
                BoxStyles.Background.DrawBackground(writer, x, y, width, height);
            }
            if (BackgroundImageResource != null)
            {
                BackgroundImageResource.PaintWithGraphicsState(BoxStyles, writer, x, y, width, height);
            }
            if (BoxStyles.Border != null)
            {
                BoxStyles.Border.IsTopBorder = IsTopBorder;
                BoxStyles.Border.IsBottomBorder = IsBottomBorder;
                BoxStyles.Border.IsLeftBorder = IsLeftBorder;
                BoxStyles.Border.IsRightBorder = IsRightBorder;
                BoxStyles.Border.DrawBorders(writer, x, y, width, height);
            }
        }

        /// <summary>
        /// Where the content of a box drawn at (x, y) starts: after the left margin, border and
        /// padding and (unless cut off by a split) the top ones.
        /// </summary>
        private void GetContentOrigin(Length2 x, Length2 y, out Length2 contentX, out Length2 contentY)
        {
            contentX = x + AlignX + BoxStyles.LeftWidth;
            contentY = y + BoxModel.GetTopEdge();
        }

        /// <summary>
        /// Draws an inline box: its background and borders, then its lines.
        /// </summary>
        internal void DrawBox(ContentWriter writer, Length2 x, Length2 y)
        {
            x = GetBoxX(x);
            DrawArea(writer, x, y, false);
            Length2 contentX;
            Length2 contentY;
            GetContentOrigin(x, y, out contentX, out contentY);
            ListMarkerElement marker = GetListMarker();
            if (marker != null && !IsTopBorder)
            {
                marker.Draw2(writer, contentX, GetMarkerBaseline(contentY));
            }
            DrawLines(writer, contentX, contentY);
        }

        /// <summary>
        /// Gives the markers of an ordered list's items their numbers in the list's numbering
        /// style, counting from the list's start; an item with a value of its own restarts the
        /// count there.
        /// </summary>
        private void NumberListItems(ListElement list)
        {
            BelleTor.PageElements.ListMarker counter = new BelleTor.PageElements.ListMarker(GetNumberStyle(list.ListStyleType));
            counter.ContinueAfter(list.StyleListCount - 1);
            for (LineNode node = lines != null ? lines.Head : null; node != null && node.Line != null; node = node.Next)
            {
                for (ElementNode element = node.Line.Elements != null ? node.Line.Elements.Head : null; element != null && element.Element != null; element = element.Next)
                {
                    ListItemElement item = element.Element as ListItemElement;
                    if (item == null || item.StyleElement == null)
                    {
                        continue;
                    }
                    if (item.StyleCount != int.MinValue && item.StyleCount > 0)
                    {
                        counter.ContinueAfter(item.StyleCount - 1);
                    }
                    item.StyleElement.ListStyleType = list.ListStyleType;
                    item.StyleElement.StyleText = counter.NextNumber();
                }
            }
        }

        private static SectionNumberStyle GetNumberStyle(HtmlElements.ListMarkerStyle style)
        {
            switch (style)
            {
                case HtmlElements.ListMarkerStyle.LowerAlpha:
                    return SectionNumberStyle.AlphabeticLowerCase;
                case HtmlElements.ListMarkerStyle.UpperAlpha:
                    return SectionNumberStyle.AlphabeticUpperCase;
                case HtmlElements.ListMarkerStyle.LowerRoman:
                    return SectionNumberStyle.RomanLowerCase;
                case HtmlElements.ListMarkerStyle.UpperRoman:
                    return SectionNumberStyle.RomanUpperCase;
                default:
                    return SectionNumberStyle.Numeric;
            }
        }

        /// <summary>
        /// The marker of a list item (drawn with its first piece), or null.
        /// </summary>
        private ListMarkerElement GetListMarker()
        {
            ListItemElement item = this as ListItemElement;
            return item != null ? item.StyleElement : null;
        }

        /// <summary>
        /// A list marker stands on the bottom of the item's first line.
        /// </summary>
        private Length2 GetMarkerBaseline(Length2 contentY)
        {
            LayoutLine first = lines != null && lines.Head != null ? lines.Head.Line : null;
            return first != null ? contentY + first.Y + first.Height : contentY;
        }

        /// <summary>
        /// Draws a block box whose line starts at (x, y).
        /// </summary>
        internal void DrawBlock(ContentWriter writer, Length2 x, Length2 y)
        {
            DrawBox(writer, x, y);
        }

        /// <summary>
        /// DrawBox for tagged output: the lines add their content under parent and record the
        /// structure of their children in relations.
        /// </summary>
        internal void DrawWithRelations(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
        {
            x = GetBoxX(x);
            DrawArea(writer, x, y, true);
            Length2 contentX;
            Length2 contentY;
            GetContentOrigin(x, y, out contentX, out contentY);
            ListMarkerElement marker = GetListMarker();
            if (marker != null && !IsTopBorder)
            {
                // The marker is the label beside the item's body, so it goes under the list item.
                marker.Render(writer, contentX, GetMarkerBaseline(contentY), parent.Parent ?? parent);
            }
            DrawLinesTagged(writer, contentX, contentY, parent, ref relations);
        }

        /// <summary>
        /// DrawBlock for tagged output.
        /// </summary>
        internal void DrawInlineAnnotated(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
        {
            DrawWithRelations(writer, x, y, parent, ref relations);
        }

        /// <summary>
        /// The line places the box (x already holds the line's offset); a float also has its own
        /// X within the line.
        /// </summary>
        private Length2 GetBoxX(Length2 x)
        {
            return IsFloatEnable ? x + X : x;
        }

        /// <summary>
        /// The background and borders fill the box inside its margins; edges cut off by a split
        /// take no margin.
        /// </summary>
        private void DrawArea(ContentWriter writer, Length2 x, Length2 y, bool tagged)
        {
            Length2 left = IsLeftBorder ? Length2.Zero : BoxStyles.Margin.Left;
            Length2 right = IsRightBorder ? Length2.Zero : BoxStyles.Margin.Right;
            Length2 top = IsTopBorder || IsIgnoreTopMargin ? Length2.Zero : BoxStyles.Margin.Top;
            Length2 bottom = IsBottomBorder ? Length2.Zero : BoxStyles.Margin.Bottom;
            Length2 width = Width - left - right;
            Length2 height = Height - top - bottom;
            if (width <= Length2.Zero || height <= Length2.Zero)
            {
                return;
            }
            if (tagged)
            {
                DrawBackgroundAtPosition(writer, x + AlignX + left, y + top, width, height);
            }
            else
            {
                DrawBackground(writer, x + AlignX + left, y + top, width, height);
            }
        }

        private void DrawLines(ContentWriter writer, Length2 x, Length2 y)
        {
            for (LineNode node = lines != null ? lines.Head : null; node != null && node.Line != null; node = node.Next)
            {
                if (node.Line.Elements != null)
                {
                    node.Line.AlignTextElements(this, node.Next);
                    node.Line.DrawElements(writer, node == lines.Head ? x : x - InlineStartLineWidth, y);
                }
            }
        }

        private void DrawLinesTagged(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
        {
            for (LineNode node = lines != null ? lines.Head : null; node != null && node.Line != null; node = node.Next)
            {
                if (node.Line.Elements != null)
                {
                    node.Line.AlignTextElements(this, node.Next);
                    node.Line.DrawElementsWithPosition(writer, node == lines.Head ? x : x - InlineStartLineWidth, y, parent, ref relations);
                }
            }
        }
    }
}
