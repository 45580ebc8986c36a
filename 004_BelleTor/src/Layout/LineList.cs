/*
 * Keeps a doubly linked chain of layout lines for one box and lays them out top to bottom against
 * a remaining height, moving whatever no longer fits into a carry-over list. LayoutLines drives
 * each pass: per line it calls PrepareLine to set Y, ApplyRowSpacing and CheckLineFit to find
 * width beside floats, then the box's LayoutLinesInBox, and books the result through UpdateHeight
 * or HandleUnfitLine. Lines that overflow go through SplitLines, which appends them to
 * splittedLineList and cuts this chain with ClearNode, while pendingLineList holds lines back
 * until the next SplitLines call. The helpers share height, lineCount, priorHeight and
 * hasRowSpannedCell through fields, and LayoutLines zeroes height and drops the carry-over list
 * before its loop. GetRowSpanShift and MergeRowSpans adjust heights, RowIndex and RowSpan values
 * of id 1946 elements and the elements inside them.
 */
using Units;
using System.Collections;
using System.Collections.Generic;
using App.Html.Styling;

namespace Layout;

/// <summary>
/// A node chain with a head and a current tail. lineCount is raised by the constructors,
/// AppendLine, InsertNodeAfter and PrependLine, and lowered only through the removeCount in
/// SplitLines, the decrement in MergeRowSpans and Clear; ClearNode and RemoveNode leave it alone.
/// </summary>
internal class LineList
{
    /// <summary>
    /// First node. PrependLine and RemoveNode can replace it, while Clear keeps the node object and
    /// only empties it.
    /// </summary>
    private LineNode head;

    /// <summary>
    /// Tail that AppendLine links after; only the constructors and AppendLine move it.
    /// </summary>
    private LineNode current;

    /// <summary>
    /// Height used by the lines of one LayoutLines pass. LayoutLines zeroes it at entry, and the
    /// helpers add to it, subtract from it or overwrite it, as GetLineAdvance and UpdateHeight do.
    /// </summary>
    private Length2 height = Length2.Zero;

    /// <summary>
    /// Lines moved out of this box by SplitLines, MoveSplittedPositionLine and
    /// MoveSplittedImageLine; LayoutLines and Reset set it back to null.
    /// </summary>
    private LineList splittedLineList;

    /// <summary>
    /// Number of nodes as counted by the adding methods, and the value Clone copies and
    /// GetCollapsedMargins tests against 1.
    /// </summary>
    private int lineCount;

    /// <summary>
    /// Widest line seen; LayoutLines only raises it and nothing here lowers it, so it spans all
    /// passes.
    /// </summary>
    private Length2 lineMaxWidth = Length2.Zero;

    /// <summary>
    /// Float offset from PositionBoundingElement.GetFloatTopOffset, which ApplyPriorHeight applies
    /// to height after the last line when isid4Head is set.
    /// </summary>
    private Length2 priorHeight = Length2.Zero;

    /// <summary>
    /// Lines held back by AddPendingLine; the next SplitLines call appends them to splittedLineList
    /// and sets this back to null.
    /// </summary>
    private LineList pendingLineList;

    /// <summary>
    /// Set true once any laid-out box reports HasRowSpannedCell and never cleared here; it turns on
    /// the row-span shifts for ids 144937050, 442866842, 718642778 and 889490394.
    /// </summary>
    private bool hasRowSpannedCell;
    /// <summary>
    /// Starts a one-line list: the line's margins are cached by CollapseMargins, and head, current
    /// and lineCount 1 all refer to it.
    /// </summary>
    internal LineList(LayoutLine lineBoxBase)
    {
        this.CollapseMargins(lineBoxBase);
        this.head = new LineNode(lineBoxBase);
        this.current = this.head;
        this.lineCount++;
    }

    /// <summary>
    /// Same as the other constructor except that CollapseMargins is not called, so the line keeps
    /// whatever margin values it already has.
    /// </summary>
    internal LineList(LayoutLine lineBoxBase, bool createLine)
    {
        this.head = new LineNode(lineBoxBase);
        this.current = this.head;
        this.lineCount++;
    }

    internal LineNode Head
    {
        get { return this.head; }
    }

    internal LineNode Current
    {
        get { return this.current; }
    }

    internal LineList SplittedLineList
    {
        get { return this.splittedLineList; }

        set { this.splittedLineList = value; }
    }

    /// <summary>
    /// Settable so Clone can copy the source count and MergeRowSpans can decrement it after
    /// unlinking a node.
    /// </summary>
    internal int LineCount
    {
        get { return this.lineCount; }

        set { this.lineCount = value; }
    }

    internal Length2 LineMaxWidth
    {
        get { return this.lineMaxWidth; }
    }

    internal Length2 Height
    {
        get { return this.height; }

        set { this.height = value; }
    }
    /// <summary>
    /// Returns the head's line only when it has an element list; a head whose line is null or has
    /// no elements gives null.
    /// </summary>
    private LayoutLine GetFirstLine()
    {
        LineNode eltListFirst = this.Head;
        LayoutLine lineFirst = null;
        if ((eltListFirst != null) && (eltListFirst.Line != null) && (eltListFirst.Line.Elements != null))
        {
            lineFirst = eltListFirst.Line;
        }

        return lineFirst;
    }

    /// <summary>
    /// Walks the Next links to the tail node and returns its line, which is null when the tail is a
    /// node emptied by ClearNode.
    /// </summary>
    private LayoutLine GetLastLine()
    {
        LineNode eltListFirst = this.Head;
        LineNode eltListLast = this.Head;
        LayoutLine lineLast = this.Head.Line;
        while (eltListFirst != null)
        {
            eltListLast = eltListFirst;
            eltListFirst = eltListFirst.Next;
        }

        if (eltListFirst == null)
        {
            lineLast = eltListLast.Line;
        }

        return lineLast;
    }

    /// <summary>
    /// Reads the first element's top and bottom margin pairs once and caches them on the line.
    /// IsCollapseDone stops a second read, so a line appended again to a carry-over list keeps the
    /// values from its first list.
    /// </summary>
    private void CollapseMargins(LayoutLine lineBoxBase)
    {
        if (lineBoxBase == null)
        {
            return;
        }

        Length2 minTopMargin = Length2.Zero;
        Length2 maxTopMargin = Length2.Zero;
        Length2 minBottomMargin = Length2.Zero;
        Length2 maxBottomMargin = Length2.Zero;
        if (!lineBoxBase.IsCollapseDone)
        {
            lineBoxBase.GetFirstElementMargins(ref minTopMargin, ref maxTopMargin, ref minBottomMargin, ref maxBottomMargin);
            lineBoxBase.MinTopMargin = minTopMargin;
            lineBoxBase.MaxTopMargin = maxTopMargin;
            lineBoxBase.MinBottomMargin = minBottomMargin;
            lineBoxBase.MaxBottomMargin = maxBottomMargin;
            lineBoxBase.IsCollapseDone = true;
        }
    }

    /// <summary>
    /// Sets one line's Y before layout. In the LayoutLines call minTop receives the available
    /// width, maxBottom the remaining height and newH the running y, and those roles hold below.
    /// The line is chained to the one placed before it and becomes prevLine for the next call; the
    /// first line goes through SetFirstLineY, later ones through ComputeLineY. Whatever is left in
    /// borderSpacing is charged last: a top margin space of 6 takes 6 from the remaining height and
    /// adds 6 to height.
    /// </summary>
    private void PrepareLine(ref Length2 minTop, ref Length2 maxBottom, BoxLayoutElement representElement, ref Length2 newH, LineNode eltItem, ref LayoutLine line, ref LayoutLine prevLine, ref Length2 borderHeight, ref bool spanBaseLineAlign, ref Length2 borderSpacing)
    {
        line.PreviousLine = prevLine;
        prevLine = line;
        // In the LayoutLines call line and eltItem.Line are the same object, so this clears its
        // earlier layout results before it is placed again.
        eltItem.Line.ResetLineState();
        if (line.PreviousLine == null)
        {
            this.SetFirstLineY(representElement, ref newH, line, ref spanBaseLineAlign, ref borderSpacing);
        }
        else
        {
            // Percent margins resolve against minTop, which LayoutLines fills with the available
            // width; the top one is applied before ComputeLineY uses it and the bottom one after.
            if (line.MarginTopNeedToResolve)
            {
                line.ApplyTopMarginPercent(minTop);
            }

            newH = line.ComputeLineY(newH, ref borderSpacing);
            if (line.MarginBottomNeedToResolve)
            {
                line.ApplyBottomMarginPercent(minTop);
            }

            switch (representElement.Id)
            {
            case 144937050:
            case 442866842:
            case 718642778:
            case 889490394:

                // With row-spanned entries, rows above this line may have grown; the shift moves
                // this line, the running y and height down by the same amount and takes it from
                // the remaining height.
                if (this.hasRowSpannedCell)
                {
                    borderHeight = this.GetRowSpanShift(line, false, null);
                    newH = Length2.Add(newH, borderHeight);
                    this.height = Length2.Add(this.height, borderHeight);
                    line.Y = Length2.Add(line.Y, borderHeight);
                    maxBottom = Length2.Subtract(maxBottom, borderHeight);
                }

                break;

            default:

                break;
            }
        }

        // borderSpacing is the top margin space from SetFirstLineY on the first line, or the value
        // ComputeLineY wrote for later lines.
        maxBottom = Length2.Subtract(maxBottom, borderSpacing);
        this.height = Length2.Add(this.height, borderSpacing);
    }

    /// <summary>
    /// Handles a line met after the remaining height (minTop here) has run out. The line is marked
    /// not laid out and the box as not fitting, then the node goes to SplitLines, or to
    /// AddPendingLine for an id 1946 head element whose IsRowSpannedCellSplitted is true.
    /// LayoutLines always passes prevLine as null because nextLine is reset at the top of each loop
    /// turn. eltItem then steps to its Next.
    /// </summary>
    private void MoveOverflowLine(ref Length2 minTop, BoxLayoutElement representElement, ref LineNode eltItem, ref LayoutLine line, LayoutLine prevLine, ref Length2 borderHeight)
    {
        eltItem.Line.LaidOut = false;
        representElement.IsHeightFit = false;
        switch (representElement.Id)
        {
        case 144937050:
        case 442866842:
        case 718642778:
        case 889490394:
            // line is the caller's eachLine by ref, so after this call LayoutLines sees this
            // node's line there.
            line = eltItem.Line;
            if (this.hasRowSpannedCell)
            {
                borderHeight = this.GetRowSpanShift(line, true, line);
                this.height = Length2.Add(this.height, borderHeight);
            }

            if (line.Elements != null)
            {
                BoxLayoutElement tableHeadTest = (BoxLayoutElement)line.Elements.Head.Element;
                // A null IsRowSpannedCellSplitted counts as false.
                bool forceNextPage = tableHeadTest.IsRowSpannedCellSplitted != null ? (bool)tableHeadTest.IsRowSpannedCellSplitted : false;
                // One vertical border spacing comes off the remaining height; a null spacing
                // counts as zero.
                minTop = Length2.Subtract(minTop, representElement.TableStyles.VerticalBorderSpacing != null ? (Length2)representElement.TableStyles.VerticalBorderSpacing : Length2.Zero);
                // Only an id 1946 head element with the split flag set is held back in
                // pendingLineList; every other line is split off at once.
                if (((line.Elements.Head.Element.Id == 1946) & forceNextPage))
                {
                    this.AddPendingLine(representElement, prevLine);
                }
                else
                {
                    this.SplitLines(eltItem, representElement, prevLine);
                }
            }
            else
            {
                this.SplitLines(eltItem, representElement, prevLine);
            }

            break;

        default:

            this.SplitLines(eltItem, representElement, prevLine);
            break;
        }

        eltItem = eltItem != null ? eltItem.Next : null;
    }

    /// <summary>
    /// Books a line that LayoutLinesInBox reported as not fitting, then cuts the list. As called
    /// from LayoutLines, minTop is the remaining height, newH the running y and prevLine the
    /// further line LayoutLinesInBox returned. Each case takes the line's advance from
    /// GetLineAdvance off the remaining height before SplitLines, or before AddPendingLine for a
    /// split row-spanned id 1946 head element.
    /// </summary>
    private void HandleUnfitLine(ref Length2 minTop, BoxLayoutElement representElement, ref Length2 newH, LineNode eltItem, LayoutLine eachLine, LayoutLine prevLine, ref Length2 borderHeight)
    {
        switch (representElement.Id)
        {
        case 1946:
            // For an id 1946 box the whole line height goes into height, and the remaining height
            // loses the advance and one vertical spacing.
            this.height = Length2.Add(this.height, eachLine.Height);
            minTop = Length2.Subtract(minTop, this.GetLineAdvance(eachLine, ref newH));
            minTop = Length2.Subtract(minTop, representElement.TableStyles.VerticalBorderSpacing != null ? (Length2)representElement.TableStyles.VerticalBorderSpacing : Length2.Zero); this.SplitLines(eltItem, representElement, prevLine);
            break;

        case 144937050:
        case 442866842:
        case 718642778:
        case 889490394:
            this.height = Length2.Add(this.height, eachLine.Height);
            if (this.hasRowSpannedCell)
            {
                // createNewLine true lets ComputeRowSpanShift rewrite prevLine's span through
                // UpdateRowSpan when the span reaches rows not yet collected.
                borderHeight = this.GetRowSpanShift(eachLine, true, prevLine);
            }

            minTop = Length2.Subtract(minTop, this.GetLineAdvance(eachLine, ref newH));
            if (eachLine.Elements != null)
            {
                BoxLayoutElement tableHeadTest = (BoxLayoutElement)eachLine.Elements.Head.Element;
                bool forceNextPage = tableHeadTest.IsRowSpannedCellSplitted != null ? (bool)tableHeadTest.IsRowSpannedCellSplitted : false;
                minTop = Length2.Subtract(minTop, representElement.TableStyles.VerticalBorderSpacing != null ? (Length2)representElement.TableStyles.VerticalBorderSpacing : Length2.Zero);
                if (((eachLine.Elements.Head.Element.Id == 1946) & forceNextPage))
                {
                    this.AddPendingLine(representElement, prevLine);
                }
                else
                {
                    this.SplitLines(eltItem, representElement, prevLine);
                }
            }
            else
            {
                this.SplitLines(eltItem, representElement, prevLine);
            }

            break;

        default:

            // A positive NewYFromCheckLineFit means CheckLineFit moved the line below floats. A
            // float-enabled box adds the move to height; any other box takes it as the new height
            // and y, so 40 sets both to 40, moves the line there and clears the value.
            if (Length2.GreaterThan(eachLine.NewYFromCheckLineFit, Length2.Zero))
            {
                if (representElement.IsFloatEnable)
                {
                    this.height = Length2.Add(this.height, eachLine.NewYFromCheckLineFit);
                    newH = eachLine.NewYFromCheckLineFit;
                }
                else
                {
                    this.height = eachLine.NewYFromCheckLineFit;
                    newH = eachLine.NewYFromCheckLineFit;
                    eachLine.Y = newH;
                    eachLine.NewYFromCheckLineFit = Length2.Zero;
                }
            }

            // GetLineAdvance may move the line by ClearY and overwrite height before the
            // conditional add below.
            minTop = Length2.Subtract(minTop, this.GetLineAdvance(eachLine, ref newH));
            // Height counts the line when the box is a split continuation or the line was laid
            // out. For id 11228793 it counts only when the running height compares as positive
            // with Equal.
            if ((representElement.IsSplittedElement) || eachLine.LaidOut)
            {
                this.height = Length2.Add(this.height, eachLine.Height);
            }
            else if (representElement.Id == 11228793 && Length2.Equal(Height, Length2.Zero))
            {
                this.height = Length2.Add(this.height, eachLine.Height);
            }

            this.SplitLines(eltItem, representElement, prevLine);
            break;
        }
    }

    /// <summary>
    /// Books a line that fit. minTop is the remaining height and newH the running y, as in
    /// LayoutLines. Order matters: float moves from CheckLineFit and UpdatedY shift y first, then
    /// the line's own height goes onto y and height, and last its advance from GetLineAdvance comes
    /// off the remaining height. NewYFromCheckLineFit is reset at the end so the move is not
    /// applied again on a later pass.
    /// </summary>
    private void UpdateHeight(ref Length2 minTop, BoxLayoutElement representElement, ref Length2 newH, LineNode eltItem, LayoutLine eachLine)
    {
        if (Length2.GreaterThan(eachLine.NewYFromCheckLineFit, Length2.Zero))
        {
            if (representElement.IsFloatEnable)
            {
                this.height = Length2.Add(this.height, eachLine.NewYFromCheckLineFit);
                newH = eachLine.NewYFromCheckLineFit;
            }
            else
            {
                // Outside a float the move replaces height instead of adding to it. A line with
                // IsClearNeedsToConsider keeps its Y here because GetLineAdvance moves it by
                // ClearY afterwards.
                this.height = eachLine.NewYFromCheckLineFit;
                newH = eachLine.NewYFromCheckLineFit;
                if (!eachLine.IsClearNeedsToConsider)
                {
                    eachLine.Y = newH;
                }
            }
        }

        // A positive UpdatedY adds space above the line to both height and the running y.
        if (Length2.GreaterThan(eachLine.UpdatedY, Length2.Zero))
        {
            this.height = Length2.Add(this.height, eachLine.UpdatedY);
            newH = Length2.Add(newH, eachLine.UpdatedY);
        }

        newH = Length2.Add(newH, eachLine.Height);
        // Only the last node of an id 144937050 box adds one more vertical border spacing after
        // its line; a null spacing counts as zero.
        if (representElement.Id == 144937050 && eltItem.Next == null)
        {
            Length2 borderSpacing = representElement.TableStyles.VerticalBorderSpacing != null ? (Length2)representElement.TableStyles.VerticalBorderSpacing : Length2.Zero;
            this.Height = Length2.Add(this.Height, borderSpacing);
        }

        if (Length2.NotEqual(eachLine.Height, Length2.Zero))
        {
            // In a MarqueeDirection box a line counts only while height plus the line stays within
            // MarqueeHeight. MarqueeDefaultHeight starts at MarqueeHeight when zero and loses each
            // counted line: with MarqueeHeight 100 and lines of 30 it goes 100, 70, 40.
            if (representElement.MarqueeDirection)
            {
                if (Length2.LessThanOrEqual(Length2.Add(this.Height, eachLine.Height), representElement.MarqueeHeight))
                {
                    this.Height = Length2.Add(this.Height, eachLine.Height);
                    if (Length2.Equal(representElement.MarqueeDefaultHeight, Length2.Zero))
                    {
                        representElement.MarqueeDefaultHeight = representElement.MarqueeHeight;
                    }

                    representElement.MarqueeDefaultHeight = Length2.Subtract(representElement.MarqueeDefaultHeight, eachLine.Height);
                }
                else
                {
                    // A line that would pass MarqueeHeight cuts the list at this node, unless the
                    // box has id 594666565 and the line holds a block element; the box and its
                    // parent then get IsBottomBorder.
                    if (representElement.Id != 594666565 || !eltItem.Line.IsContainBlockElement)
                    {
                        eltItem.Line = null;
                        eltItem.Next = null;
                        representElement.IsBottomBorder = true;
                        ((BoxLayoutElement)representElement.ParentLayoutElement).IsBottomBorder = true;
                    }
                }
            }
            else
            {
                this.height = Length2.Add(this.height, eachLine.Height);
            }
        }

        // GetLineAdvance is taken after the height steps because it may move the line by ClearY
        // and rewrite height.
        minTop = Length2.Subtract(minTop, this.GetLineAdvance(eachLine, ref newH));
        eachLine.NewYFromCheckLineFit = Length2.Zero;
    }

    /// <summary>
    /// Adds vertical border spacing above a line. minTop is the remaining height and newH the
    /// running y. Ids 718642778, 889490394 and 442866842 share one case: the first line gets no
    /// spacing and each later one is pushed down by it. A spacing of 2 on a later line at y 50 puts
    /// it at 52 and takes 2 from the remaining height. Other ids not listed get nothing.
    /// </summary>
    private void ApplyRowSpacing(ref Length2 minTop, BoxLayoutElement representElement, ref Length2 newH, LayoutLine eachLine)
    {
        Length2 borderSpacing;
        switch (representElement.Id)
        {
        case 718642778:
        case 889490394:

        case 442866842:
            if (eachLine.PreviousLine != null)
            {
                borderSpacing = representElement.TableStyles.VerticalBorderSpacing != null ? (Length2)representElement.TableStyles.VerticalBorderSpacing : Length2.Zero;
                minTop = Length2.Subtract(minTop, borderSpacing);
                newH = Length2.Add(newH, borderSpacing);
                eachLine.Y = newH;
                this.height = Length2.Add(this.height, borderSpacing);
                break;
            }

            break;

        // Id 144937050 adds the spacing to every line except one whose first element has id
        // 258605815, and sets the line's Y to the running y either way.
        case 144937050:
            borderSpacing = representElement.TableStyles.VerticalBorderSpacing != null ? (Length2)representElement.TableStyles.VerticalBorderSpacing : Length2.Zero;
            if (eachLine.Elements != null)
            {
                if (eachLine.Elements.Head.Element.Id != 258605815)
                {
                    minTop = Length2.Subtract(minTop, borderSpacing);
                    newH = Length2.Add(newH, borderSpacing);
                    this.height = Length2.Add(this.height, borderSpacing);
                }
            }

            eachLine.Y = newH;
            break;
        }
    }

    /// <summary>
    /// Sets the Y of a box's first line and writes into borderHeight the top margin space it added;
    /// PrepareLine passes its borderSpacing here, so that space is then charged to height and the
    /// remaining height. Block-ness is read from the element list's Current node, while the float
    /// and border tests use its Head. Nothing changes without a line, an element list or a current
    /// element.
    /// </summary>
    private void SetFirstLineY(BoxLayoutElement representElement, ref Length2 newH, LayoutLine eachLine, ref bool spanBaselineAlign, ref Length2 borderHeight)
    {
        if (eachLine != null)
        {
            ElementList eachLineElementList = eachLine.Elements;
            if (eachLineElementList != null)
            {
                ElementNode eachLineElement = eachLineElementList.Current;
                if (eachLineElement != null && eachLineElement.Element != null)
                {
                    // For id 11228793 with a block current element only a line with Index above 1
                    // moves, and its Y becomes the top margin space alone, not newH plus it.
                    if ((representElement.Id == 11228793) && eachLineElement.Element.IsBlockElement)
                    {
                        if (eachLine.Index > 1)
                        {
                            eachLine.Y = eachLine.GetTopMarginSpace();
                            borderHeight = eachLine.Y;
                        }
                    }
                    else
                    {
                        ElementNode eachLineFirstElement = eachLineElementList.Head;
                        if (eachLineFirstElement != null && eachLineFirstElement.Element != null)
                        {
                            // Bordered boxes, and floated boxes whose head element is block,
                            // offset Y by the top margin space; id 3418 skips that on Index 1
                            // there, but gets the offset on any index when neither condition
                            // holds.
                            if ((representElement.BoxStyles.IsFloatGiven && eachLineFirstElement.Element.IsBlockElement) || representElement.BoxStyles.BorderGiven)
                            {
                                if (representElement.Id != 3418 || eachLine.Index > 1)
                                {
                                    eachLine.Y = Length2.Add(newH, eachLine.GetTopMarginSpace());
                                    borderHeight = eachLine.GetTopMarginSpace();
                                }
                                else
                                {
                                    eachLine.Y = newH;
                                }
                            }
                            else if (representElement.Id == 3418)
                            {
                                eachLine.Y = Length2.Add(newH, eachLine.GetTopMarginSpace());
                                borderHeight = eachLine.GetTopMarginSpace();
                            }
                            else
                            {
                                eachLine.Y = newH;
                            }
                        }
                        else
                        {
                            eachLine.Y = newH;
                        }
                    }

                    // spanBaselineAlign later makes LayoutLines add the bottom margin space while
                    // the list has one line and skip the bordered last-line step. Bordered boxes
                    // with a block current element set it only when lineCount is 1; id 3418 sets
                    // it otherwise.
                    if (eachLineElement.Element.IsBlockElement && representElement.BoxStyles.BorderGiven)
                    {
                        if (this.lineCount == 1)
                        {
                            spanBaselineAlign = true;
                        }
                    }
                    else if (representElement.Id == 3418)
                    {
                        spanBaselineAlign = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the width a line can use beside floats and whether height is left for it. From
    /// LayoutLines, availableWidth is the box width, yPos the running y and availableHeight the
    /// remaining height, all by ref. Width comes from float clearances at the line's y, margins and
    /// style widths; while it stays at or below Length2.FromSingle(0.75f), y steps down past
    /// floats. It returns false when no width is found, after emptying the box through
    /// ResetBoxStyles, or when no height is left.
    /// </summary>
    private bool CheckLineFit(BoxLayoutElement representElement, ref Length2 availableWidth, ref Length2 yPos, ref Length2 availableHeight, LayoutLine eachLine, ref bool isCheckLineFitApplied)
    {
        Length2 leftWidth = Length2.Zero;
        Length2 rightWidth = Length2.Zero;
        Length2 marginLeft = Length2.Zero;
        Length2 marginRight = Length2.Zero;
        Length2 topMargin = Length2.Zero;
        Length2 spacingOffset = Length2.Zero;
        bool isTrue = true;
        // An absolutely positioned box measures clearances from its Top style offset; a null Top
        // counts as zero.
        if (representElement.BoxStyles.Position == PositionKind.Absolute)
        {
            topMargin = representElement.BoxStyles.Top != null ? (Length2)representElement.BoxStyles.Top : Length2.Zero;
        }

        switch (representElement.Id)
        {
        case 3034:
        case 3418:
            if (representElement.TableStyles.VerticalBorderSpacing != null)
            {
                // Cell spacing scales with the row position. For RowIndex 2, Multiply is called with
                // 3.
                spacingOffset = Length2.Multiply((Length2)representElement.TableStyles.VerticalBorderSpacing, representElement.RowIndex + 1);
            }

            break;

        default:

            break;
        }

        // IsNeedsToQuery is set below once both margins absorb the floats, and from then on this
        // whole width step is skipped, leaving availableWidth as passed in.
        if (!representElement.IsNeedsToQuery)
        {
            if (representElement.BoxStyles.Position != PositionKind.Absolute && representElement.Id != 3418 && representElement.Id != 3034)
            {
                // Clearances are read at the line's page y: box Y plus yPos, ClearY, the Top
                // offset and the spacing offset. Absolute boxes and ids 3034 and 3418 skip the
                // parent's floats.
                leftWidth = representElement.ParentBoundingElement.GetLeftClearance(Length2.Add(Length2.Add(Length2.Add(Length2.Add(representElement.Y, yPos), representElement.ClearY), topMargin), spacingOffset));
                rightWidth = representElement.ParentBoundingElement.GetRightClearance(Length2.Add(Length2.Add(Length2.Add(Length2.Add(representElement.Y, yPos), representElement.ClearY), topMargin), spacingOffset), representElement);
            }

            // Floats inside the box itself add to the clearances on each side when its bounding
            // structure has any.
            if (representElement.OwnBoundingStructure != null && representElement.OwnBoundingStructure.BoundingElementList.Count > 0)
            {
                leftWidth = Length2.Add(leftWidth, representElement.OwnBoundingStructure.GetLeftClearance(Length2.Add(Length2.Add(Length2.Add(Length2.Add(representElement.Y, yPos), representElement.ClearY), topMargin), spacingOffset)));
                rightWidth = Length2.Add(rightWidth, representElement.OwnBoundingStructure.GetRightClearance(Length2.Add(Length2.Add(Length2.Add(Length2.Add(representElement.Y, yPos), representElement.ClearY), topMargin), spacingOffset), representElement));
            }

            marginLeft = representElement.BoxStyles.Margin.Left;
            marginRight = representElement.BoxStyles.Margin.Right;
            // When both margins are positive and each margin plus the parent's box area is wider
            // than the float on its side, the floats fit inside the margins, e.g. left margin 20,
            // parent left area 5 and a left float 15 give 25 against 15. With floats on both sides
            // BothMargin is set and both clearances drop to zero.
            if (Length2.GreaterThan(marginLeft, Length2.Zero) && Length2.GreaterThan(Length2.Add(representElement.ParentLeftBoxAreaWidth, marginLeft), leftWidth) && Length2.GreaterThan(marginRight, Length2.Zero) && Length2.GreaterThan(Length2.Add(marginRight, representElement.ParentRightBoxAreaWidth), rightWidth))
            {
                if (Length2.NotEqual(leftWidth, Length2.Zero) && Length2.NotEqual(rightWidth, Length2.Zero))
                {
                    representElement.BothMargin = true;
                    leftWidth = Length2.Zero;
                    rightWidth = Length2.Zero;
                }
            }
            else
            {
                // Otherwise at most one side is relieved, left checked first: a float narrower
                // than that side's margin plus parent area is dropped and LeftMargin or
                // RightMargin is set.
                if (Length2.GreaterThan(Length2.Add(representElement.ParentLeftBoxAreaWidth, marginLeft), Length2.Zero) && Length2.GreaterThan(leftWidth, Length2.Zero))
                {
                    if (Length2.GreaterThan(Length2.Add(representElement.ParentLeftBoxAreaWidth, marginLeft), leftWidth))
                    {
                        leftWidth = Length2.Zero;
                        representElement.LeftMargin = true;
                    }
                }
                else if (Length2.GreaterThan(Length2.Add(marginRight, representElement.ParentRightBoxAreaWidth), Length2.Zero) && Length2.GreaterThan(rightWidth, Length2.Zero) && Length2.GreaterThan(Length2.Add(marginRight, representElement.ParentRightBoxAreaWidth), rightWidth))
                {
                    rightWidth = Length2.Zero;
                    representElement.RightMargin = true;
                }
            }

            // An explicit nonzero style width decides the line width by id.
            if (representElement.BoxStyles.Width != null && Length2.NotEqual((Length2)representElement.BoxStyles.Width, Length2.Zero))
            {
                switch (representElement.Id)
                {
                case 3034:
                case 3418:

                    // Ids 3034 and 3418 start from the element's own Width, less clearances and
                    // BoxAreaWidth.
                    availableWidth = Length2.Subtract(representElement.Width, Length2.Add(leftWidth, rightWidth));
                    availableWidth = Length2.Subtract(availableWidth, representElement.BoxAreaWidth);
                    break;

                case 445520207:
                case 34721:

                    // Ids 445520207 and 34721 only lose the clearances from the width they were
                    // given.
                    availableWidth = Length2.Subtract(availableWidth, Length2.Add(leftWidth, rightWidth));
                    break;

                default:

                    // Other boxes start from their MaximumWidth, or the parent's when
                    // float-enabled, less clearances and BoxAreaWidth, then are capped at the
                    // style width: MaximumWidth 500, a left float 100 and box area 20 give 380,
                    // capped to a width of 300.
                    if (!representElement.IsFloatEnable)
                    {
                        availableWidth = Length2.Subtract(representElement.MaximumWidth, Length2.Add(leftWidth, rightWidth));
                        availableWidth = Length2.Subtract(availableWidth, representElement.BoxAreaWidth);
                    }
                    else
                    {
                        availableWidth = Length2.Subtract(representElement.ParentLayoutElement.MaximumWidth, Length2.Add(leftWidth, rightWidth));
                        availableWidth = Length2.Subtract(availableWidth, representElement.BoxAreaWidth);
                    }

                    if (Length2.LessThan((Length2)representElement.BoxStyles.Width, availableWidth))
                    {
                        availableWidth = (Length2)representElement.BoxStyles.Width;
                    }

                    break;
                }
            }
            else
            {
                // Without a width, BothMargin subtracts both margins from MaximumWidth and sets
                // IsNeedsToQuery, so later calls skip this step and keep the width passed in.
                if (representElement.BothMargin)
                {
                    availableWidth = Length2.Subtract(representElement.MaximumWidth, Length2.Add(marginLeft, marginRight));
                    representElement.IsNeedsToQuery = true;
                }
                else
                {
                    Length2 styleLeftWidth = representElement.BoxStyles.LeftWidth;
                    Length2 styleRightWidth = representElement.BoxStyles.RightWidth;
                    if (!representElement.LeftMargin && !representElement.RightMargin)
                    {
                        // An absolutely positioned box under a parent that isn't keeps the width
                        // passed in and stores it as its MaximumWidth; every other box starts from
                        // MaximumWidth less the clearances.
                        if (!this.IsPositioned(representElement) || this.IsPositioned((BoxLayoutElement)representElement.ParentLayoutElement))
                        {
                            availableWidth = Length2.Subtract(representElement.MaximumWidth, Length2.Add(leftWidth, rightWidth));
                        }
                        else
                        {
                            representElement.MaximumWidth = availableWidth;
                        }

                        // A side's style width (LeftWidth, RightWidth) is taken off only where no
                        // float intrudes on that side.
                        if (Length2.Equal(leftWidth, Length2.Zero))
                        {
                            availableWidth = Length2.Subtract(availableWidth, styleLeftWidth);
                        }

                        if (Length2.Equal(rightWidth, Length2.Zero))
                        {
                            availableWidth = Length2.Subtract(availableWidth, styleRightWidth);
                        }
                    }
                    else
                    {
                        // With a margin flag set, a side's style width is charged only by its
                        // excess over the float there: a left style width of 30 beside a left
                        // float of 10 takes off 20 when LeftMargin is not set.
                        availableWidth = Length2.Subtract(representElement.MaximumWidth, Length2.Add(leftWidth, rightWidth));
                        if (Length2.LessThan(styleLeftWidth, leftWidth))
                        {
                            if (Length2.GreaterThan(styleRightWidth, rightWidth) && !representElement.RightMargin)
                            {
                                availableWidth = Length2.Subtract(availableWidth, Length2.Subtract(styleRightWidth, rightWidth));
                            }
                        }
                        else
                        {
                            if (!representElement.LeftMargin)
                            {
                                availableWidth = Length2.Subtract(availableWidth, Length2.Subtract(styleLeftWidth, leftWidth));
                            }

                            if (Length2.GreaterThan(styleRightWidth, rightWidth))
                            {
                                availableWidth = Length2.Subtract(availableWidth, Length2.Subtract(styleRightWidth, rightWidth));
                            }
                        }
                    }

                    // The MaxWidth cap applies only on this no-width path.
                    if (representElement.BoxStyles.IsMaxwidthSet && Length2.GreaterThan(availableWidth, representElement.BoxStyles.MaxWidth))
                    {
                        availableWidth = representElement.BoxStyles.MaxWidth;
                    }
                }
            }
        }

        // baseYPos is the line's page y, which the loop walks down until width appears. A
        // float-enabled box searches its own floats, any other its parent's.
        Length2 baseYPos = Length2.Add(Length2.Add(representElement.Y, yPos), representElement.ClearY);
        FloatLayoutManager boundingElement;
        if (!representElement.IsFloatEnable)
        {
            boundingElement = representElement.ParentBoundingElement;
        }
        else
        {
            boundingElement = representElement.OwnBoundingStructure;
        }

        // Each turn moves to the bottom of the float clearance, lets ProcessFloatsAt recompute the
        // width there and subtracts the left clearance, or the box area when there is no left
        // float. With neither a left nor a right float the search stops with isTrue false.
        while (Length2.LessThanOrEqual(availableWidth, Length2.FromSingle(0.75f)) && Length2.GreaterThan(availableHeight, Length2.Zero))
        {
            yPos = boundingElement.GetFloatClearanceBottom(baseYPos, representElement.MaximumWidth, ref isCheckLineFitApplied);
            boundingElement.ProcessFloatsAt(yPos, ref availableWidth, representElement.MaximumWidth, representElement);
            leftWidth = boundingElement.GetLeftClearance(yPos);
            if (Length2.Equal(leftWidth, Length2.Zero))
            {
                rightWidth = boundingElement.GetRightClearance(yPos, representElement);

                availableWidth = Length2.Subtract(availableWidth, representElement.BoxAreaWidth);

                if (Length2.Equal(rightWidth, Length2.Zero))
                {
                    isTrue = false;
                    break;
                }
            }
            else
            {
                availableWidth = Length2.Subtract(availableWidth, leftWidth);
            }

            isTrue = true;
            // A move is stored in NewYFromCheckLineFit relative to the box Y and costs its
            // distance in remaining height: box Y 100 and a line at 140 moved to 170 store 70 and
            // cost 30. When y did not move, the next clear position is taken instead.
            if (Length2.NotEqual(yPos, baseYPos))
            {
                eachLine.NewYFromCheckLineFit = Length2.Subtract(yPos, representElement.Y);
                availableHeight = Length2.Subtract(availableHeight, Length2.Subtract(yPos, baseYPos));
                baseYPos = yPos;
            }
            else
            {
                Length2 maxHeight = boundingElement.GetNextClearPosition(baseYPos);
                if (Length2.GreaterThan(maxHeight, baseYPos))
                {
                    availableHeight = Length2.Subtract(availableHeight, Length2.Subtract(maxHeight, baseYPos));
                }

                baseYPos = maxHeight;
            }
        }

        // With still no width, ResetBoxStyles empties this list and zeroes the box's borders,
        // padding and margins; LayoutLines then sees lineCount 0 and stops.
        if (Length2.LessThanOrEqual(availableWidth, Length2.FromSingle(0.75f)))
        {
            this.ResetBoxStyles(representElement);
            return false;
        }

        // When the search stopped early after a move, the move is stored relative to baseYPos
        // instead; if it used more than the remaining height, height becomes the move alone.
        if (!isTrue && Length2.NotEqual(yPos, baseYPos))
        {
            eachLine.NewYFromCheckLineFit = Length2.Subtract(yPos, baseYPos);
            availableHeight = Length2.Subtract(availableHeight, Length2.Subtract(yPos, baseYPos));
            if (Length2.LessThan(availableHeight, Length2.Zero))
            {
                this.height = Length2.Subtract(yPos, baseYPos);
            }
        }

        if (Length2.GreaterThan(availableHeight, Length2.Zero))
        {
            // isCheckLineFitApplied is the flag GetFloatClearanceBottom sets; with it the line is
            // marked and placed at yPos directly.
            if (isCheckLineFitApplied)
            {
                eachLine.NewYFromAvaialableWidth = true;
                eachLine.Y = yPos;
            }

            representElement.BoundX = leftWidth;
            representElement.RightBoundingWidth = rightWidth;
            // An inline box's first line has only what is left of its parent's line.
            availableWidth = Length2.Subtract(availableWidth, representElement.InlineBoundX);
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only for a non-null box whose Position is Absolute; Fixed and other kinds give false.
    /// </summary>
    private bool IsPositioned(BoxLayoutElement representElement)
    {
        if (representElement != null)
        {
            if (representElement.BoxStyles.Position == PositionKind.Absolute)
            {
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Empties this list through Clear, so lineCount drops to 0, and strips the box's background
    /// image, borders, padding and margins.
    /// </summary>
    private void ResetBoxStyles(BoxLayoutElement representElement)
    {
        this.Clear();
        representElement.BackgroundImageResource = null;
        BoxStyle boxStyle = representElement.BoxStyles;
        boxStyle.Border.LeftWidth = Length2.Zero;
        boxStyle.Border.RightWidth = Length2.Zero;
        boxStyle.Border.TopWidth = Length2.Zero;
        boxStyle.Border.BottomWidth = Length2.Zero;
        boxStyle.Padding.Left = Length2.Zero;
        boxStyle.Padding.Right = Length2.Zero;
        boxStyle.Padding.Top = Length2.Zero;
        boxStyle.Padding.Bottom = Length2.Zero;
        boxStyle.Margin.Left = Length2.Zero;
        boxStyle.Margin.Right = Length2.Zero;
        boxStyle.Margin.Top = Length2.Zero;
        boxStyle.Margin.Bottom = Length2.Zero;
    }

    /// <summary>
    /// Rewrites the entries of the row held in lineToRemove's first element. With changeRowIndex -1
    /// every entry gets RowSpan 1. Otherwise each entry moves to row changeRowIndex - 1 and a
    /// spanning one loses the rows it moved down: RowIndex 2 with RowSpan 4 and changeRowIndex 5
    /// becomes RowIndex 4 with RowSpan 2. The row element itself takes changeRowIndex - 1 when it
    /// had any entry.
    /// </summary>
    private void ResetRowSpans(LayoutLine lineToRemove, int changeRowIndex)
    {
        ElementNode eachLineElement = null;
        eachLineElement = ((BoxLayoutElement)lineToRemove.Elements.Head.Element).Lines.Head.Line.Elements.Head;
        bool rowMerged = false;
        if (changeRowIndex == -1)
        {
            while (eachLineElement != null && eachLineElement.Element != null)
            {
                ((TextStyle)eachLineElement.Element.Styles).RowSpan = 1;
                eachLineElement = eachLineElement.Next;
            }

            return;
        }

        while (eachLineElement != null && eachLineElement.Element != null)
        {
            int rowSpan = ((TextStyle)eachLineElement.Element.Styles).RowSpan;
            int shiftRowIndexValue = changeRowIndex - 1 - eachLineElement.Element.RowIndex; eachLineElement.Element.RowIndex = changeRowIndex - 1;
            rowMerged = true;
            if (rowSpan > 1)
            {
                ((TextStyle)eachLineElement.Element.Styles).RowSpan -= shiftRowIndexValue;
            }

            eachLineElement = eachLineElement.Next;
        }

        if (rowMerged)
        {
            lineToRemove.Elements.Head.Element.RowIndex = changeRowIndex - 1;
        }
    }

    /// <summary>
    /// Fills empty entries (ids 3034 and 3418) of the earlier row held in lineToRemove with
    /// elements taken in order from changedLine's first line, and returns true when at least one
    /// was filled. A filled spanning entry moves to changeRowIndex and loses the rows between:
    /// RowIndex 1 with RowSpan 3 and changeRowIndex 2 becomes RowIndex 2 with RowSpan 2, and the
    /// row element moves with it. Empty entries beyond the supply stay empty.
    /// </summary>
    private bool MergeEmptyCells(LayoutLine lineToRemove, LineList changedLine, int changeRowIndex)
    {
        ElementNode eachLineElement = null;
        ElementNode eachChangedLineElement = null;
        eachLineElement = ((BoxLayoutElement)lineToRemove.Elements.Head.Element).Lines.Head.Line.Elements.Head;
        eachChangedLineElement = changedLine.Head.Line.Elements.Head;
        bool isMerged = false;
        bool isRemoveRequired = false;
        while (eachLineElement != null && eachLineElement.Element != null)
        {
            BoxLayoutElement tdElement = (BoxLayoutElement)eachLineElement.Element;
            switch (tdElement.Id)
            {
            case 3034:
            case 3418:
                if (tdElement.EmptyElement)
                {
                    if (eachChangedLineElement != null)
                    {
                        eachLineElement.Element = eachChangedLineElement.Element;
                        eachChangedLineElement = eachChangedLineElement.Next;
                        isMerged = true;
                    }
                }
                else if (((TextStyle)tdElement.Styles).RowSpan > 1)
                {
                    ((TextStyle)eachLineElement.Element.Styles).RowSpan -= changeRowIndex - tdElement.RowIndex;
                    eachLineElement.Element.RowIndex = changeRowIndex;
                    isRemoveRequired = true;
                }

                break;
            }

            eachLineElement = eachLineElement.Next;
        }

        if (isRemoveRequired)
        {
            lineToRemove.Elements.Head.Element.RowIndex = changeRowIndex;
        }

        return isMerged;
    }

    /// <summary>
    /// Scans one row's entries (ids 3034 and 3418). targetRowIndex is raised to the furthest
    /// RowIndex + RowSpan, so RowIndex 0 with RowSpan 3 gives 3; targetRowIndexEx is lowered to the
    /// nearest such end of a filled spanning entry, and isTargetRowlastRow is set when one exists.
    /// The result is false when any filled entry spans one row, true when an empty entry exists and
    /// none does, and null otherwise.
    /// </summary>
    private bool? GetTargetRowState(LineNode eltListFirst, ref int targetRowIndex, ref bool isTargetRowlastRow, ref int targetRowIndexEx)
    {
        ElementNode eachLineElement = null;
        bool? isTargetRowMatched = null;
        int rowIndex = -1;
        if (eltListFirst != null && eltListFirst.Line != null && eltListFirst.Line.Elements != null)
        {
            eachLineElement = eltListFirst.Line.Elements.Head;
            while (eachLineElement != null && eachLineElement.Element != null)
            {
                BoxLayoutElement tdElement = (BoxLayoutElement)eachLineElement.Element;
                switch (tdElement.Id)
                {
                case 3034:
                case 3418:
                    int tdRowSpan = ((TextStyle)tdElement.Styles).RowSpan;
                    rowIndex = tdElement.RowIndex;
                    if (targetRowIndex < rowIndex + tdRowSpan)
                    {
                        targetRowIndex = rowIndex + tdRowSpan;
                    }

                    if (tdElement.EmptyElement)
                    {
                        if (isTargetRowMatched == null)
                        {
                            isTargetRowMatched = true;
                        }
                    }
                    else if (tdRowSpan == 1)
                    {
                        isTargetRowMatched = false;
                    }
                    else
                    {
                        if (targetRowIndexEx > rowIndex + tdRowSpan)
                        {
                            targetRowIndexEx = rowIndex + tdRowSpan;
                        }

                        isTargetRowlastRow = true;
                    }

                    break;
                }

                eachLineElement = eachLineElement.Next;
            }
        }

        return isTargetRowMatched;
    }

    /// <summary>
    /// Collects heights of id 1946 elements on lines above eachLine and, when at least two distinct
    /// RowIndex values are found, lets ComputeRowSpanShift stretch rows for spanning entries; it
    /// returns the total added height, zero otherwise.
    /// </summary>
    private Length2 GetRowSpanShift(LayoutLine eachLine, bool createNewLine, LayoutLine lineToRemove)
    {
        Length2 newH = Length2.Zero;
        Hashtable rowShiftList = this.GetRowHeights(eachLine);
        if (rowShiftList.Count > 1)
        {
            newH = this.ComputeRowSpanShift(eachLine, rowShiftList, createNewLine, lineToRemove);
        }

        return newH;
    }

    /// <summary>
    /// Walks back from eachLine over earlier lines, stopping at the first without elements. For
    /// each id 1946 head element it finds the largest RowSpan in its first line and the row that
    /// span ends on; maxRowSpan carries over between rows, so only a larger span moves
    /// bottomRowIndex. A row at index 2 with spans 1 and 3 gives bottom row 4.
    /// </summary>
    private Length2 ComputeRowSpanShift(LayoutLine eachLine, Hashtable rowShiftList, bool createNewLine, LayoutLine lineToRemove)
    {
        Length2 height = Length2.Zero;
        int bottomRowIndex = -1;
        Length2 borderSpacing = Length2.Zero;
        int maxRowSpan = int.MinValue;
        LayoutLine prevLine = eachLine.PreviousLine;
        bool updateShiftHeight = true;
        while (prevLine != null && prevLine.Elements != null)
        {
            ElementNode prevLineElement = prevLine.Elements.Head;
            if (prevLineElement != null && prevLineElement.Element != null)
            {
                BoxLayoutElement prevTableElement = (BoxLayoutElement)prevLineElement.Element;
                if (prevTableElement.TableStyles.VerticalBorderSpacing != null)
                {
                    borderSpacing = (Length2)prevTableElement.TableStyles.VerticalBorderSpacing;
                }

                int prevRowIndex = prevTableElement.RowIndex;
                bottomRowIndex = prevRowIndex;
                switch (prevTableElement.Id)
                {
                case 1946:
                    LineNode eltListFirst = prevTableElement.Lines != null ? prevTableElement.Lines.Head : null;
                    bool isExpandRequired = false;
                    if (eltListFirst != null && eltListFirst.Line != null)
                    {
                        ElementNode eachElementInLine = eltListFirst.Line.Elements.Head;
                        while (eachElementInLine != null)
                        {
                            int rowSpan = ((TextStyle)eachElementInLine.Element.Styles).RowSpan;
                            if (rowSpan > 1)
                            {
                                isExpandRequired = true;
                                if (maxRowSpan < rowSpan)
                                {
                                    maxRowSpan = rowSpan;
                                    bottomRowIndex = prevRowIndex + rowSpan - 1;
                                }
                            }

                            eachElementInLine = eachElementInLine.Next;
                        }

                        if (isExpandRequired)
                        {
                            // When the span's bottom row is among the collected heights and no
                            // earlier spanning row turned updateShiftHeight off, ShiftRowSpanCells
                            // grows the rows and its offset is added to the result.
                            if (rowShiftList.ContainsKey(bottomRowIndex) && updateShiftHeight)
                            {
                                height = Length2.Add(height, this.ShiftRowSpanCells(rowShiftList, (TableBox)prevTableElement, borderSpacing, eachLine));
                            }
                            else if (createNewLine && prevRowIndex < bottomRowIndex)
                            {
                                // For a new line whose span reaches below this row, the span is
                                // cut back to this row, lineToRemove's span is rewritten through
                                // UpdateRowSpan and the shift is tried against this row.
                                bottomRowIndex = prevRowIndex;
                                if (createNewLine && lineToRemove != null)
                                {
                                    this.UpdateRowSpan(maxRowSpan, lineToRemove);
                                }

                                if (rowShiftList.ContainsKey(bottomRowIndex) && updateShiftHeight)
                                {
                                    height = Length2.Add(height, this.ShiftRowSpanCells(rowShiftList, (TableBox)prevTableElement, borderSpacing, eachLine));
                                }
                            }
                            else
                            {
                                // Any other spanning row turns shifting off for the rows walked
                                // after it until a row without spans turns it back on.
                                updateShiftHeight = false;
                            }
                        }
                        else
                        {
                            updateShiftHeight = true;
                        }
                    }

                    break;
                }
            }

            prevLine = prevLine.PreviousLine;
        }

        return height;
    }

    /// <summary>
    /// Sets the first entry of the id 1946 element in prevTableLine to span newRowSpan - Index + 1
    /// rows, so 4 with a line Index of 3 gives 2; other ids are left as they are.
    /// </summary>
    private void UpdateRowSpan(int newRowSpan, LayoutLine prevTableLine)
    {
        if (prevTableLine != null && prevTableLine.Elements != null)
        {
            ElementNode headElement = prevTableLine.Elements.Head;
            if (headElement != null && headElement.Element != null)
            {
                BoxLayoutElement prevTableElement = (BoxLayoutElement)headElement.Element;
                if (prevTableElement.Id == 1946)
                {
                    LineNode eltListFirst = prevTableElement.Lines != null ? prevTableElement.Lines.Head : null;
                    if (eltListFirst != null && eltListFirst.Line != null)
                    {
                        ((TextStyle)eltListFirst.Line.Elements.Head.Element.Styles).RowSpan = newRowSpan - prevTableLine.Index + 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each spanning entry from GetRowSpanElements, compares its height with the rows it spans
    /// from GetRowsHeight. A shorter entry is stretched to the rows. A taller one whose last row
    /// was collected spreads its excess over the leading rows present through ShiftRows, and the
    /// excess is summed into the returned offset.
    /// </summary>
    private Length2 ShiftRowSpanCells(Hashtable rowShiftHeight, TableBox prevTableElement, Length2 borderSpacing, LayoutLine eachLine)
    {
        Length2 shiftOffset = Length2.Zero;
        List<TableCellPosition> cellList = prevTableElement.GetRowSpanElements();
        LineNode eltListFirst = this.Head;
        int rowSpan;
        Length2 maxShiftHeight;
        Length2 curCellOffset;
        Length2 targetCellOffset;
        foreach (TableCellPosition cellElement in cellList)
        {
            rowSpan = cellElement.RowSpan;
            maxShiftHeight = this.GetRowsHeight(rowShiftHeight, cellElement.RowIndex, rowSpan, borderSpacing);
            if (Length2.LessThan(cellElement.Height, maxShiftHeight))
            {
                cellElement.Height = maxShiftHeight;
                cellElement.CellElement.Height = maxShiftHeight;
            }
            else
            {
                curCellOffset = Length2.Subtract(cellElement.Height, maxShiftHeight);
                if (Length2.GreaterThan(curCellOffset, Length2.Zero))
                {
                    if (rowSpan > rowShiftHeight.Count)
                    {
                        targetCellOffset = shiftOffset;
                    }
                    else
                    {
                        if (!rowShiftHeight.ContainsKey(cellElement.RowIndex + rowSpan - 1))
                        {
                            targetCellOffset = shiftOffset;
                        }
                        else
                        {
                            // reflectRowSpan counts rows present from the entry's first row up to
                            // the first gap, with 1 as the floor; an excess of 12 over three
                            // present rows shifts each by 4.
                            int reflectRowSpan = 0;
                            for (int eachRow = cellElement.RowIndex; eachRow < cellElement.RowIndex + rowSpan; eachRow++)
                            {
                                if (rowShiftHeight.ContainsKey(eachRow))
                                {
                                    reflectRowSpan++;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            if (reflectRowSpan == 0)
                            {
                                reflectRowSpan = 1;
                            }

                            shiftOffset = Length2.Add(shiftOffset, curCellOffset);
                            curCellOffset = Length2.FromSingle((float)Length2.FromSingle(curCellOffset) / reflectRowSpan);
                            this.ShiftRows(rowShiftHeight, curCellOffset, eltListFirst, eachLine, cellElement.RowIndex, rowSpan, cellElement.ColumnIndex);
                        }
                    }
                }
            }
        }

        return shiftOffset;
    }

    /// <summary>
    /// Sums the collected heights of rows targetRow through targetRow + targetRowSpan - 1, each
    /// with one spacing, then removes one spacing, leaving spacing only between rows: heights 20
    /// and 30 with spacing 2 give 52. Rows not collected add nothing.
    /// </summary>
    private Length2 GetRowsHeight(Hashtable rowShiftHeight, int targetRow, int targetRowSpan, Length2 borderSpacing)
    {
        Length2 maxHeight = Length2.Zero;
        for (int eachRow = targetRow; eachRow < targetRow + targetRowSpan; eachRow++)
        {
            if (rowShiftHeight.ContainsKey(eachRow))
            {
                maxHeight = Length2.Add(maxHeight, Length2.Add((Length2)rowShiftHeight[eachRow], borderSpacing));
            }
        }

        maxHeight = Length2.Subtract(maxHeight, borderSpacing);
        return maxHeight;
    }

    /// <summary>
    /// Applies shiftHeight to rows rowIndex through rowIndex + rowSpan - 1 among the lines from
    /// eltListFirst up to lineToCheck, recursing into each element's own lines to reach the entries
    /// inside. rowShiftHeight is updated in place, so entries handled later read the grown row
    /// height.
    /// </summary>
    private void ShiftRows(Hashtable rowShiftHeight, Length2 shiftHeight, LineNode eltListFirst, LayoutLine lineToCheck, int rowIndex, int rowSpan, int columnIndex)
    {
        LayoutLine eachLine = null;
        BoxLayoutElement baseTableElement = null;
        int rowIndexLast = rowIndex + rowSpan;
        while (eltListFirst != null && eltListFirst.Line != null && eltListFirst.Line != lineToCheck)
        {
            eachLine = eltListFirst.Line;
            if (eachLine.Elements != null)
            {
                ElementNode eachLineElement = eachLine.Elements.Head;
                while (eachLineElement != null && eachLineElement.Element != null)
                {
                    baseTableElement = (BoxLayoutElement)eachLineElement.Element;
                    switch (baseTableElement.Id)
                    {
                    case 1946:
                        // Each row in range grows by shiftHeight in rowShiftHeight and in its
                        // element Height; rows below the first also move their line down by
                        // shiftHeight.
                        if (baseTableElement.RowIndex >= rowIndex && baseTableElement.RowIndex < rowIndexLast)
                        {
                            if (baseTableElement.RowIndex > rowIndex)
                            {
                                eachLine.Y = Length2.Add(eachLine.Y, shiftHeight);
                            }

                            Length2 offsetValue = Length2.Add(shiftHeight, ((Length2)rowShiftHeight[baseTableElement.RowIndex]));
                            rowShiftHeight[baseTableElement.RowIndex] = offsetValue;
                            baseTableElement.Height = offsetValue;
                            // The recursive calls pass rowSpan, so the inner range also ends at
                            // rowIndexLast.
                            this.ShiftRows(rowShiftHeight, shiftHeight, baseTableElement.Lines.Head, lineToCheck, rowIndex, rowSpan, columnIndex);
                        }

                        break;

                    case 442866842:
                    case 718642778:
                    case 889490394:

                        this.ShiftRows(rowShiftHeight, shiftHeight, baseTableElement.Lines.Head, lineToCheck, rowIndex, rowSpan, columnIndex);
                        break;

                    case 3034:
                    case 3418:

                        // The spanning entry itself is skipped. Single-row entries take the grown
                        // row height, and a spanning entry starting on the same row with a smaller
                        // span grows by shiftHeight.
                        if (baseTableElement.RowIndex != rowIndex || ((TableCellElement)baseTableElement).ColumnIndex != columnIndex)
                        {
                            int baseRowSpan = ((TextStyle)baseTableElement.Styles).RowSpan;
                            if (baseRowSpan == 1)
                            {
                                eachLineElement.Element.Height = (Length2)rowShiftHeight[baseTableElement.RowIndex];
                            }
                            else
                            {
                                if (baseTableElement.RowIndex == rowIndex)
                                {
                                    if (baseRowSpan < rowSpan)
                                    {
                                        eachLineElement.Element.Height = Length2.Add(eachLineElement.Element.Height, shiftHeight);
                                    }
                                }
                                else
                                {
                                    if (baseRowSpan == 1)
                                    {
                                        eachLineElement.Element.Height = Length2.Add(eachLineElement.Element.Height, shiftHeight);
                                    }
                                }
                            }
                        }

                        break;
                    }

                    eachLineElement = eachLineElement.Next;
                }
            }

            eltListFirst = eltListFirst.Next;
        }
    }

    /// <summary>
    /// Maps RowIndex to Height for every id 1946 element on lines above eachLine; a repeated
    /// RowIndex keeps the last height seen. The walk covers the whole list when eachLine is not in
    /// it.
    /// </summary>
    private Hashtable GetRowHeights(LayoutLine eachLine)
    {
        Hashtable rowShiftList = new Hashtable();
        LineNode eltListFirst = this.Head;
        LayoutLine lineToCheck = null;
        while (eltListFirst != null && eltListFirst.Line != null && eltListFirst.Line != eachLine)
        {
            lineToCheck = eltListFirst.Line;
            if (lineToCheck.Elements != null)
            {
                ElementNode eachLineElement = lineToCheck.Elements.Head;
                while (eachLineElement != null && eachLineElement.Element != null)
                {
                    if (eachLineElement.Element.Id == 1946)
                    {
                        if (rowShiftList.ContainsKey(eachLineElement.Element.RowIndex))
                        {
                            rowShiftList[eachLineElement.Element.RowIndex] = eachLineElement.Element.Height;
                        }
                        else
                        {
                            rowShiftList.Add(eachLineElement.Element.RowIndex, eachLineElement.Element.Height);
                        }
                    }

                    eachLineElement = eachLineElement.Next;
                }
            }

            eltListFirst = eltListFirst.Next;
        }

        return rowShiftList;
    }

    /// <summary>
    /// Moves lines into splittedLineList and cuts them from this list with ClearNode. Lines held in
    /// pendingLineList go first, and prevLine is moved as well; which nodes follow depends on
    /// whether prevLine is positioned and on ForcedOverflow. lineCount drops by removeCount, which
    /// counts only lines moved by the walking loops, not the first lines placed. The box's parent,
    /// read on entry, is written back at the end.
    /// </summary>
    private void SplitLines(LineNode nextEltItem, BoxLayoutElement representElement, LayoutLine prevLine)
    {
        LayoutLine nextLine = null;
        LineNode eltItem = nextEltItem;
        bool lineInsertEnded = false;
        int removeCount = 0;
        BoxLayoutElement parentElement = (BoxLayoutElement)representElement.ParentLayoutElement;
        // Held-back lines are flushed first: prevLine, or the current line when prevLine is null
        // and it was not laid out, joins the pending lines, which then become or are appended to
        // the carry-over list, and the walk starts past this node. With neither, nothing moves.
        if (this.pendingLineList != null)
        {
            if (prevLine == null && eltItem.Line != null && !eltItem.Line.LaidOut)
            {
                prevLine = eltItem.Line;
                lineInsertEnded = true;
            }
            else if (prevLine == null)
            {
                return;
            }

            this.pendingLineList.AppendLine(prevLine);
            if (this.splittedLineList == null)
            {
                this.splittedLineList = this.pendingLineList;
            }
            else
            {
                for (LineNode eachLine = this.pendingLineList.Head; eachLine != null; eachLine = eachLine.Next)
                {
                    this.splittedLineList.AppendLine(eachLine.Line);
                }
            }

            this.pendingLineList = null;
            eltItem = eltItem.Next;
        }

        if (prevLine != null && !prevLine.IsContainPositionElement)
        {
            // On the first move, split image and position lines go first. For ids not listed, a
            // box that still fits and isn't forced to overflow sends the current node's line ahead
            // of prevLine and cuts from this node; the listed ids keep the current node and cut
            // after it.
            if (this.splittedLineList == null)
            {
                if (representElement.SplittedImageLine != null)
                {
                    this.MoveSplittedImageLine(representElement, parentElement);
                }

                if (representElement.SplittedPositionLine != null)
                {
                    this.MoveSplittedPositionLine(representElement);
                }

                if (eltItem != null)
                {
                    if (representElement.IsHeightFit && eltItem.Line.Elements != null && !(representElement.ForcedOverflow))
                    {
                        switch (representElement.Id)
                        {
                        case 1946:
                        case 11228793:
                        case 144937050:
                        case 442866842:
                        case 718642778:
                        case 889490394:

                            break;

                        default:
                            nextLine = eltItem.Line;
                            if (this.splittedLineList == null)
                            {
                                this.splittedLineList = new LineList(nextLine);
                            }
                            else
                            {
                                this.splittedLineList.AppendLine(nextLine);
                            }

                            lineInsertEnded = true;
                            break;
                        }
                    }

                    if (this.splittedLineList == null)
                    {
                        this.splittedLineList = new LineList(prevLine);
                    }
                    else
                    {
                        this.splittedLineList.AppendLine(prevLine);
                    }

                    eltItem = eltItem == null ? null : eltItem.Next;
                }
            }

            removeCount = 0;
            // The remaining lines with elements follow in order, each counted in removeCount.
            while (eltItem != null && eltItem.Line != null && eltItem.Line.Elements != null)
            {
                removeCount++;
                this.splittedLineList.AppendLine(eltItem.Line);
                eltItem = eltItem.Next;
            }

            // lineInsertEnded decides the cut: without it the current node keeps its line and
            // everything after it is dropped; with it the current node is emptied too.
            if (!lineInsertEnded)
            {
                this.ClearNode(nextEltItem.Next);
            }
            else
            {
                this.ClearNode(nextEltItem);
            }
        }
        else
        {
            // A positioned prevLine, or none, lands here. Without ForcedOverflow prevLine is only
            // added to the carry-over list and nothing is cut.
            if (prevLine != null && !representElement.ForcedOverflow)
            {
                if (this.splittedLineList == null)
                {
                    this.splittedLineList = new LineList(prevLine);
                }
                else
                {
                    this.splittedLineList.AppendLine(prevLine);
                }
            }
            else
            {
                if (nextEltItem != null && representElement != null)
                {
                    if (representElement.ForcedOverflow)
                    {
                        eltItem = nextEltItem.Next;
                    }

                    if (representElement.SplittedImageLine != null)
                    {
                        this.MoveSplittedImageLine(representElement, parentElement);
                    }

                    if (representElement.SplittedPositionLine != null)
                    {
                        this.MoveSplittedPositionLine(representElement);
                    }

                    removeCount = 0;
                    // The move starts at this node when its line still has elements and was not
                    // laid out, otherwise at the next node; with ForcedOverflow the cut is made
                    // after this node.
                    if (nextEltItem.Line != null && !nextEltItem.Line.LaidOut)
                    {
                        if (nextEltItem.Line.Elements == null)
                        {
                            eltItem = nextEltItem.Next;
                        }
                        else
                        {
                            eltItem = nextEltItem;
                        }
                    }
                    else
                    {
                        eltItem = nextEltItem.Next;
                    }

                    if (eltItem != null && eltItem.Line != null && eltItem.Line.Elements != null)
                    {
                        // The first moved line has IsContainsRelativeSplit cleared before it joins
                        // the carry-over list.
                        eltItem.Line.IsContainsRelativeSplit = false;
                        if (this.splittedLineList == null)
                        {
                            this.splittedLineList = new LineList(eltItem.Line);
                        }
                        else
                        {
                            this.splittedLineList.AppendLine(eltItem.Line);
                        }

                        removeCount++;
                        eltItem = eltItem.Next;

                        while (eltItem != null && eltItem.Line != null)
                        {
                            removeCount++;
                            this.splittedLineList.AppendLine(eltItem.Line);
                            eltItem = eltItem.Next;
                        }

                        if (representElement.ForcedOverflow)
                        {
                            this.ClearNode(nextEltItem.Next);
                        }
                        else
                        {
                            this.ClearNode(nextEltItem);
                        }

                        // An id 1000 box is marked IsSplittedElement once lines have moved out of
                        // it.
                        if (representElement.Id == 1000)
                        {
                            representElement.IsSplittedElement = true;
                        }
                    }
                }
                else
                {
                    if (representElement.SplittedImageLine != null)
                    {
                        this.MoveSplittedImageLine(representElement, parentElement);
                    }

                    if (representElement.SplittedPositionLine != null)
                    {
                        this.MoveSplittedPositionLine(representElement);
                    }
                }
            }
        }

        this.lineCount -= removeCount;
        // An id 144937050 box with a head line has RepeatTableHeader put its TheadElement clone at
        // the front of the carry-over list.
        if (representElement != null && representElement.Id == 144937050)
        {
            if (representElement.Lines.Head.Line != null)
            {
                this.RepeatTableHeader(representElement, prevLine);
            }
        }

        representElement.ParentLayoutElement = parentElement;
    }

    /// <summary>
    /// Puts the box's SplittedPositionLine at the front of the carry-over list, or starts the list
    /// with it, and then clears the box's reference.
    /// </summary>
    private void MoveSplittedPositionLine(BoxLayoutElement representElement)
    {
        if (representElement != null && representElement.SplittedPositionLine != null)
        {
            if (this.splittedLineList == null)
            {
                this.splittedLineList = new LineList(representElement.SplittedPositionLine);
            }
            else
            {
                this.splittedLineList.PrependLine(representElement.SplittedPositionLine);
            }

            // With NeedToPush, lines of this list flagged IsContainsPositionNoNeedToLayout that
            // share any PositionIdentifier with the split line move too. RemoveNode leaves the
            // removed node's Next in place, so the walk goes on from it.
            if (representElement.NeedToPush)
            {
                LineNode eachLineListItem = this.head;
                while (eachLineListItem != null)
                {
                    if (eachLineListItem.Line != null && eachLineListItem.Line.IsContainsPositionNoNeedToLayout)
                    {
                        bool isShouldBeAdded = false;
                        if (eachLineListItem.Line.Elements != null)
                        {
                            ElementNode eachSplitedElement = representElement.SplittedPositionLine.Elements.Head;
                            while (eachSplitedElement != null)
                            {
                                ElementNode eachLineElement = eachLineListItem.Line.Elements.Head;
                                while (eachLineElement != null)
                                {
                                    if (eachLineElement.Element.PositionIdentifier == eachSplitedElement.Element.PositionIdentifier)
                                    {
                                        isShouldBeAdded = true;
                                    }

                                    eachLineElement = eachLineElement.Next;
                                }

                                eachSplitedElement = eachSplitedElement.Next;
                            }
                        }

                        if (isShouldBeAdded)
                        {
                            this.splittedLineList.AppendLine(eachLineListItem.Line);
                            this.RemoveNode(eachLineListItem);
                        }
                    }

                    eachLineListItem = eachLineListItem.Next;
                }
            }
        }

        representElement.SplittedPositionLine = null;
    }

    /// <summary>
    /// Passes the box's split image line on. A float-enabled box starts a new carry-over list with
    /// it, replacing any list already there; otherwise it goes to the parent, with its elements
    /// appended to the parent's line when the parent already has one; with no parent it starts a
    /// new carry-over list. The box's reference is always cleared.
    /// </summary>
    private void MoveSplittedImageLine(BoxLayoutElement representElement, BoxLayoutElement parentElement)
    {
        if (representElement.SplittedImageLine != null && representElement.IsFloatEnable)
        {
            this.splittedLineList = new LineList(representElement.SplittedImageLine);
            representElement.SplittedImageLine = null;
        }
        else if (parentElement != null && parentElement.SplittedImageLine == null && representElement.SplittedImageLine != null)
        {
            parentElement.SplittedImageLine = representElement.SplittedImageLine;
        }
        else if (parentElement != null && parentElement.SplittedImageLine != null && representElement.SplittedImageLine != null)
        {
            ElementNode eachLineElement = representElement.SplittedImageLine.Elements.Head;
            while (eachLineElement != null)
            {
                parentElement.SplittedImageLine.Elements.Append(eachLineElement.Element);
                eachLineElement = eachLineElement.Next;
            }
        }
        else if (parentElement == null && representElement.SplittedImageLine != null)
        {
            this.splittedLineList = new LineList(representElement.SplittedImageLine);
        }

        representElement.SplittedImageLine = null;
    }

    /// <summary>
    /// Holds a line back for the next SplitLines call instead of moving it now, and repeats the
    /// table header for 144937050 when a carry-over list already exists.
    /// </summary>
    private void AddPendingLine(BoxLayoutElement representElement, LayoutLine prevLine)
    {
        if (this.pendingLineList == null)
        {
            this.pendingLineList = new LineList(prevLine);
        }
        else
        {
            this.pendingLineList.AppendLine(prevLine);
        }

        // RepeatTableHeader prepends to splittedLineList, which is why it runs only when that list
        // exists.
        if (representElement.Id == 144937050 && representElement.Lines.Head.Line != null && this.splittedLineList != null)
        {
            this.RepeatTableHeader(representElement, prevLine);
        }
    }

    /// <summary>
    /// Returns how far a line advances the layout, which callers take off the remaining height;
    /// maxH is the running y. A line with IsClearNeedsToConsider and positive ClearY moves down by
    /// ClearY: with a height, y loses that height, height is overwritten with height plus ClearY
    /// and that is returned, so 12 and 8 return 20; with zero height y gains ClearY and ClearY is
    /// returned. Otherwise a positive UpdatedY wins over the line height.
    /// </summary>
    private Length2 GetLineAdvance(LayoutLine eachLine, ref Length2 maxH)
    {
        if (eachLine.IsClearNeedsToConsider && Length2.GreaterThan(eachLine.ClearY, Length2.Zero))
        {
            Length2 lineYPos = Length2.Zero;
            if (Length2.GreaterThan(eachLine.Height, Length2.Zero))
            {
                this.height = Length2.Subtract(this.height, eachLine.Height);
                maxH = Length2.Subtract(maxH, eachLine.Height);
                lineYPos = Length2.Add(eachLine.Height, eachLine.ClearY);
                eachLine.Y = Length2.Add(eachLine.Y, eachLine.ClearY);
                this.height = lineYPos;
            }

            if (Length2.Equal(eachLine.Height, Length2.Zero))
            {
                maxH = Length2.Add(maxH, Length2.Add(eachLine.ClearY, eachLine.Height));
                return eachLine.ClearY;
            }

            return lineYPos;
        }

        if (Length2.GreaterThan(eachLine.UpdatedY, Length2.Zero))
        {
            return eachLine.UpdatedY;
        }

        return eachLine.Height;
    }

    /// <summary>
    /// Prepends a LayoutLine wrapping TheadElement.CloneForSplit(false) to the carry-over list when
    /// the box's first line starts with id 889490394. prevLine's head id counts as 0 when prevLine
    /// is null, so only a prevLine starting with id 889490394 blocks it.
    /// </summary>
    private void RepeatTableHeader(BoxLayoutElement representElement, LayoutLine prevLine)
    {
        int lastInsertedInlineId = 0;
        if (prevLine != null)
        {
            lastInsertedInlineId = prevLine.Elements.Head.Element.Id;
        }

        LayoutLine firstLine = representElement.Lines.Head.Line;
        if (firstLine.Elements != null)
        {
            if (firstLine.Elements.Head.Element.Id == 889490394 && lastInsertedInlineId != 889490394)
            {
                LayoutLine repeatedTobLine = new LayoutLine(((TableElement2)representElement).TheadElement.CloneForSplit(false));
                this.splittedLineList.PrependLine(repeatedTobLine);
            }
        }
    }

    /// <summary>
    /// True only for the listed ids when the box is not positioned as PositionKind.Fixed, not floated as
    /// FloatKind.Left or FloatKind.Right, and not displayed as DisplayKind.Block. Only these skip the float fit check when
    /// width is positive.
    /// </summary>
    private bool IsLineBreakAvailable(LayoutElement representElement)
    {
        if (representElement.BoxStyles.Position == PositionKind.Fixed)
        {
            return false;
        }

        FloatKind cssFloat = representElement.BoxStyles.Float;
        if (cssFloat == FloatKind.Left || cssFloat == FloatKind.Right)
        {
            return false;
        }

        DisplayKind? cssDisplay = representElement.BoxStyles.Display;
        if (cssDisplay != null && cssDisplay == DisplayKind.Block)
        {
            return false;
        }

        switch (representElement.Id)
        {
        case 23684646:
        case 86147604:
        case 423471123:
        case 426354867:
        case 445520207:
        case 506042859:
        case 622899778:
        case 673419368:
            return true;

        default:
            return false;
        }
    }
    /// <summary>
    /// Links a new tail after current with its margins cached first; current must exist, which the
    /// constructors set up.
    /// </summary>
    internal void AppendLine(LayoutLine lineBoxBase)
    {
        this.CollapseMargins(lineBoxBase);
        LineNode newElement = new LineNode(lineBoxBase);
        this.current.Next = newElement;
        newElement.Previous = this.current;
        this.current = newElement;
        this.lineCount++;
    }

    /// <summary>
    /// Clears the layout results of every line (their elements stay), so the list can be laid
    /// out again.
    /// </summary>
    internal void Reset()
    {
        for (LineNode node = this.Head; node != null && node.Line != null; node = node.Next)
        {
            node.Line.ResetLineState();
        }
        this.height = Length2.Zero;
        this.splittedLineList = null;
    }

    /// <summary>
    /// Empties the head node and drops every node after it; the head node object itself stays.
    /// </summary>
    internal void Clear()
    {
        this.Head.Line = null;
        this.Head.Next = null;
        this.lineCount = 0;
    }

    /// <summary>
    /// Zero-based: index 0 gives the head's line.
    /// </summary>
    internal LayoutLine GetLineAt(int index)
    {
        int i = 0;
        LineNode node = this.head;
        for (; i < index; i++)
        {
            node = node.Next;
        }

        if (node != null)
        {
            return node.Line;
        }

        return null;
    }

    internal LineNode GetNodeAt(int index)
    {
        LineNode node = this.head;
        for (int i = 0; i < index; i++)
        {
            node = node.Next;
        }

        return node;
    }

    /// <summary>
    /// Splices newNode between afterNode and its old next, fixing both Previous links, and counts
    /// it; LayoutLines uses it to put a further line right after the current one.
    /// </summary>
    internal void InsertNodeAfter(LineNode newNode, LineNode afterNode)
    {
        LineNode oldNext = afterNode.Next;
        afterNode.Next = newNode;
        newNode.Next = oldNext;
        if (afterNode != null)
        {
            newNode.Previous = afterNode;
            if (newNode.Next != null)
            {
                newNode.Next.Previous = newNode;
            }
        }

        this.lineCount++;
    }

    /// <summary>
    /// Makes a new head in front of the old one and counts it. Unlike AppendLine it does not cache
    /// margins, and the list must already have a head.
    /// </summary>
    internal void PrependLine(LayoutLine lineBoxBase)
    {
        LineNode eltPrevious = this.head;
        this.head = new LineNode(lineBoxBase);
        this.head.Next = eltPrevious;
        this.head.Next.Previous = this.head;
        this.lineCount++;
    }

    /// <summary>
    /// Cuts the list at target by emptying its line and dropping its Next; loops that stop on a
    /// null Line or Next end there. lineCount is left to the caller.
    /// </summary>
    internal void ClearNode(LineNode target)
    {
        if (target != null)
        {
            target.Line = null;
            target.Next = null;
        }
    }

    /// <summary>
    /// Unlinks target; removing the head promotes the next node. target keeps its own Next, and
    /// lineCount is not changed.
    /// </summary>
    internal void RemoveNode(LineNode target)
    {
        if (target.Previous != null)
        {
            target.Previous.Next = target.Next;
            if (target.Next != null)
            {
                target.Next.Previous = target.Previous;
            }
        }
        else
        {
            target = target.Next;
            if (target != null)
            {
                target.Previous = null;
            }

            this.head = target;
        }
    }

    /// <summary>
    /// Lays out the lines from the head for one pass, leaving in height the space they use and in
    /// splittedLineList what moved out. initXPos carries the available width, baseYPos the
    /// remaining height and minTop the running y, as the helper calls show. Each line is skipped
    /// when it holds only positioned elements, split off on a break-before, placed, checked against
    /// floats, laid out by LayoutLinesInBox and booked; once the remaining height is at or below
    /// Length2.FromSingle(10f), MoveOverflowLine takes over.
    /// </summary>
    internal void LayoutLines(Length2 initXPos, Length2 baseYPos, BoxLayoutElement representElement, Length2 minTop)
    {
        LineNode lineNextItem = null;
        LayoutLine eachLine = null;
        LayoutLine prevLine = null;
        // Captures the entry width; the PositionHeight path restores initXPos to it after each
        // line.
        Length2 newLeftHeight = initXPos;
        lineNextItem = this.Head;
        int totalLineCount = 0;
        this.height = Length2.Zero; this.splittedLineList = null;
        bool spanBaseLineAlign = false;
        bool isCheckLineFitApplied = false;
        bool moveInlineToNextPage = false;
        PageBreakKind newPageBreakDecision = PageBreakKind.Auto;
        PageBreakKind tmpNewPageBreakDecision = PageBreakKind.Auto;
        LayoutLine nextLine = null;
        Length2 borderHeight = Length2.Zero;
        // isid4Head, read once from the body's GetRequiredHeightEnable, turns on the priorHeight
        // and float-bottom steps below.
        bool isid4Head = representElement.HtmlAreaRef.BodyLayoutElement.GetRequiredHeightEnable;

        while (lineNextItem != null && lineNextItem.Line != null && lineNextItem.Line.Elements != null)
        {
            nextLine = null;
            Length2 borderSpacing = Length2.Zero;
            // Lines are laid out only while baseYPos is above the threshold given by
            // Length2.FromSingle(10f). Otherwise the current node goes to MoveOverflowLine, which hands
            // it over to the carry-over list.
            if (Length2.GreaterThan(baseYPos, Length2.FromSingle(10f)))
            {
                eachLine = lineNextItem.Line;
                // A line flagged IsContainsPositionNoNeedToLayout with one element is skipped
                // without taking height; its element's position kind is recorded on the line.
                if (eachLine.IsContainsPositionNoNeedToLayout)
                {
                    if (eachLine.Elements.ElementCount == 1)
                    {
                        eachLine.CssPosition = eachLine.Elements.Head.Element.BoxStyles.Position;
                        lineNextItem = lineNextItem.Next;
                        this.ApplyPriorHeight(lineNextItem, isid4Head, moveInlineToNextPage);
                        continue;
                    }
                    else
                    {
                        // With more than one element, the line is skipped only when every element
                        // has position PositionKind.Absolute. One other element makes it lay out normally.
                        bool positionedLine = true;
                        ElementNode eachElement = eachLine.Elements.Head;
                        while (eachElement != null)
                        {
                            if (eachElement.Element.BoxStyles.Position != PositionKind.Absolute)
                            {
                                positionedLine = false;
                                break;
                            }

                            eachElement = eachElement.Next;
                        }

                        if (positionedLine)
                        {
                            eachLine.CssPosition = eachLine.Elements.Head.Element.BoxStyles.Position;
                            lineNextItem = lineNextItem.Next;
                            this.ApplyPriorHeight(lineNextItem, isid4Head, moveInlineToNextPage);
                            continue;
                        }
                    }
                }

                // totalLineCount counts block lines; inline lines share the count before them.
                // While the width and remaining height still equal the page's, only the first
                // block line counts, so three block lines get Index 1, 1, 1 instead of 1, 2, 3.
                if (eachLine.Elements != null && eachLine.Elements.Head.Element != null && eachLine.Elements.Head.Element.IsBlockElement)
                {
                    if (Length2.Equal(initXPos, representElement.ActualPageWidth) && Length2.Equal(baseYPos, representElement.ActualPageHeight))
                    {
                        if (totalLineCount == 0)
                        {
                            totalLineCount++;
                        }
                    }
                    else
                    {
                        totalLineCount++;
                    }
                }

                eachLine.Index = totalLineCount;
                // GetPageBreakStyles fills tmpNewPageBreakDecision, tested before layout, and
                // newPageBreakDecision, tested after it.
                eachLine.GetPageBreakStyles(ref tmpNewPageBreakDecision, ref newPageBreakDecision);
                // A break-before is honoured only when this is not the first block line or the
                // box's vertical position has moved from the page height. Otherwise the decision
                // is reset to PageBreakKind.Auto so the first line is not pushed to an empty page.
                if (tmpNewPageBreakDecision == PageBreakKind.Always)
                {
                    eachLine.SetPageBreakBefore();
                    if (totalLineCount > 1 || Length2.LessThan(baseYPos, representElement.ActualPageHeight))
                    {
                        // A break before a later line moves this line and all after it to the
                        // carry-over list and marks the box and its parent as not fitting.
                        this.SplitLines(lineNextItem, representElement, null);
                        representElement.IsHeightFit = false;
                        if (representElement.ParentLayoutElement != null)
                        {
                            representElement.ParentLayoutElement.IsHeightFit = false;
                        }
                    }
                    else
                    {
                        tmpNewPageBreakDecision = PageBreakKind.Auto;
                    }
                }

                // This rechecks the decision because the first-line case above may have cleared
                // PageBreakKind.Always to PageBreakKind.Auto.
                if (tmpNewPageBreakDecision != PageBreakKind.Always)
                {
                    // The helpers get width, remaining height and running y under their own
                    // parameter names, so the argument order follows those roles, not the local
                    // names.
                    this.PrepareLine(ref initXPos, ref baseYPos, representElement, ref minTop, lineNextItem, ref eachLine, ref prevLine, ref borderHeight, ref spanBaseLineAlign, ref borderSpacing);
                    this.ApplyRowSpacing(ref baseYPos, representElement, ref minTop, eachLine);
                    bool isSpaceAvailable = true;
                    // CheckLineFit is skipped only for ids that IsLineBreakAvailable accepts while
                    // the width is not negative; bFlag comes back true when the float search
                    // placed the line.
                    bool lineBreakAvailable = this.IsLineBreakAvailable(representElement);
                    bool bFlag = false;
                    if (!lineBreakAvailable || Length2.LessThan(initXPos, Length2.Zero))
                    {
                        isSpaceAvailable = this.CheckLineFit(representElement, ref initXPos, ref minTop, ref baseYPos, eachLine, ref bFlag);
                    }

                    if (isSpaceAvailable)
                    {
                        // The line's Indent comes off the width before the box lays the line out
                        // with that width and the remaining height.
                        initXPos = Length2.Subtract(initXPos, eachLine.Indent);
                        representElement.SetAvailableSize(initXPos, baseYPos);
                        // LayoutLinesInBox may return a further line; in the fitting case one not
                        // laid out is inserted after this node, so the loop reaches it next.
                        nextLine = representElement.LayoutLinesInBox(lineNextItem, totalLineCount, minTop, bFlag);
                        eachLine.GetPageBreakStyles(ref tmpNewPageBreakDecision, ref newPageBreakDecision);
                        // A trailing break moves to that further line.
                        if (nextLine != null && lineNextItem.Line.IsLineEndWithBreak)
                        {
                            lineNextItem.Line.IsLineEndWithBreak = false;
                            nextLine.IsLineEndWithBreak = true;
                        }

                        Length2 borderSpacing8 = minTop;
                        // The running y restarts at the line's laid-out Y, so heights added below
                        // are measured from its top.
                        minTop = eachLine.Y;
                        if (Length2.GreaterThan(minTop, borderSpacing8))
                        {
                            borderSpacing8 = Length2.Subtract(minTop, borderSpacing8);
                        }
                        else
                        {
                            borderSpacing8 = Length2.Zero;
                        }

                        if (representElement.HasRowSpannedCell)
                        {
                            // hasRowSpannedCell is only ever set true here, so row-span shifting
                            // stays on for this list's later passes.
                            this.hasRowSpannedCell = representElement.HasRowSpannedCell;
                        }

                        if (representElement.IsHeightFit)
                        {
                            if (Length2.GreaterThan(eachLine.Width, this.lineMaxWidth))
                            {
                                this.lineMaxWidth = eachLine.Width;
                            }

                            if (nextLine != null && !nextLine.IsContainPositionElement)
                            {
                                // A zero-height line that carries floats pushes the running y to
                                // the bottom of the parent's floats.
                                if (Length2.Equal(eachLine.Height, Length2.Zero) && Length2.NotEqual(eachLine.FloatElementMaxHeight, Length2.Zero))
                                {
                                    minTop = representElement.ParentBoundingElement.GetFloatClearanceBottom(minTop, representElement.MaximumWidth, ref isCheckLineFitApplied);
                                }

                                if (!nextLine.LaidOut)
                                {
                                    this.InsertNodeAfter(new LineNode(nextLine), lineNextItem);
                                }
                            }

                            // UpdateHeight runs only when PositionHeight compares against zero
                            // with Equal. Otherwise the simpler path adds the line height and
                            // resets initXPos to the width captured at entry.
                            if (Length2.Equal(representElement.PositionHeight, Length2.Zero))
                            {
                                this.UpdateHeight(ref baseYPos, representElement, ref minTop, lineNextItem, eachLine);
                            }
                            else
                            {
                                this.height = Length2.Add(this.height, eachLine.Height);
                                initXPos = newLeftHeight;
                                minTop = Length2.Add(minTop, eachLine.Height);
                            }

                            // With a break after this line, the last node of a box other than id
                            // 11228793 passes the break to the box's own style; otherwise the
                            // lines after it move to the carry-over list.
                            if (newPageBreakDecision == PageBreakKind.Always)
                            {
                                eachLine.SetPageBreakAfter();
                                if (lineNextItem.Next == null && representElement.Id != 11228793)
                                {
                                    ((TextStyle)representElement.Styles).PageBreakAfter = PageBreakKind.Always;
                                }
                                else
                                {
                                    this.SplitLines(lineNextItem.Next, representElement, nextLine);
                                    representElement.IsHeightFit = false;
                                    if (representElement.ParentLayoutElement != null)
                                    {
                                        representElement.ParentLayoutElement.IsHeightFit = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (Length2.GreaterThan(eachLine.Width, this.lineMaxWidth) && representElement.IsSplittedElement)
                            {
                                this.lineMaxWidth = eachLine.Width;
                            }

                            // The first counted line of a box that isn't a continuation stays even
                            // when it doesn't fit: ForcedOverflow is set, height becomes that
                            // line's height and the rest is split off.
                            if (totalLineCount == 1 && !representElement.IsSplittedElement)
                            {
                                representElement.ForcedOverflow = true;
                                this.height = eachLine.Height;
                                this.SplitLines(lineNextItem, representElement, nextLine);
                            }
                            else if (!representElement.IsFloatEnable)
                            {
                                // Other unfit lines of a non-float box are booked and split
                                // through HandleUnfitLine.
                                this.HandleUnfitLine(ref baseYPos, representElement, ref minTop, lineNextItem, eachLine, nextLine, ref borderHeight);
                            }
                            else
                            {
                                // In a float-enabled box with a style height and a further line, y
                                // is pulled back by the line height and the remaining height
                                // resets to the box Height before the split.
                                if (nextLine != null && representElement.BoxStyles.Height != null)
                                {
                                    minTop = Length2.Subtract(minTop, eachLine.Height);
                                    eachLine.Y = minTop;
                                    baseYPos = representElement.Height;
                                }

                                this.Height = Length2.Add(this.Height, eachLine.Height);
                                this.SplitLines(lineNextItem, representElement, nextLine);
                            }
                        }

                        Length2 updatedH = Length2.Zero;
                        // LayoutFormElement returns extra height for the box's id, which goes into
                        // height and y and out of the remaining height.
                        updatedH = eachLine.LayoutFormElement(representElement.Id);
                        this.height = Length2.Add(this.height, updatedH);
                        baseYPos = Length2.Subtract(baseYPos, updatedH);
                        minTop = Length2.Add(minTop, updatedH);
                        updatedH = Length2.Zero;
                        // Vertical alignment runs once per line: a previous line not yet aligned
                        // is resolved now and moves this line by the result; otherwise this line's
                        // own result moves the running y.
                        if (eachLine.PreviousLine != null && !eachLine.PreviousLine.UpdatedVAlign)
                        {
                            updatedH = eachLine.PreviousLine.ResolveVerticalAlign();
                            eachLine.Y = Length2.Add(eachLine.Y, updatedH);
                        }
                        else
                        {
                            updatedH = eachLine.ResolveVerticalAlign();
                            minTop = Length2.Add(minTop, updatedH);
                        }

                        baseYPos = Length2.Subtract(baseYPos, updatedH);
                        this.Height = Length2.Add(this.Height, updatedH);
                        eachLine.Height = Length2.Add(eachLine.Height, updatedH);
                        // For the last line of a bordered box without spanBaseLineAlign, an empty
                        // unlaid line gives back its top margin; otherwise its bottom margin space
                        // is added when the remaining height exceeds it.
                        if (!spanBaseLineAlign && lineNextItem.Next == null && representElement.BoxStyles.BorderGiven)
                        {
                            if (!eachLine.LaidOut && Length2.Equal(eachLine.Height, Length2.Zero))
                            {
                                this.height = Length2.Subtract(this.height, eachLine.MaxTopMargin);
                            }
                            else
                            {
                                Length2 borderSpacing5 = eachLine.GetBottomMarginSpace();
                                if (Length2.GreaterThan(baseYPos, borderSpacing5))
                                {
                                    baseYPos = Length2.Subtract(baseYPos, borderSpacing5);
                                    this.height = Length2.Add(this.height, borderSpacing5);
                                }
                            }
                        }

                        if (isid4Head)
                        {
                            // Lines with positioned content store the float top offset in
                            // priorHeight for ApplyPriorHeight, and GetFloatTopOffset may set
                            // moveInlineToNextPage.
                            if (eachLine.IsContainsPositionNoNeedToDraw || eachLine.IsContainPositionElement)
                            {
                                this.priorHeight = representElement.PositionBoundingElement.GetFloatTopOffset(representElement.ActualPageHeight, ref moveInlineToNextPage);
                            }
                            else
                            {
                                ElementList eachLineElementList = eachLine.Elements;
                                if (eachLineElementList != null)
                                {
                                    ElementNode eachLineElement = eachLineElementList.Head;
                                    if (eachLineElement != null && eachLineElement.Element != null && lineNextItem.Next == null)
                                    {
                                        // The last line, when block or in an id 11228793 box,
                                        // stretches height down to the parent's lowest float: box
                                        // Y 100, height 50 and a float bottom at 180 add 30.
                                        if (eachLineElement.Element.IsBlockElement || representElement.Id == 11228793)
                                        {
                                            Length2 maxHeight = representElement.ParentBoundingElement.GetMaxBottom();
                                            if (Length2.LessThan(Length2.Add(representElement.Y, this.height), maxHeight))
                                            {
                                                Length2 borderSpacing7 = Length2.Subtract(maxHeight, Length2.Add(representElement.Y, this.height));
                                                this.height = Length2.Add(this.height, borderSpacing7);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        lineNextItem = lineNextItem != null ? lineNextItem.Next : null;
                        // InlineBoundX narrows only the first line, so it is zeroed once another
                        // line follows.
                        if (lineNextItem != null)
                        {
                            representElement.InlineBoundX = Length2.Zero;
                        }
                    }
                    else
                    {
                        // No room for the line. lineCount 0 means ResetBoxStyles emptied the list
                        // and the pass ends; otherwise the remaining height drops to zero, so
                        // after this split the loop can only take the overflow branch.
                        if (this.lineCount == 0)
                        {
                            return;
                        }

                        baseYPos = Length2.Zero;
                        this.SplitLines(lineNextItem, representElement, null);
                        lineNextItem = lineNextItem != null ? lineNextItem.Next : null;
                    }

                    // Page-break decisions hold for one line only.
                    newPageBreakDecision = PageBreakKind.Auto;
                    tmpNewPageBreakDecision = PageBreakKind.Auto;
                }
                else
                {
                    // A line that broke before was already moved by SplitLines; the loop steps
                    // past its node.
                    lineNextItem = lineNextItem != null ? lineNextItem.Next : null;
                }

                this.ApplyPriorHeight(lineNextItem, isid4Head, moveInlineToNextPage);
            }
            else
            {
                // nextLine is always null here, so MoveOverflowLine hands SplitLines a null
                // prevLine.
                this.MoveOverflowLine(ref baseYPos, representElement, ref lineNextItem, ref eachLine, nextLine, ref borderHeight);
            }

            // With spanBaseLineAlign and a single line, the bottom margin space is added here for
            // a line past Index 1, in place of the bordered last-line step.
            if (spanBaseLineAlign && this.lineCount == 1)
            {
                if (eachLine.Elements != null)
                {
                    if (eachLine.Elements != null && eachLine.Index > 1)
                    {
                        this.height = Length2.Add(this.height, eachLine.GetBottomMarginSpace());
                    }
                }
            }
        }

        // Split image or position lines the box still holds after the loop are moved out through
        // SplitLines with no prevLine.
        if (representElement.SplittedImageLine != null)
        {
            this.SplitLines(lineNextItem, representElement, null);
        }

        if (representElement.SplittedPositionLine != null)
        {
            this.SplitLines(lineNextItem, representElement, null);
        }
    }

    /// <summary>
    /// Runs after the last line, when lineNextItem is null and isid4Head is set. Normally
    /// priorHeight is a floor for height, so 120 raises a height of 80 to 120; when
    /// GetFloatTopOffset set moveInlineToNextPage, priorHeight is added instead.
    /// </summary>
    private void ApplyPriorHeight(LineNode lineNextItem, bool isid4Head, bool moveInlineToNextPage)
    {
        if (lineNextItem == null & isid4Head)
        {
            if (!moveInlineToNextPage && Length2.GreaterThan(this.priorHeight, this.height))
            {
                this.height = this.priorHeight;
            }
            else if (moveInlineToNextPage)
            {
                this.height = Length2.Add(this.height, this.priorHeight);
            }
        }
    }

    /// <summary>
    /// Merges the first id 1946 row with the following row lines its spans cover. The first id 1946
    /// element with entries sets the target through GetTargetRowState. A later row still inside the
    /// spans fills the empty entries of the line before it through MergeEmptyCells when the state
    /// is true; a row past the spans has ResetRowSpans move the earlier row's spanning entries down
    /// when it has any. The walk ends after the second row line.
    /// </summary>
    internal void MergeRowSpans()
    {
        LineNode eltListFirst = this.Head;
        ElementNode eachLineElement = null;
        int targetRowIndex = 0;
        int targetRowIndexEx = int.MaxValue;
        bool? targetRowState = null;
        int tableLineIndex = 0;
        bool isOrphanLine = false;
        bool isTargetRowlastRow = false;
        while (eltListFirst != null && eltListFirst.Line != null && eltListFirst.Line.Elements != null)
        {
            eachLineElement = eltListFirst.Line.Elements.Head;
            while (eachLineElement != null && eachLineElement.Element != null)
            {
                BoxLayoutElement tableElement = (BoxLayoutElement)eachLineElement.Element;
                if (tableElement.Id == 1946 && tableElement.Lines != null)
                {
                    if (tableLineIndex == 0)
                    {
                        targetRowState = this.GetTargetRowState(tableElement.Lines.Head, ref targetRowIndex, ref isTargetRowlastRow, ref targetRowIndexEx);
                        if (targetRowState != null)
                        {
                            tableLineIndex++;
                        }
                    }
                    else
                    {
                        // A row is still covered when its RowIndex is below targetRowIndex and, if
                        // a filled spanning entry exists, below where the nearest such span ends.
                        if (targetRowIndex > tableElement.RowIndex && (targetRowIndexEx == int.MaxValue || targetRowIndexEx > tableElement.RowIndex))
                        {
                            if (targetRowState != null && (bool)targetRowState)
                            {
                                isOrphanLine = this.MergeEmptyCells(eltListFirst.Previous.Line, tableElement.Lines, tableElement.RowIndex);
                            }
                        }
                        else
                        {
                            if (isTargetRowlastRow)
                            {
                                this.ResetRowSpans(eltListFirst.Previous.Line, tableElement.RowIndex);
                            }
                        }

                        tableLineIndex++;
                    }
                }

                eachLineElement = eachLineElement.Next;
            }

            // After a second row line the walk stops; a merged row's own node is unlinked first
            // and counted out.
            if (isOrphanLine || tableLineIndex > 1)
            {
                if (!isOrphanLine)
                {
                    break;
                }

                LineNode tmpPrevTarget = eltListFirst.Previous;
                eltListFirst.Previous.Next = eltListFirst.Next;
                if (eltListFirst.Next != null)
                {
                    eltListFirst.Next.Previous = tmpPrevTarget;
                }

                this.LineCount--;
                break;
            }
            else if (tableLineIndex == 1 && eltListFirst.Next == null && eltListFirst.Previous != null && isTargetRowlastRow)
            {
                // When the list ends on a single row line after another node and a filled spanning
                // entry was seen, every entry of the earlier row is reset to RowSpan 1.
                this.ResetRowSpans(eltListFirst.Previous.Line, -1);
            }

            eltListFirst = eltListFirst.Next;
        }
    }

    /// <summary>
    /// Hands up the collapsed margins of the list: the top pair from the first line and the bottom
    /// pair from the last, or all four from the only line. The ref outputs change only for lines
    /// whose margins CollapseMargins already cached. With several lines the last line's bottom
    /// margins are zeroed once read, so a second call hands them up as zero.
    /// </summary>
    internal void GetCollapsedMargins(ref Length2 minTop, ref Length2 maxTop, ref Length2 minBottom, ref Length2 maxBottom)
    {
        Length2 minTop2 = Length2.Zero;
        Length2 maxTop3 = Length2.Zero;
        Length2 minBottom10 = Length2.Zero;
        Length2 maxBottom13 = Length2.Zero;
        if (this.LineCount > 1)
        {
            LayoutLine lineFirst = this.GetFirstLine();
            LayoutLine lineLast = this.GetLastLine();
            if (!lineFirst.IsCollapseDone)
            {
                lineFirst.GetFirstElementMargins(ref minTop2, ref maxTop3, ref minBottom10, ref maxBottom13);
            }
            else
            {
                minTop = lineFirst.MinTopMargin;
                maxTop = lineFirst.MaxTopMargin;
            }

            if (lineLast != null)
            {
                if (!lineLast.IsCollapseDone)
                {
                    lineLast.GetFirstElementMargins(ref minTop2, ref maxTop3, ref minBottom10, ref maxBottom13);
                }
                else
                {
                    minBottom = lineLast.MinBottomMargin;
                    maxBottom = lineLast.MaxBottomMargin;
                    lineLast.MaxBottomMargin = lineLast.MinBottomMargin = Length2.Zero;
                }
            }
        }
        else
        {
            LayoutLine lineFirst = this.GetFirstLine();
            if (lineFirst != null)
            {
                if (!lineFirst.IsCollapseDone)
                {
                    lineFirst.GetFirstElementMargins(ref minTop2, ref maxTop3, ref minBottom10, ref maxBottom13);
                }
                else
                {
                    minTop = lineFirst.MinTopMargin;
                    maxTop = lineFirst.MaxTopMargin;
                    minBottom = lineFirst.MinBottomMargin;
                    maxBottom = lineFirst.MaxBottomMargin;
                }
            }
        }
    }

    /// <summary>
    /// Copies the list line by line through Line.Clone and then copies lineCount from this list;
    /// returns null when the head has no line.
    /// </summary>
    internal LineList Clone()
    {
        LineList newList = null;
        LineNode newListItem = this.head;
        if (newListItem != null && newListItem.Line != null)
        {
            newList = new LineList(newListItem.Line.Clone());
            newListItem = newListItem.Next;
            while (newListItem != null)
            {
                newList.AppendLine(newListItem.Line.Clone());
                newListItem = newListItem.Next;
            }

            newList.LineCount = this.lineCount;
        }

        return newList;
    }
}
