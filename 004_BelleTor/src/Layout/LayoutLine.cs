/*
 * Models one laid-out line of elements and turns it into draw or render calls. Its geometry (Y,
 * Height, Ascender, margins) is set through the properties. ComputeLineY places the line below
 * PreviousLine using the margin ranges that GetCollapsedMargin combines, while
 * PropagateLineStyles, LayoutFormElement, ApplyBoundX and AlignTextElements push line metrics and
 * horizontal offsets onto the elements. DrawElements and DrawElementsWithPosition first call
 * ResolveVerticalAlign, which walks the elements and nested box lines once and stores each
 * element's VerticalAlignAdjustmentValue; they then emit elements at left + indent + a running x,
 * with a y chosen by element id. The superscript, subscript and verticalAlignShift fields are
 * scratch state that the Align methods share during that single pass.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using HtmlElements;
using Units;

namespace Layout;

/// <summary>
/// Elements are told apart by their integer Id. In the alignment and search methods, ids 100, 101,
/// 102 and 46415 are treated as leaves, and ids that reach a switch's default are cast to
/// BoxLayoutElement and searched through their Lines. Most walks over Elements stop at the first
/// node whose Element is null.
/// </summary>
internal class LayoutLine
{
    /// <summary>
    /// The line's elements as a doubly linked list. RemoveElement sets it to null when its last
    /// node goes, while AlignTextElements, ApplyWordSpacing and the margin-percent methods read
    /// Elements.Head without a null check.
    /// </summary>
    private ElementList elements;

    /// <summary>
    /// Reference height for every "shorter than the line" test in the Align methods.
    /// AlignFormElements can grow it, and the block branches of the draw methods overwrite it with
    /// half the adjustable line height.
    /// </summary>
    private Length2 height;

    private Length2 width;

    private int length = 0;

    /// <summary>
    /// Must be set before GetCollapsedMargin, GetResolvedMargin or ComputeLineY run, because they
    /// dereference it without a null check.
    /// </summary>
    private LayoutLine previousLine;

    private Length2 floatElementMaxHeight;

    private bool isContainBlockElement;

    /// <summary>
    /// When true, ComputeTextY does not add the line's Y, so the top it is given is used as the
    /// line top unchanged.
    /// </summary>
    private bool ignoreYValue;

    private bool isContainPositionElement;

    /// <summary>
    /// Selects the float branch of ComputeLineY when neither this line nor the previous one is
    /// block-like. It has a setter only.
    /// </summary>
    private bool hasFloatElement;

    private bool isClearNeedsToConsider;

    /// <summary>
    /// Guard for ResolveVerticalAlign: once true, the pass is skipped. A parent's pass sets it on
    /// nested first lines it has already aligned, so they are not adjusted twice.
    /// </summary>
    private bool updatedVAlign;

    private bool visibility = true;

    /// <summary>
    /// Used only for justification, which splits the extra space over WordCount - 1 gaps. A line of
    /// one word or none is left as it is.
    /// </summary>
    private int wordCount;

    private bool isContainsRelativeSplit;

    private bool laidOut;

    private bool isContainInvalidTagElement;

    /// <summary>
    /// A line that ends in a break is never stretched by Justify in either AlignTextElements
    /// overload.
    /// </summary>
    private bool isLineEndWithBreak;

    /// <summary>
    /// Set by ResolveVerticalAlignForNodes when it meets an id 445520207 element.
    /// PropagateLineStyles copies it into text elements as IslineContentInputItem, which makes
    /// ComputeTextY use its half-line formula.
    /// </summary>
    private bool isLineContentsFormElement;

    /// <summary>
    /// When true, the block branches of the draw methods place the element at Y alone instead of at
    /// top + Y.
    /// </summary>
    private bool newYFromAvailableWidth;

    /// <summary>
    /// Paragraph structure element, created lazily when text is rendered directly under an Html
    /// structure element. It is kept for the following text in the line and cleared by the listed
    /// block elements or by a non-Html parent, so the next run of text starts a new one.
    /// </summary>
    private StructureElement directHtmlStructureElementParent;

    private bool isContainsPositionNoNeedToLayout;

    private bool isContainsPositionNoNeedToDraw;

    private PositionKind cssPosition;

    private bool isAlreadyDraw;

    private bool isCollapseDone;

    /// <summary>
    /// Set by GetFirstElementMargins when the first block element's top margin uses percent units.
    /// ApplyTopMarginPercent is the method that converts such a margin and folds it into the top
    /// range.
    /// </summary>
    private bool marginTopNeedToResolve;

    /// <summary>
    /// The same flag for the bottom margin, paired with ApplyBottomMarginPercent.
    /// </summary>
    private bool marginBottomNeedToResolve;

    /// <summary>
    /// Starts at -1. Clone does not copy it, so a cloned line reads -1 until it is assigned.
    /// </summary>
    private int index = -1;

    /// <summary>
    /// Added to the x of every element the draw methods emit.
    /// </summary>
    private Length2 indent = Length2.Zero;

    /// <summary>
    /// Line top, added to the top passed to the draw methods. ComputeLineY writes it, and the draw
    /// methods move it when AdjustTableDisplay is non-zero.
    /// </summary>
    private Length2 y = Length2.Zero;

    /// <summary>
    /// When the previous line has zero height but a positive ClearY, ComputeLineY uses that ClearY
    /// as the previous line's extent.
    /// </summary>
    private Length2 clearY = Length2.Zero;

    /// <summary>
    /// Left edge pushed in from the side of the box; zero means none. ApplyBoundX returns at once
    /// on zero, and AlignTextElements measures the available width from it when it lies beyond the
    /// parent's left box area.
    /// </summary>
    private Length2 boundingX = Length2.Zero;

    /// <summary>
    /// Line-wide ascender. ComputeTextY places text at top + Y + Ascender, and id 46415 elements
    /// are drawn from it. PropagateLineStyles copies it, together with Descender and LineGap, into
    /// text elements and nested inline lines.
    /// </summary>
    private Length2 ascender = Length2.Zero;

    private Length2 descender = Length2.Zero;

    private Length2 lineGap = Length2.Zero;

    private Length2 updatedY = Length2.Zero;

    /// <summary>
    /// Gap between table cells. A cell in column c is drawn horizontalSpacing * (c + 1) to the
    /// right of the running x, so with spacing 2, column 0 gets 2 and column 3 gets 8.
    /// </summary>
    private Length2 horizontalSpacing = Length2.Zero;

    /// <summary>
    /// When AdjustableLineHeight exceeds DefaultLineHeight, the draw methods pass the excess to
    /// ComputeTextY, which puts half of it above the text. For example, 24 and 18 give 6 extra, so
    /// the text moves down 3.
    /// </summary>
    private Length2 adjustableLineHeight = Length2.Zero;

    private Length2 defaultLineHeight = Length2.Zero;

    /// <summary>
    /// Largest font size on the line. ComputeTextY places text in a form-element line at
    /// AdjustableLineHeight / 2 + MaxFontSize / 2.
    /// </summary>
    private Length2 maxFontSize = Length2.Zero;

    private Length2 adjustedVAlignValue = Length2.Zero;

    /// <summary>
    /// Set from outside. Each draw call replaces it with itself minus the tallest element that is
    /// not an id 144937050 inline table, and moves Y down by the result. Such inline tables are
    /// then drawn that much higher, which keeps them at the old Y. Both fields keep their new
    /// values after drawing.
    /// </summary>
    private Length2 adjustTableDisplay = Length2.Zero;

    /// <summary>
    /// Non-zero once LayoutFormElement adopts the tallest form element's text y. ComputeTextY then
    /// places text on it instead of on Ascender, and the draw methods copy it to every element's
    /// FormElementBaseLine.
    /// </summary>
    private Length2 formElementBaseLineY = Length2.Zero;

    /// <summary>
    /// The line's Ascender, captured by LayoutFormElement for the baseline path of
    /// AlignFormElements.
    /// </summary>
    private Length2 formElementAscender = Length2.Zero;

    /// <summary>
    /// Space taken on the right. AlignTextElements subtracts whichever is larger, this or the
    /// parent's right box area, and subtracts only the parent's area when this is zero.
    /// </summary>
    private Length2 rightBoundingWidth = Length2.Zero;

    /// <summary>
    /// When non-zero, ApplyBoundX leaves the BoundX of non-text elements unchanged. ResetLineState
    /// sets it back to zero.
    /// </summary>
    private Length2 newYFromCheckLineFit = Length2.Zero;

    /// <summary>
    /// Accumulates the character y positions of superscript elements during one vertical-align
    /// pass. ResolveVerticalAlignForNodes zeroes it, superscriptShift and superscriptOverflow after
    /// each id 137440 box.
    /// </summary>
    private Length2 superscriptOffset = Length2.Zero;

    /// <summary>
    /// Taken from Height the first time AlignSuper needs it, then grown by each overflow, so later
    /// superscripts on the line measure against the enlarged height. Neither ResetLineState nor the
    /// id 137440 reset clears it.
    /// </summary>
    private Length2 superscriptLineHeight = Length2.Zero;

    /// <summary>
    /// Running total that AlignSuper returns for elements shorter than the line.
    /// </summary>
    private Length2 superscriptShift = Length2.Zero;

    /// <summary>
    /// How far siblings have already been pushed for superscripts. When an element overflows,
    /// AlignSuper moves siblings by minus this total.
    /// </summary>
    private Length2 superscriptAdjustment = Length2.Zero;

    /// <summary>
    /// The part of the superscript run that already sticks out beyond Height; it is subtracted when
    /// the next overflow is measured.
    /// </summary>
    private Length2 superscriptOverflow = Length2.Zero;

    /// <summary>
    /// Accumulated subscript character positions. ResolveVerticalAlignForNodes zeroes it after each
    /// id 235744 box.
    /// </summary>
    private Length2 subscriptOffset = Length2.Zero;

    /// <summary>
    /// How much of subscriptOffset has already gone into the shared shift, so AlignSub adds only
    /// the difference.
    /// </summary>
    private Length2 subscriptAdjustment = Length2.Zero;

    /// <summary>
    /// Top-margin range of the line's elements. GetTopMarginSpace keeps the larger value when both
    /// are positive, the smaller when both are negative, and otherwise adds them.
    /// </summary>
    private Length2 maxTopMargin = Length2.Zero;

    /// <summary>
    /// Starts at zero, and ApplyTopMarginPercent only ever lowers it, so it stays at or below zero
    /// unless set through MinTopMargin.
    /// </summary>
    private Length2 minTopMargin = Length2.Zero;

    /// <summary>
    /// Bottom-margin range. It is combined by GetBottomMarginSpace and by the next line's
    /// GetCollapsedMargin.
    /// </summary>
    private Length2 maxBottomMargin = Length2.Zero;

    private Length2 minBottomMargin = Length2.Zero;

    /// <summary>
    /// Shift passed by ref to each Align method during ResolveVerticalAlignForNodes. The running
    /// maximum of it becomes the return value of that pass.
    /// </summary>
    private Length2 verticalAlignShift = Length2.Zero;

    internal ElementList Elements
    {
        get
        {
            return elements;
        }
        set
        {
            elements = value;
        }
    }

    internal Length2 Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    internal Length2 NewYFromCheckLineFit
    {
        get
        {
            return newYFromCheckLineFit;
        }
        set
        {
            newYFromCheckLineFit = value;
        }
    }

    internal Length2 Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    internal int Length
    {
        get
        {
            return length;
        }
        set
        {
            length = value;
        }
    }

    internal int WordCount
    {
        get
        {
            return wordCount;
        }
        set
        {
            wordCount = value;
        }
    }

    internal LayoutLine PreviousLine
    {
        get
        {
            return previousLine;
        }
        set
        {
            previousLine = value;
        }
    }

    internal bool IsContainBlockElement
    {
        get
        {
            return isContainBlockElement;
        }
        set
        {
            isContainBlockElement = value;
        }
    }

    internal bool IsContainIvalidTagElement => isContainInvalidTagElement;

    internal bool IgnoreYvalue
    {
        set
        {
            ignoreYValue = value;
        }
    }

    internal bool IsContainPositionElement
    {
        get
        {
            return isContainPositionElement;
        }
        set
        {
            isContainPositionElement = value;
        }
    }

    internal bool HasFloatElement
    {
        set
        {
            hasFloatElement = value;
        }
    }

    internal bool IsCollapseDone
    {
        get
        {
            return isCollapseDone;
        }
        set
        {
            isCollapseDone = value;
        }
    }

    internal bool MarginTopNeedToResolve
    {
        get
        {
            return marginTopNeedToResolve;
        }
        set
        {
            marginTopNeedToResolve = value;
        }
    }

    internal bool MarginBottomNeedToResolve
    {
        get
        {
            return marginBottomNeedToResolve;
        }
        set
        {
            marginBottomNeedToResolve = value;
        }
    }

    internal bool NewYFromAvaialableWidth
    {
        get
        {
            return newYFromAvailableWidth;
        }
        set
        {
            newYFromAvailableWidth = value;
        }
    }

    internal int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    internal Length2 Indent
    {
        get
        {
            return indent;
        }
        set
        {
            indent = value;
        }
    }

    internal Length2 MaxTopMargin
    {
        get
        {
            return maxTopMargin;
        }
        set
        {
            maxTopMargin = value;
        }
    }

    internal Length2 MinTopMargin
    {
        get
        {
            return minTopMargin;
        }
        set
        {
            minTopMargin = value;
        }
    }

    internal Length2 MaxBottomMargin
    {
        get
        {
            return maxBottomMargin;
        }
        set
        {
            maxBottomMargin = value;
        }
    }

    internal Length2 MinBottomMargin
    {
        get
        {
            return minBottomMargin;
        }
        set
        {
            minBottomMargin = value;
        }
    }

    internal PositionKind CssPosition
    {
        get
        {
            return cssPosition;
        }
        set
        {
            cssPosition = value;
        }
    }

    internal Length2 UpdatedY
    {
        get
        {
            return updatedY;
        }
        set
        {
            updatedY = value;
        }
    }

    internal Length2 BoundingX
    {
        get
        {
            return boundingX;
        }
        set
        {
            boundingX = value;
        }
    }

    internal Length2 RightBoundingWidth
    {
        set
        {
            rightBoundingWidth = value;
        }
    }

    internal Length2 Y
    {
        get
        {
            return y;
        }
        set
        {
            y = value;
        }
    }

    internal Length2 Ascender
    {
        get
        {
            return ascender;
        }
        set
        {
            ascender = value;
        }
    }

    internal Length2 Descender
    {
        get
        {
            return descender;
        }
        set
        {
            descender = value;
        }
    }

    internal Length2 LineGap
    {
        get
        {
            return lineGap;
        }
        set
        {
            lineGap = value;
        }
    }

    internal Length2 FloatElementMaxHeight
    {
        get
        {
            return floatElementMaxHeight;
        }
        set
        {
            floatElementMaxHeight = value;
        }
    }

    internal Length2 ClearY
    {
        get
        {
            return clearY;
        }
        set
        {
            clearY = value;
        }
    }

    internal Length2 HorizontalSpacing
    {
        set
        {
            horizontalSpacing = value;
        }
    }

    internal Length2 AdjustableLineHeight
    {
        get
        {
            return adjustableLineHeight;
        }
        set
        {
            adjustableLineHeight = value;
        }
    }

    internal Length2 DefaultLineHeight
    {
        get
        {
            return defaultLineHeight;
        }
        set
        {
            defaultLineHeight = value;
        }
    }

    internal Length2 MaxFontSize
    {
        get
        {
            return maxFontSize;
        }
        set
        {
            maxFontSize = value;
        }
    }

    internal bool IsClearNeedsToConsider
    {
        get
        {
            return isClearNeedsToConsider;
        }
        set
        {
            isClearNeedsToConsider = value;
        }
    }

    internal bool UpdatedVAlign
    {
        get
        {
            return updatedVAlign;
        }
        set
        {
            updatedVAlign = value;
        }
    }

    internal Length2 AdjustedVAlignValue => adjustedVAlignValue;

    internal Length2 AdjustTableDisplay
    {
        set
        {
            adjustTableDisplay = value;
        }
    }

    /// <summary>
    /// Whether the line's text and images are drawn (CSS visibility); true unless the box hides
    /// it. A hidden line still takes its place.
    /// </summary>
    internal bool Visibility
    {
        get
        {
            return visibility;
        }
        set
        {
            visibility = value;
        }
    }

    internal bool IsContainsRelativeSplit
    {
        get
        {
            return isContainsRelativeSplit;
        }
        set
        {
            isContainsRelativeSplit = value;
        }
    }

    internal Length2 FormElementBaseLineY
    {
        set
        {
            formElementBaseLineY = value;
        }
    }

    /// <summary>
    /// Cleared by ResetLineState.
    /// </summary>
    internal bool LaidOut
    {
        get
        {
            return laidOut;
        }
        set
        {
            laidOut = value;
        }
    }

    internal bool IsLineEndWithBreak
    {
        get
        {
            return isLineEndWithBreak;
        }
        set
        {
            isLineEndWithBreak = value;
        }
    }

    internal bool IsLineContentsFormElement
    {
        get
        {
            return isLineContentsFormElement;
        }
        set
        {
            isLineContentsFormElement = value;
        }
    }

    internal StructureElement DirectHtmlStructureElementParent
    {
        get
        {
            return directHtmlStructureElementParent;
        }
        set
        {
            directHtmlStructureElementParent = value;
        }
    }

    internal bool IsContainsPositionNoNeedToLayout
    {
        get
        {
            return isContainsPositionNoNeedToLayout;
        }
        set
        {
            isContainsPositionNoNeedToLayout = value;
        }
    }

    internal bool IsContainsPositionNoNeedToDraw
    {
        get
        {
            return isContainsPositionNoNeedToDraw;
        }
        set
        {
            isContainsPositionNoNeedToDraw = value;
        }
    }

    internal bool IsAlreadyDraw
    {
        get
        {
            return isAlreadyDraw;
        }
        set
        {
            isAlreadyDraw = value;
        }
    }

    /// <summary>
    /// Leaves Elements null, so it must be assigned before any method that reads Elements.Head
    /// directly.
    /// </summary>
    internal LayoutLine()
    {
    }

    /// <summary>
    /// Starts the line with a list that holds the given element.
    /// </summary>
    internal LayoutLine(LayoutElement element)
    {
        elements = new ElementList(element);
    }

    /// <summary>
    /// The float branch of ComputeLineY collapses margins the same way as block lines; this method
    /// only forwards to GetCollapsedMargin.
    /// </summary>
    private Length2 GetFloatCollapsedMargin()
    {
        return GetCollapsedMargin();
    }

    /// <summary>
    /// Collapses this line's top-margin range with the previous line's bottom-margin range into one
    /// gap. ComputeLineY and GetResolvedMargin both use the result.
    /// </summary>
    private Length2 GetCollapsedMargin()
    {
        Length2 minMargin = MinTopMargin;
        Length2 maxMargin = MaxTopMargin;
        Length2 previousMinBottom = previousLine.MinBottomMargin;
        Length2 previousMaxBottom = previousLine.MaxBottomMargin;
        // The previous bottom maximum replaces the top maximum when it is at least as large, and
        // the previous bottom minimum replaces the top minimum when it is at most as large, so the
        // range covers both margins.
        if (previousMaxBottom >= maxMargin)
        {
            maxMargin = previousMaxBottom;
        }
        if (previousMinBottom <= minMargin)
        {
            minMargin = previousMinBottom;
        }
        // All positive: the largest wins. A top range of 10 and 5 after a bottom range of 20 and 8
        // gives 20.
        if (maxMargin > Length2.Zero && minMargin > Length2.Zero)
        {
            return maxMargin;
        }
        // All negative: the most negative wins. A maximum of -2 and a minimum of -10 give -10.
        if (maxMargin < Length2.Zero && minMargin < Length2.Zero)
        {
            return minMargin;
        }
        // Mixed signs, or a zero at either end, are added: 15 and -5 give 10, and 20 and 0 give
        // 20.
        return maxMargin + minMargin;
    }

    /// <summary>
    /// Finds the tallest form element in a line (id 445520207, excluding checkboxes and radios),
    /// searching each nested box's first line, and returns the y at which that element's text is
    /// centred vertically. maxHeight and inputType report that element; the values passed in set
    /// the height a candidate must beat.
    /// </summary>
    private Length2 FindFormElementTextY(LayoutLine line, ref Length2 maxHeight, ref InputKind inputType)
    {
        Length2 textY = Length2.Zero;
        for (ElementNode node = line.Elements.Head; node != null && node.Element != null; node = node.Next)
        {
            LayoutElement element = node.Element;
            LineList lines;
            switch (element.Id)
            {
                case 445520207:
                    // Only taller elements replace the result. With height 20, ascender 8 and
                    // descender 2, the text y is 20 / 2 - 10 / 2 + 8 = 13.
                    if (element.InputElementType != InputKind.Checkbox && element.InputElementType != InputKind.Radio && maxHeight < element.Height)
                    {
                        inputType = element.InputElementType;
                        maxHeight = element.Height;
                        textY = maxHeight / 2 - (element.Ascender + element.Descender) / 2 + element.Ascender;
                    }
                    break;
                default:
                    // Other ids are treated as boxes. A box's first line is searched only when
                    // ContainsFormElement finds a form element in it, and the nested text y
                    // replaces the current one only if that search raised maxHeight.
                    lines = ((BoxLayoutElement)element).Lines;
                    if (lines != null)
                    {
                        LayoutLine firstLine = lines.Head.Line;
                        if (firstLine != null && firstLine.ContainsFormElement(445520207, firstLine))
                        {
                            Length2 previousMaxHeight = maxHeight;
                            Length2 nestedTextY = FindFormElementTextY(firstLine, ref maxHeight, ref inputType);
                            if (previousMaxHeight < maxHeight)
                            {
                                textY = nestedTextY;
                            }
                        }
                    }
                    break;
                // Leaf ids contribute nothing. C# matches case labels regardless of where they
                // appear, so these ids never reach the cast in default.
                case 100:
                case 101:
                case 102:
                case 46415:
                    break;
            }
        }
        return textY;
    }

    /// <summary>
    /// Moves the line's form elements that are shorter than the line, and returns how much Height
    /// had to grow to keep them inside. LayoutFormElement calls it with useBaseLine false when the
    /// tallest form element fills the line, and with true otherwise.
    /// </summary>
    private Length2 AlignFormElements(bool useBaseLine)
    {
        ElementNode node = Elements.Head;
        Length2 extraHeight = Length2.Zero;
        while (node != null && node.Element != null)
        {
            if (node.Element.Id == 445520207 && node.Element.InputElementType != InputKind.Checkbox && node.Element.InputElementType != InputKind.Radio)
            {
                BoxLayoutElement formElement = (BoxLayoutElement)(object)node.Element;
                // Elements that fill the line, and text areas, keep their place.
                if (formElement.Height < Height && formElement.InputElementType != InputKind.TextArea)
                {
                    formElement.NeedElementYAdjustment = true;
                    if (useBaseLine)
                    {
                        formElement.FormElementBaseLine = formElementAscender;
                        // Gap between the element's centre and where its text would sit on the
                        // line ascender, made positive. Height 28, ascender 10, descender 4 and
                        // formElementAscender 12 give 14 - (2 + 7) = 5.
                        Length2 offset = formElement.Height / 2 - (formElementAscender - formElement.Ascender + (formElement.Ascender + formElement.Descender) / 2);
                        if (offset < Length2.Zero)
                        {
                            offset = -offset;
                        }
                        Length2 bottom = offset - Y + formElement.Height;
                        // With Y at 0, that element ends at 5 + 28 = 33 in a line of 30, so the
                        // extra height is 3. Only the largest overshoot is kept.
                        if (Height < bottom && extraHeight < bottom - Height)
                        {
                            extraHeight = bottom - Height;
                        }
                    }
                    else
                    {
                        // Non-baseline path: the text sits on the chosen baseline, so its top is
                        // the baseline minus the element's ascender.
                        formElement.TextY = formElementBaseLineY - formElement.Ascender;
                    }
                }
            }
            // Id 2014 elements go through the same steps, except that NeedElementYAdjustment is
            // set on every one of them, checkboxes and radios included.
            if (node.Element.Id == 2014)
            {
                BoxLayoutElement inputElement = (BoxLayoutElement)(object)node.Element;
                inputElement.NeedElementYAdjustment = true;
                if (node.Element.InputElementType != InputKind.Checkbox && node.Element.InputElementType != InputKind.Radio && inputElement.Height < Height && inputElement.InputElementType != InputKind.TextArea)
                {
                    inputElement.NeedElementYAdjustment = true;
                    if (useBaseLine)
                    {
                        inputElement.FormElementBaseLine = formElementAscender;
                        Length2 offset = inputElement.Height / 2 - (formElementAscender - inputElement.Ascender + (inputElement.Ascender + inputElement.Descender) / 2);
                        if (offset < Length2.Zero)
                        {
                            offset = -offset;
                        }
                        Length2 bottom = offset - Y + inputElement.Height;
                        if (Height < bottom && extraHeight < bottom - Height)
                        {
                            extraHeight = bottom - Height;
                        }
                    }
                    else
                    {
                        inputElement.TextY = formElementBaseLineY - inputElement.Ascender;
                    }
                }
            }
            node = node.Next;
        }
        // Height grows by the overshoot here, and the same amount is also returned.
        height = height + extraHeight;
        return extraHeight;
    }

    /// <summary>
    /// True if the line, or the first line of any box on it (searched recursively), holds an
    /// element with the given id or with id 2014 that is not a checkbox or radio.
    /// </summary>
    private bool ContainsFormElement(int id, LayoutLine line)
    {
        if (line.Elements != null)
        {
            for (ElementNode node = line.Elements.Head; node != null; node = node.Next)
            {
                LayoutElement element = node.Element;
                if (element != null)
                {
                    // A checkbox or radio with a matching id does not count, but it is still
                    // searched as a box below.
                    if (element.Id == id || element.Id == 2014)
                    {
                        if (element.InputElementType != InputKind.Checkbox && element.InputElementType != InputKind.Radio)
                        {
                            return true;
                        }
                    }
                    LineList lines;
                    switch (element.Id)
                    {
                        // This continue advances the outer for loop, so leaf ids are never cast to
                        // BoxLayoutElement.
                        case 100:
                        case 101:
                        case 102:
                        case 46415:
                            continue;
                        default:
                            lines = ((BoxLayoutElement)element).Lines;
                            break;
                    }
                    // Only each box's first line is searched, and Lines.Head is assumed present
                    // whenever Lines is non-null.
                    if (lines != null && lines.Head.Line != null && ContainsFormElement(id, lines.Head.Line))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Height of the tallest direct element. The draw methods use it to reduce AdjustTableDisplay.
    /// </summary>
    private Length2 GetMaxElementHeight()
    {
        ElementNode node = Elements.Head;
        Length2 maxHeight = Length2.Zero;
        while (node != null && node.Element != null)
        {
            // Id 144937050 elements displayed as inline tables are left out.
            if (node.Element.Id == 144937050 && node.Element.BoxStyles.Display == DisplayKind.InlineTable)
            {
                node = node.Next;
                continue;
            }
            if (maxHeight < node.Element.Height)
            {
                maxHeight = node.Element.Height;
            }
            node = node.Next;
        }
        return maxHeight;
    }

    /// <summary>
    /// Returns the first element, starting at node, whose Float is None. If every remaining element
    /// floats, the loop breaks at the end of the list and the last floating element is returned.
    /// node and its Element must be non-null.
    /// </summary>
    private LayoutElement FindNonFloatingElement(ElementNode node)
    {
        LayoutElement element = node.Element;
        while (element.BoxStyles.Float != FloatKind.None)
        {
            node = node.Next;
            if (node == null)
            {
                break;
            }
            element = node.Element;
        }
        return element;
    }

    /// <summary>
    /// Checks only this line's direct elements for id 46415, not the inside of nested boxes.
    /// AlignMiddle uses it.
    /// </summary>
    private bool ContainsImage()
    {
        for (ElementNode node = elements.Head; node != null && node.Element != null; node = node.Next)
        {
            if (node.Element.Id == 46415)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the y at which a text element (id 100 or 101) is drawn. On the main path it also
    /// sets the element's LineLeading to the default line height.
    /// </summary>
    private Length2 ComputeTextY(Length2 top, LayoutElement element, Length2 extraLineHeight)
    {
        if (!element.IsLabelTextContent || adjustableLineHeight == defaultLineHeight)
        {
            // Text in a form-element line is centred on the adjustable line height and ignores
            // both top and Y. A line height of 24 with a 12 font places it at 18.
            if (element.IslineContentInputItem)
            {
                return AdjustableLineHeight / 2 + maxFontSize / 2;
            }
            if (!ignoreYValue)
            {
                top = top + Y;
            }
            // Only ids 100 and 101 reach this point from the draw methods: id 100 is cast to
            // HtmlTextElement and the other to TextSplitElement.
            if (element.Id == 100)
            {
                ((HtmlTextElement)(object)element).LineLeading = defaultLineHeight;
            }
            else
            {
                ((TextSplitElement)(object)element).LineLeading = defaultLineHeight;
            }
            // Half the extra leading goes above the text. Top 100, Y 20, Ascender 9 and 6 extra
            // give 132; a VerticalAlignAdjustmentValue of 2 then moves the text to 130.
            Length2 halfExtra = (Length2)((float)(double)extraLineHeight / 2f);
            top = ((formElementBaseLineY == Length2.Zero) ? top + Ascender + halfExtra : top + (formElementBaseLineY + halfExtra));
            // Subtracting the adjustment gives a smaller y, which is higher on the page because
            // ComputeLineY gives later lines a larger Y. Positive results from the Align methods
            // therefore raise text.
            top = top - element.VerticalAlignAdjustmentValue;
        }
        else
        {
            // Label text in a line whose adjustable height differs from the default is placed at
            // top + AdjustableLineHeight, with no Y, ascender or adjustment added.
            top = top + AdjustableLineHeight;
        }
        return top;
    }

    /// <summary>
    /// Walks a chain of nodes, works out each inline element's vertical-align adjustment and
    /// applies it, recursing into the first lines of boxes. It returns the largest
    /// verticalAlignShift seen, starting from maxShift, and passes the growing maxShift to every
    /// Align method.
    /// </summary>
    private Length2 ResolveVerticalAlignForNodes(ElementNode node, Length2 maxShift)
    {
        Length2 adjustment = Length2.Zero;
        while (node != null && node.Element != null)
        {
            // Block elements are not aligned, and the zero adjustment applied below leaves them
            // unchanged.
            if (!node.Element.IsBlockElement)
            {
                switch (node.Element.Id)
                {
                    case 100:
                    case 101:
                    case 102:
                    case 46415:
                        adjustment = ResolveElementVerticalAlign(node.Element, ref verticalAlignShift, maxShift);
                        break;
                    // An id 445520207 element marks the line as holding a form element before its
                    // own first line is examined.
                    case 445520207:
                        {
                            IsLineContentsFormElement = true;
                            LineList lines = ((BoxLayoutElement)(object)node.Element).Lines;
                            if (lines == null)
                            {
                                break;
                            }
                            LayoutLine line = lines.Head.Line;
                            if (line == null || line.Elements == null)
                            {
                                break;
                            }
                            ElementList lineElements = line.Elements;
                            // If the first line holds a single element, the box is aligned as a
                            // whole. Otherwise the nested elements are aligned one by one, and the
                            // nested line is marked resolved so its own ResolveVerticalAlign does
                            // nothing.
                            if (lineElements.ElementCount == 1)
                            {
                                adjustment = ResolveElementVerticalAlign(node.Element, ref verticalAlignShift, maxShift);
                                break;
                            }
                            // The nested pass's maximum overwrites the shared verticalAlignShift,
                            // which then feeds maxShift below.
                            verticalAlignShift = ResolveVerticalAlignForNodes(lineElements.Head, maxShift);
                            ((BoxLayoutElement)(object)node.Element).Lines.Head.Line.UpdatedVAlign = true;
                            break;
                        }
                    default:
                        {
                            LineList lines;
                            if ((lines = ((BoxLayoutElement)(object)node.Element).Lines) != null)
                            {
                                LayoutLine line;
                                if ((line = lines.Head.Line) != null && line.Elements != null)
                                {
                                    ElementList lineElements = line.Elements;
                                    if (lineElements.ElementCount == 1)
                                    {
                                        // An entity element with HasEntity is aligned as a whole,
                                        // using its parent's vertical-align.
                                        if (node.Element.Id == 9705568 && ((EntityElement)(object)node.Element).HasEntity)
                                        {
                                            adjustment = ResolveElementVerticalAlign(node.Element, ref verticalAlignShift, maxShift);
                                            break;
                                        }
                                        ElementNode head = lineElements.Head;
                                        switch (head.Element.Id)
                                        {
                                            case 100:
                                            case 101:
                                            case 102:
                                            case 46415:
                                                // A single leaf child is aligned by its own style,
                                                // but the result is applied to the box.
                                                // ApplyVerticalAlignAdjustment then spreads it to
                                                // every element in the box's lines.
                                                adjustment = ResolveElementVerticalAlign(head.Element, ref verticalAlignShift, maxShift);
                                                break;
                                            default:
                                                verticalAlignShift = ResolveVerticalAlignForNodes(lineElements.Head, maxShift);
                                                ((BoxLayoutElement)(object)node.Element).Lines.Head.Line.UpdatedVAlign = true;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        verticalAlignShift = ResolveVerticalAlignForNodes(lineElements.Head, maxShift);
                                        ((BoxLayoutElement)(object)node.Element).Lines.Head.Line.UpdatedVAlign = true;
                                    }
                                }
                            }
                            // Finishing an id 137440 or id 235744 box clears the superscript or
                            // subscript running totals, so the next run on the line starts from
                            // zero.
                            switch (node.Element.Id)
                            {
                                case 137440:
                                    superscriptOffset = Length2.Zero;
                                    superscriptShift = Length2.Zero;
                                    superscriptOverflow = Length2.Zero;
                                    break;
                                case 235744:
                                    subscriptOffset = Length2.Zero;
                                    break;
                            }
                            break;
                        }
                }
                // maxShift only ever grows; it is passed on to later elements and finally
                // returned.
                if (maxShift < verticalAlignShift)
                {
                    maxShift = verticalAlignShift;
                }
            }
            // Runs for every node, including block elements. A zero adjustment is a no-op, so
            // nodes that set nothing are harmless. adjustment is reset after each node, so no
            // value carries over to a following node.
            ApplyVerticalAlignAdjustment(adjustment, node.Element, false);
            adjustment = Length2.Zero;
            node = node.Next;
        }
        return maxShift;
    }

    /// <summary>
    /// Adds a non-zero adjustment to a leaf element's VerticalAlignAdjustmentValue, or, for a box,
    /// to every element in its lines recursively. With isNested set, the leaf's parent receives the
    /// adjustment too.
    /// </summary>
    private void ApplyVerticalAlignAdjustment(Length2 adjustment, LayoutElement element, bool isNested)
    {
        if (adjustment == Length2.Zero)
        {
            return;
        }
        switch (element.Id)
        {
            case 100:
            case 101:
            case 102:
            case 46415:
                // IsVerticalYCalculated makes this happen once per element. A second adjustment is
                // ignored, as is one that arrives after AdjustSiblingElement has marked the
                // element.
                if (!element.IsVerticalYCalculated)
                {
                    element.VerticalAlignAdjustmentValue = element.VerticalAlignAdjustmentValue + adjustment;
                    element.IsVerticalYCalculated = true;
                }
                // Nested leaves also move their parent, once; ParentLayoutElement must be non-null
                // here.
                if (isNested && !element.ParentLayoutElement.IsVerticalYCalculated)
                {
                    LayoutElement parentLayoutElement = element.ParentLayoutElement;
                    parentLayoutElement.VerticalAlignAdjustmentValue = parentLayoutElement.VerticalAlignAdjustmentValue + adjustment;
                    element.ParentLayoutElement.IsVerticalYCalculated = true;
                }
                break;
            default:
                {
                    LineList lines = ((BoxLayoutElement)(object)element).Lines;
                    if (lines == null)
                    {
                        break;
                    }
                    for (LineNode lineNode = lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                    {
                        if (lineNode.Line.Elements == null)
                        {
                            continue;
                        }
                        for (ElementNode node = lineNode.Line.Elements.Head; node != null && node.Element != null; node = node.Next)
                        {
                            // isNested is true only for the direct recursive call and is reset
                            // after it.
                            isNested = true;
                            ApplyVerticalAlignAdjustment(adjustment, node.Element, isNested);
                            isNested = false;
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Finds the element's effective vertical-align and dispatches to the matching Align method. It
    /// returns the adjustment that ApplyVerticalAlignAdjustment will add; some modes move siblings
    /// instead and return zero.
    /// </summary>
    private Length2 ResolveElementVerticalAlign(LayoutElement element, ref Length2 shift, Length2 maxShift)
    {
        VerticalAlignKind verticalAlign = VerticalAlignKind.None;
        // Id 46415 elements read VerticalAlignType from ImageElement styles; all other elements
        // read TextStyle.VerticalAlign.
        verticalAlign = ((element.Id != 46415) ? ((TextStyle)(object)element.Styles).VerticalAlign : ((ImageElement)(object)element.Styles).VerticalAlignType);
        // Entity elements with HasEntity follow their parent's vertical-align.
        if (element.Id == 9705568 && ((EntityElement)(object)element).HasEntity)
        {
            verticalAlign = ((TextStyle)(object)element.ParentLayoutElement.Styles).VerticalAlign;
        }
        // With no explicit value, the superscript and subscript flags decide, and Sub wins if both
        // are set.
        if (verticalAlign == VerticalAlignKind.None)
        {
            if (element.SuperScriptEnable)
            {
                verticalAlign = VerticalAlignKind.Super;
            }
            if (element.SubScriptEnable)
            {
                verticalAlign = VerticalAlignKind.Sub;
            }
        }
        Length2 maxDescender = Length2.Zero;
        Length2 maxAscender = Length2.Zero;
        // Computed before the switch for every mode. Sub, Top, TextTop, Middle and TextBottom use
        // its outputs.
        Length2 tallestHeight = FindTallestAlignedElement(element, verticalAlign, Elements, ref maxAscender, ref maxDescender);
        switch (verticalAlign)
        {
            case VerticalAlignKind.None:
            case VerticalAlignKind.Baseline:
                // Baseline alignment needs no adjustment.
                return Length2.Zero;
            case VerticalAlignKind.Sub:
                return AlignSub(element, ref shift, maxShift, verticalAlign, maxAscender);
            case VerticalAlignKind.Super:
                return AlignSuper(element, ref shift, maxShift, verticalAlign);
            case VerticalAlignKind.Top:
                return AlignTop(element, verticalAlign, maxAscender);
            case VerticalAlignKind.TextTop:
                return AlignTextTop(element, ref shift, maxShift, verticalAlign, maxAscender, maxDescender, tallestHeight);
            case VerticalAlignKind.Middle:
                return AlignMiddle(element, ref shift, maxShift, verticalAlign, maxAscender);
            case VerticalAlignKind.Bottom:
                return AlignBottom(element, verticalAlign);
            case VerticalAlignKind.TextBottom:
                return AlignTextBottom(element, verticalAlign, maxDescender);
            case VerticalAlignKind.Length:
            case VerticalAlignKind.Percentage:
                return AlignByValue(element, ref shift, maxShift, verticalAlign);
        }
        return Length2.Zero;
    }

    /// <summary>
    /// When the element is shorter than the line, aligns its top with the line's ascender. An
    /// element that fills the line moves its siblings through AdjustSiblingElements with
    /// maxAscender instead.
    /// </summary>
    private Length2 AlignTop(LayoutElement element, VerticalAlignKind verticalAlign, Length2 maxAscender)
    {
        Length2 elementHeight = element.Height;
        // The 3 added to id 46415 heights here and in the other Align methods means such an
        // element within 3 of the line height counts as filling the line.
        if (element.Id == 46415)
        {
            elementHeight = elementHeight + (Length2)3f;
        }
        if (elementHeight < Height)
        {
            if (element.Ascender < element.Height)
            {
                // -(-Ascender + element.Ascender) equals Ascender - element.Ascender, so a line
                // ascender of 12 and an element ascender of 8 give 4.
                return -(-Ascender + element.Ascender);
            }
            // An element whose ascender is not below its height uses the line height instead:
            // Height 20 with an element of height and ascender 15 gives 5.
            return -(-Height + element.Ascender);
        }
        AdjustSiblingElements(element, verticalAlign, Elements, maxAscender, false, false);
        return Length2.Zero;
    }

    /// <summary>
    /// When the element is shorter than the line, aligns its bottom with the line bottom. Otherwise
    /// it moves siblings by the element's descender, or by the other elements' largest descender,
    /// and returns zero.
    /// </summary>
    private Length2 AlignBottom(LayoutElement element, VerticalAlignKind verticalAlign)
    {
        Length2 elementHeight = element.Height;
        if (element.Id == 46415)
        {
            elementHeight = elementHeight + (Length2)3f;
        }
        Length2 tallestHeight = Length2.Zero;
        Length2 maxDescender = Length2.Zero;
        // Ascender, height and descender of the tallest other element, nested lines included.
        Length2 maxAscender = FindTallestOtherElement(Elements, verticalAlign, element, ref tallestHeight, ref maxDescender);
        if (elementHeight < height)
        {
            if (descender != Length2.Zero)
            {
                // When the line has a descender, the result is Ascender - height + 0.001, so
                // ascender 12 and height 16 give -3.999. The 0.001 keeps a zero result from being
                // skipped by the zero check in ApplyVerticalAlignAdjustment, so the element is
                // still marked calculated.
                return -(-Ascender + height) + (Length2)0.001;
            }
            // Without a line descender, the tallest other element's ascender plus descender stand
            // in for the line height.
            return -(-Ascender + maxAscender + maxDescender) + (Length2)0.001;
        }
        if (element.Descender != Length2.Zero)
        {
            // useDescender makes each sibling's adjustment its own descender minus the element's,
            // so an element descender of 5 against a sibling descender of 3 gives -2.
            AdjustSiblingElements(element, verticalAlign, Elements, -element.Descender, true, false);
        }
        else
        {
            AdjustSiblingElements(element, verticalAlign, Elements, maxDescender, false, false);
        }
        return Length2.Zero;
    }

    /// <summary>
    /// Aligns a subscript element by collecting its character y position into subscriptOffset.
    /// Elements shorter than the line return minus the accumulated offset and keep the shared shift
    /// in step; a full-height element shifts its siblings instead.
    /// </summary>
    private Length2 AlignSub(LayoutElement element, ref Length2 shift, Length2 maxShift, VerticalAlignKind verticalAlign, Length2 maxAscender)
    {
        Length2 position = Length2.Zero;
        // Id 235744 elements carry their own position; id 100 and entity elements use their
        // parent's.
        if (element.Id == 235744)
        {
            if (element.SubscriptCharYPosition != Length2.Zero)
            {
                position = element.SubscriptCharYPosition;
                subscriptOffset = subscriptOffset + position;
            }
        }
        else if (element.Id == 100 && element.ParentLayoutElement.SubscriptCharYPosition != Length2.Zero)
        {
            position = element.ParentLayoutElement.SubscriptCharYPosition;
            // Text flagged as subscript inside a parent that is not flagged returns its parent's
            // position directly, without touching the running totals.
            if (element.SubScriptEnable && !element.ParentLayoutElement.SubScriptEnable)
            {
                return -position;
            }
            subscriptOffset = subscriptOffset + position;
        }
        else if (element.Id == 9705568 && element.ParentLayoutElement.SubscriptCharYPosition != Length2.Zero)
        {
            // Entity elements return their parent's position at once.
            position = element.ParentLayoutElement.SubscriptCharYPosition;
            return -position;
        }
        Length2 elementHeight = element.Height;
        if (element.Id == 46415)
        {
            elementHeight = elementHeight + (Length2)3f;
        }
        if (elementHeight < height)
        {
            // Only the part of subscriptOffset not yet in the shift is added. Starting from zero,
            // a position of 3 makes shift 3 and subscriptAdjustment 3, and the result is -3.
            if (subscriptAdjustment < subscriptOffset)
            {
                shift = shift + (subscriptOffset - subscriptAdjustment);
                subscriptAdjustment = subscriptAdjustment + shift;
            }
            return -subscriptOffset;
        }
        // Full-height path: a superscript position, if one is present, replaces the subscript one
        // and resets superscriptOffset.
        if (element.Id == 235744)
        {
            if (element.SuperscriptCharYPositionForParent != Length2.Zero)
            {
                position = element.SuperscriptCharYPositionForParent;
                superscriptOffset = position;
            }
        }
        else if (element.Id == 100 && element.ParentLayoutElement.SuperscriptCharYPositionForParent != Length2.Zero)
        {
            position = element.ParentLayoutElement.SuperscriptCharYPositionForParent;
            superscriptOffset = position;
        }
        shift = shift + position;
        // After the position is added to the shift, an element that already has an adjustment also
        // carries the largest shift so far.
        if (element.VerticalAlignAdjustmentValue != Length2.Zero)
        {
            shift = shift + maxShift;
        }
        // If this element sets the line's maximum ascender, it moves itself; otherwise its
        // siblings move by the position and the element stays put.
        if (maxAscender == element.Height || element.Ascender == maxAscender)
        {
            return -position;
        }
        AdjustSiblingElements(element, verticalAlign, Elements, position, false, false);
        return Length2.Zero;
    }

    /// <summary>
    /// Aligns a superscript element by accumulating superscriptOffset. Elements shorter than the
    /// line return the running superscriptShift; when the run would reach past the superscript line
    /// height, siblings are pushed by minus superscriptAdjustment instead.
    /// </summary>
    private Length2 AlignSuper(LayoutElement element, ref Length2 shift, Length2 maxShift, VerticalAlignKind verticalAlign)
    {
        Length2 position = Length2.Zero;
        // The rules for the position source mirror AlignSub: id 137440 elements use their own
        // value, while id 100 and entity elements use their parent's. There are early returns for
        // a flagged child of an unflagged parent and for entities.
        if (element.Id == 137440)
        {
            if (element.SuperscriptCharYPosition != Length2.Zero)
            {
                position = element.SuperscriptCharYPosition;
                superscriptOffset = superscriptOffset + position;
            }
        }
        else if (element.Id == 100 && element.ParentLayoutElement.SuperscriptCharYPosition != Length2.Zero)
        {
            position = element.ParentLayoutElement.SuperscriptCharYPosition;
            if (element.SuperScriptEnable && !element.ParentLayoutElement.SuperScriptEnable)
            {
                return position;
            }
            superscriptOffset = superscriptOffset + position;
        }
        else if (element.Id == 9705568 && element.ParentLayoutElement.SuperscriptCharYPosition != Length2.Zero)
        {
            position = element.ParentLayoutElement.SuperscriptCharYPosition;
            return position;
        }
        Length2 elementHeight = element.Height;
        if (element.Id == 46415)
        {
            elementHeight = elementHeight + (Length2)3f;
        }
        // The first superscript on the line records the line height as the base for overflow
        // checks.
        if (superscriptLineHeight == Length2.Zero)
        {
            superscriptLineHeight = Height;
        }
        if (elementHeight < height)
        {
            // With Height 20 and zero state, an element of height 12 at position 5 stays inside.
            // The else path then adds 5 to both totals and returns 5, provided no ForParent
            // position is set.
            if (elementHeight + superscriptOffset > Height)
            {
                Length2 overflow = elementHeight + superscriptOffset - superscriptLineHeight;
                // Height 18 with the same position gives 23 against 20, an overflow of 3. Siblings
                // move by -3, superscriptShift grows by 2, the superscript line height becomes 23,
                // and the method returns 2.
                if (overflow <= Length2.Zero)
                {
                    // If the run stays within the enlarged height, no sibling moves. Only the part
                    // beyond Height plus earlier overflow is recorded, and the shift is set to
                    // zero.
                    shift = Length2.Zero;
                    overflow = elementHeight + superscriptOffset - (Height + superscriptOverflow);
                    superscriptOverflow = superscriptOverflow + overflow;
                    superscriptShift = superscriptShift + position;
                    return superscriptShift;
                }
                superscriptAdjustment = superscriptAdjustment + overflow;
                shift = shift + superscriptAdjustment;
                superscriptShift = superscriptShift + (position - overflow);
                superscriptLineHeight = superscriptLineHeight + overflow;
                AdjustSiblingElements(element, verticalAlign, Elements, -superscriptAdjustment, false, false);
            }
            else
            {
                if (element.Id == 137440)
                {
                    if (element.SuperscriptCharYPositionForParent != Length2.Zero)
                    {
                        position = element.SuperscriptCharYPositionForParent;
                        superscriptOffset = position;
                    }
                }
                else if (element.Id == 100 && element.ParentLayoutElement.SuperscriptCharYPositionForParent != Length2.Zero)
                {
                    position = element.ParentLayoutElement.SuperscriptCharYPositionForParent;
                    superscriptOffset = position;
                }
                superscriptAdjustment = superscriptAdjustment + position;
                superscriptShift = superscriptShift + position;
            }
            // Elements shorter than the line return the running shift, not just their own
            // position.
            return superscriptShift;
        }
        if (element.Id == 100 && element.ParentLayoutElement.SuperscriptCharYPositionForParent != Length2.Zero)
        {
            position = element.ParentLayoutElement.SuperscriptCharYPositionForParent;
            superscriptOffset = position;
        }
        // Full-height path: the position goes into all the running totals and the superscript line
        // height, siblings move by minus the position, and the element itself stays put.
        shift = shift + position;
        superscriptAdjustment = superscriptAdjustment + position;
        superscriptShift = superscriptShift + position;
        superscriptLineHeight = superscriptLineHeight + shift;
        if (element.VerticalAlignAdjustmentValue != Length2.Zero)
        {
            shift = shift + maxShift;
        }
        AdjustSiblingElements(element, verticalAlign, Elements, -position, false, false);
        return Length2.Zero;
    }

    /// <summary>
    /// Aligns an element's top with its parent's text top. Short id 46415 elements hang from the
    /// parent's ascender. Text compares its font size with the parent's and either moves itself,
    /// or, when its font is larger and it fills the line, moves its siblings by the gap between
    /// ascenders.
    /// </summary>
    private Length2 AlignTextTop(LayoutElement element, ref Length2 shift, Length2 maxShift, VerticalAlignKind verticalAlign, Length2 maxAscender, Length2 maxDescender, Length2 tallestHeight)
    {
        Length2 offset = Length2.Zero;
        Length2 parentFontSize = ((TextStyle)(object)element.ParentLayoutElement.Styles).Font.FontSize;
        Length2 elementHeight = element.Height;
        if (element.Id == 46415)
        {
            // A short id 46415 element is placed with its top at the parent's ascender, so
            // ascender 12 and height 20 give -8. If that result plus the element's adjustment
            // passes the line height, the shared shift records the parent's ascender.
            if (elementHeight + (Length2)3f < height || elementHeight + (Length2)3f == height && tallestHeight == height)
            {
                offset = -elementHeight;
                if (elementHeight + element.VerticalAlignAdjustmentValue + offset + element.ParentLayoutElement.Ascender > Height)
                {
                    shift = element.ParentLayoutElement.Ascender;
                    if (element.VerticalAlignAdjustmentValue != Length2.Zero)
                    {
                        shift = shift + maxShift;
                    }
                }
                return offset + element.ParentLayoutElement.Ascender;
            }
            // Full-height id 46415 elements move their siblings, then return a value based on the
            // tallest other aligned element's ascender or descender, plus 3.
            if (tallestHeight == height || tallestHeight + (Length2)3f == height)
            {
                offset = Ascender - maxAscender + maxDescender;
                AdjustSiblingElements(element, verticalAlign, Elements, offset, false, false);
            }
            else
            {
                offset = elementHeight - tallestHeight;
                AdjustSiblingElements(element, verticalAlign, Elements, offset, false, false);
            }
            shift = tallestHeight;
            if (element.VerticalAlignAdjustmentValue != Length2.Zero)
            {
                shift = shift + maxShift;
            }
            if (maxAscender < tallestHeight)
            {
                return -maxAscender + (Length2)3f;
            }
            return -tallestHeight + maxDescender + (Length2)3f;
        }
        Length2 fontSize = ((TextStyle)(object)element.Styles).Font.FontSize;
        // A font size equal to the parent's gives a token 0.001, which passes the zero check in
        // ApplyVerticalAlignAdjustment and so marks the element calculated.
        if (fontSize == parentFontSize)
        {
            return (Length2)0.001;
        }
        // A smaller font in an element shorter than the line moves by its descender. A smaller
        // font that fills the line falls through to zero.
        if (fontSize < parentFontSize && elementHeight < Height)
        {
            return element.Descender;
        }
        if (fontSize > parentFontSize)
        {
            // Larger font, shorter than the line: returns descender minus ascender (for example 3
            // - 11 = -8) and records the ascender as the shift.
            if (element.Height < height)
            {
                shift = element.Ascender;
                if (element.VerticalAlignAdjustmentValue != Length2.Zero)
                {
                    shift = shift + maxShift;
                }
                return -element.Ascender + element.Descender;
            }
            // Larger font that fills the line: siblings move by the line ascender minus the
            // tallest other ascender, and the element is placed at the parent's ascender minus
            // that ascender.
            Length2 otherHeight = Length2.Zero;
            Length2 otherDescender = Length2.Zero;
            Length2 otherAscender = FindTallestOtherElement(Elements, verticalAlign, element, ref otherHeight, ref otherDescender);
            offset = Ascender - otherAscender;
            AdjustSiblingElements(element, verticalAlign, Elements, offset, false, false);
            shift = otherAscender;
            if (element.VerticalAlignAdjustmentValue != Length2.Zero)
            {
                shift = shift + maxShift;
            }
            return -otherAscender + element.ParentLayoutElement.Ascender;
        }
        return Length2.Zero;
    }

    /// <summary>
    /// Aligns an element's bottom with its parent's text bottom. Shorter elements return an offset
    /// derived from the parent's descender; elements that fill the line move their siblings instead
    /// and return zero.
    /// </summary>
    private Length2 AlignTextBottom(LayoutElement element, VerticalAlignKind verticalAlign, Length2 maxDescender)
    {
        Length2 parentDescender = element.ParentLayoutElement.Descender;
        Length2 elementHeight = element.Height;
        Length2 offset = Length2.Zero;
        if (element.Id == 46415)
        {
            if (elementHeight < height)
            {
                // A short id 46415 element moves by minus the parent's descender.
                return -parentDescender;
            }
            AdjustSiblingElements(element, verticalAlign, Elements, parentDescender, false, false);
        }
        else
        {
            if (elementHeight < height)
            {
                // For shorter text both branches give the element's descender minus the parent's,
                // so 3 against 2 gives 1.
                if (element.Descender > parentDescender)
                {
                    return element.Descender - parentDescender;
                }
                return -parentDescender + element.Descender;
            }
            // Full-height text moves its siblings by minus the gap between its descender and the
            // largest descender, or by minus its own descender when that is the largest.
            if (element.Descender != maxDescender)
            {
                offset = element.Descender - maxDescender;
            }
            else
            {
                offset = element.Descender;
            }
            AdjustSiblingElements(element, verticalAlign, Elements, -offset, false, false);
        }
        return Length2.Zero;
    }

    /// <summary>
    /// Centres an element on the line. Short id 46415 elements move by half their height less 3;
    /// full-height ones set shorter baseline siblings to Ascender - (Height / 2 + 3). Text is
    /// placed using half the line height, its own height and a quarter of its ascender, or moved by
    /// half its height when it fills the line.
    /// </summary>
    private Length2 AlignMiddle(LayoutElement element, ref Length2 shift, Length2 maxShift, VerticalAlignKind verticalAlign, Length2 maxAscender)
    {
        Length2 offset = Length2.Zero;
        Length2 siblingShift = Length2.Zero;
        Length2 elementHeight = element.Height;
        if (element.Id == 46415)
        {
            if (elementHeight + (Length2)3f < Height || elementHeight + (Length2)3f == Height && elementHeight == maxAscender)
            {
                // Height 20 in a line of 30: 23 < 30, so the offset is 10 - 3 = 7 and the result
                // is -6.999. The shift is set only if the moved element would pass the line
                // height.
                offset = (Length2)((float)(double)elementHeight / 2f) - (Length2)3f;
                if (elementHeight + element.VerticalAlignAdjustmentValue + offset - (Length2)3f > Height)
                {
                    shift = elementHeight + element.VerticalAlignAdjustmentValue + offset - (Length2)3f - Height;
                    if (element.VerticalAlignAdjustmentValue != Length2.Zero)
                    {
                        shift = shift + maxShift;
                    }
                }
                return -offset + (Length2)0.001;
            }
            // In a line of 40, shorter baseline siblings get Ascender - 23 through the Middle case
            // of AdjustSiblingElement.
            offset = (Length2)((float)(double)Height / 2f) + (Length2)3f;
            siblingShift = AdjustSiblingElements(element, verticalAlign, Elements, offset, false, false);
            if (siblingShift > shift)
            {
                shift = siblingShift;
                if (element.VerticalAlignAdjustmentValue != Length2.Zero)
                {
                    shift = shift + maxShift;
                }
            }
        }
        else
        {
            // When the line has an id 46415 element and Ascender is not Height - 3, the formula
            // applies: Height 30, element height 12 and ascender 8 give 15 - 12 + 2 = 5.001.
            if (ContainsImage() && Ascender != height - (Length2)3f)
            {
                offset = (Length2)((float)(double)Height / 2f);
                offset = offset - elementHeight + (Length2)((float)(double)element.Ascender / 4f);
                return offset + (Length2)0.001;
            }
            // The same formula applies to shorter text in a line without such an element, and to
            // text that fills the line and sets its maximum ascender.
            if ((!ContainsImage() && elementHeight < height) || (element.Height == height && (element.Ascender == maxAscender || element.Height == maxAscender)))
            {
                offset = (Length2)((float)(double)Height / 2f);
                offset = offset - elementHeight + (Length2)((float)(double)element.Ascender / 4f);
                return offset + (Length2)0.001;
            }
            // Other full-height text, except id 445520207, moves by minus half its height and
            // carries maxShift if it already has an adjustment. Id 445520207 falls through to
            // zero.
            if (element.Id != 445520207)
            {
                shift = (Length2)((float)(double)elementHeight / 2f);
                if (element.VerticalAlignAdjustmentValue != Length2.Zero)
                {
                    shift = shift + maxShift;
                }
                return -shift + (Length2)0.001;
            }
        }
        return Length2.Zero;
    }

    /// <summary>
    /// Applies a length or percentage vertical-align. The value is clipped so that a short element
    /// never rises past the line top, with the overflow moving siblings instead; full-height
    /// elements move their siblings by the whole value.
    /// </summary>
    private Length2 AlignByValue(LayoutElement element, ref Length2 shift, Length2 maxShift, VerticalAlignKind verticalAlign)
    {
        Length2 value = Length2.Zero;
        Length2 elementHeight = element.Height;
        if (element.Id == 46415)
        {
            value = ((ImageElement)(object)element.Styles).VerticalAlignValue;
            elementHeight = elementHeight + (Length2)3f;
            if (verticalAlign == VerticalAlignKind.Percentage)
            {
                // Percentages for id 46415 elements are taken of the parent's ascender plus
                // descender, so 50% of 16 is 8. Text percentages use the element's
                // DefaultLineHeight.
                value = (Length2)((float)(double)value * ((float)(double)(element.ParentLayoutElement.Ascender + element.ParentLayoutElement.Descender) / 100f));
            }
        }
        else
        {
            value = ((TextStyle)(object)element.Styles).VerticalAlignNumeralValue.Value;
            if (verticalAlign == VerticalAlignKind.Percentage)
            {
                value = (Length2)((float)(double)value * ((float)(double)element.DefaultLineHeight / 100f));
            }
        }
        if (elementHeight < Height)
        {
            if (value > Length2.Zero)
            {
                // Height 20, element 12, value 10: 22 > 20, so the element rises by the 8
                // available and its siblings move by -2. The return value uses element.Height,
                // without the 3 added for id 46415.
                if (elementHeight + value > height)
                {
                    Length2 space = height - elementHeight;
                    shift = value - space;
                    if (element.VerticalAlignAdjustmentValue != Length2.Zero)
                    {
                        shift = shift + maxShift;
                    }
                    AdjustSiblingElements(element, verticalAlign, Elements, -shift, false, false);
                    return height - element.Height;
                }
                // A positive value that fits is returned unchanged.
                return value;
            }
            // A zero or negative value is returned unchanged, and the shift records its size, so
            // -4 gives a shift of 4.
            shift = -value;
            if (element.VerticalAlignAdjustmentValue != Length2.Zero)
            {
                shift = shift + maxShift;
            }
            return value;
        }
        // Full-height element: siblings move by minus the value and the element stays put.
        shift = value;
        if (element.VerticalAlignAdjustmentValue != Length2.Zero)
        {
            shift = shift + maxShift;
        }
        AdjustSiblingElements(element, verticalAlign, Elements, -value, false, false);
        return Length2.Zero;
    }

    /// <summary>
    /// Finds the tallest element on a list, nested box lines included, whose vertical-align is
    /// none, baseline or the same as the aligned element's. It returns that element's height and
    /// reports its ascender and the largest descender seen through the ref parameters.
    /// </summary>
    private Length2 FindTallestAlignedElement(LayoutElement element, VerticalAlignKind verticalAlign, ElementList list, ref Length2 maxAscender, ref Length2 maxDescender)
    {
        ElementNode node = list.Head;
        LayoutElement current = null;
        Length2 tallestHeight = Length2.Zero;
        while (node != null && node.Element != null)
        {
            current = node.Element;
            VerticalAlignKind currentAlign = VerticalAlignKind.None;
            currentAlign = ((current.Id != 46415) ? ((TextStyle)(object)current.Styles).VerticalAlign : ((ImageElement)(object)current.Styles).VerticalAlignType);
            switch (current.Id)
            {
                case 100:
                case 101:
                case 102:
                    // Text counts only if its Length is greater than 1, and the aligned element
                    // itself is not excluded here.
                    if ((currentAlign == VerticalAlignKind.None || currentAlign == VerticalAlignKind.Baseline || currentAlign == verticalAlign) && current.Length > 1 && tallestHeight < current.Height)
                    {
                        maxAscender = current.Ascender;
                        tallestHeight = current.Height;
                        if (maxDescender < current.Descender)
                        {
                            maxDescender = current.Descender;
                        }
                    }
                    break;
                case 46415:
                    // Id 46415 elements report their height as the ascender and leave maxDescender
                    // unchanged; the aligned element itself is skipped.
                    if ((currentAlign == VerticalAlignKind.None || currentAlign == VerticalAlignKind.Baseline || currentAlign == verticalAlign) && ((object)current != element && tallestHeight < current.Height))
                    {
                        maxAscender = current.Height;
                        tallestHeight = current.Height;
                    }
                    break;
                default:
                    {
                        if ((object)current != element)
                        {
                            LineList lines = ((BoxLayoutElement)(object)current).Lines;
                            if (lines != null)
                            {
                                for (LineNode lineNode = lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                                {
                                    if (lineNode.Line.Elements != null)
                                    {
                                        Length2 previousDescender = maxDescender;
                                        Length2 previousAscender = maxAscender;
                                        // A nested line's results stand only if it beat the
                                        // current tallest height; otherwise the ascender and
                                        // descender it wrote are restored.
                                        Length2 lineHeight = FindTallestAlignedElement(element, verticalAlign, lineNode.Line.Elements, ref maxAscender, ref maxDescender);
                                        if (tallestHeight < lineHeight)
                                        {
                                            tallestHeight = lineHeight;
                                            continue;
                                        }
                                        maxDescender = previousDescender;
                                        maxAscender = previousAscender;
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
            node = node.Next;
        }
        return tallestHeight;
    }

    /// <summary>
    /// Applies AdjustSiblingElement to every leaf on the list other than the aligned element. It
    /// recurses into each box's lines with updateParent true, so nested leaves also copy their
    /// value to their parent. It returns the largest value from nested lines, or the last leaf's
    /// value.
    /// </summary>
    private Length2 AdjustSiblingElements(LayoutElement element, VerticalAlignKind verticalAlign, ElementList list, Length2 offset, bool useDescender, bool updateParent)
    {
        ElementNode node = list.Head;
        LayoutElement current = null;
        Length2 result = Length2.Zero;
        while (node != null && node.Element != null)
        {
            current = node.Element;
            if ((object)current != element)
            {
                switch (current.Id)
                {
                    case 100:
                    case 101:
                    case 102:
                    case 46415:
                        result = AdjustSiblingElement(element, current, verticalAlign, offset, useDescender, updateParent);
                        break;
                    default:
                        {
                            LineList lines = ((BoxLayoutElement)(object)current).Lines;
                            if (lines != null)
                            {
                                for (LineNode lineNode = lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                                {
                                    if (lineNode.Line.Elements != null)
                                    {
                                        Length2 lineResult = Length2.Zero;
                                        // updateParent is true only for the direct recursive call
                                        // and is reset after it.
                                        updateParent = true;
                                        lineResult = AdjustSiblingElements(element, verticalAlign, lineNode.Line.Elements, offset, useDescender, updateParent);
                                        updateParent = false;
                                        if (result < lineResult)
                                        {
                                            result = lineResult;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                }
            }
            node = node.Next;
        }
        return result;
    }

    /// <summary>
    /// Sets one sibling's VerticalAlignAdjustmentValue according to the aligned element's mode.
    /// Baseline siblings get a value derived from offset; siblings with their own alignment go
    /// through AdjustMixedAlignElement. The method always returns zero.
    /// </summary>
    private Length2 AdjustSiblingElement(LayoutElement element, LayoutElement sibling, VerticalAlignKind verticalAlign, Length2 offset, bool useDescender, bool updateParent)
    {
        Length2 result = Length2.Zero;
        VerticalAlignKind siblingAlign = VerticalAlignKind.None;
        siblingAlign = ((sibling.Id != 46415) ? ((TextStyle)(object)sibling.Styles).VerticalAlign : ((ImageElement)(object)sibling.Styles).VerticalAlignType);
        if (siblingAlign == VerticalAlignKind.None || siblingAlign == VerticalAlignKind.Baseline)
        {
            switch (verticalAlign)
            {
                case VerticalAlignKind.Top:
                case VerticalAlignKind.Middle:
                    // Top and Middle: shorter siblings get Ascender - offset, which replaces any
                    // earlier value.
                    if (sibling.Height < height)
                    {
                        sibling.VerticalAlignAdjustmentValue = -(-Ascender + offset);
                    }
                    break;
                case VerticalAlignKind.TextTop:
                case VerticalAlignKind.Bottom:
                    if (sibling.Height < height)
                    {
                        // TextTop and Bottom: shorter siblings get offset, or, with useDescender,
                        // offset plus their own descender (less their ascender for TextTop).
                        if (useDescender)
                        {
                            if (verticalAlign == VerticalAlignKind.TextTop)
                            {
                                sibling.VerticalAlignAdjustmentValue = offset - sibling.Ascender + sibling.Descender;
                                break;
                            }
                            sibling.VerticalAlignAdjustmentValue = offset + sibling.Descender;
                        }
                        else
                        {
                            sibling.VerticalAlignAdjustmentValue = offset;
                        }
                    }
                    break;
                case VerticalAlignKind.Sub:
                case VerticalAlignKind.Super:
                    // Sub and Super add to the value rather than replace it, so pushes from
                    // several scripts on the line accumulate. A sibling that is neither
                    // superscript nor subscript is then marked calculated, so
                    // ApplyVerticalAlignAdjustment no longer adds to it.
                    if (sibling.Height <= height)
                    {
                        sibling.VerticalAlignAdjustmentValue = sibling.VerticalAlignAdjustmentValue + offset;
                        if (!sibling.SuperScriptEnable && !sibling.SubScriptEnable)
                        {
                            sibling.IsVerticalYCalculated = true;
                        }
                    }
                    break;
                case VerticalAlignKind.TextBottom:
                case VerticalAlignKind.Length:
                case VerticalAlignKind.Percentage:
                    // TextBottom, Length and Percentage set offset on every baseline sibling,
                    // whatever its height.
                    sibling.VerticalAlignAdjustmentValue = offset;
                    break;
            }
        }
        else
        {
            AdjustMixedAlignElement(element, verticalAlign, siblingAlign, sibling, offset);
        }
        // Copies the sibling's final value onto its parent, for siblings reached inside a box.
        if (updateParent)
        {
            sibling.ParentLayoutElement.VerticalAlignAdjustmentValue = sibling.VerticalAlignAdjustmentValue;
        }
        return result;
    }

    /// <summary>
    /// Adjusts a sibling that has its own vertical-align. Except for Sub and Super, which always
    /// add the offset, a sibling changes only when the aligned element fills the line and the
    /// sibling is shorter. The method always returns zero.
    /// </summary>
    private Length2 AdjustMixedAlignElement(LayoutElement element, VerticalAlignKind verticalAlign, VerticalAlignKind siblingAlign, LayoutElement sibling, Length2 offset)
    {
        Length2 result = Length2.Zero;
        Length2 elementHeight = element.Height;
        if (element.Id == 46415)
        {
            elementHeight = elementHeight + (Length2)3f;
        }
        Length2 siblingHeight = sibling.Height;
        if (sibling.Id == 46415)
        {
            siblingHeight = siblingHeight + (Length2)3f;
        }
        switch (verticalAlign)
        {
            case VerticalAlignKind.Top:
                if (elementHeight == Height && siblingHeight < Height)
                {
                    // For two top-aligned elements, the sibling's top is moved to the line
                    // ascender, measured by its ascender, or by its height for id 46415.
                    if (siblingAlign == verticalAlign)
                    {
                        if (sibling.Id != 46415)
                        {
                            sibling.VerticalAlignAdjustmentValue = -(-Ascender + sibling.Ascender);
                        }
                        else
                        {
                            sibling.VerticalAlignAdjustmentValue = -(-Ascender + sibling.Height);
                        }
                    }
                    else
                    {
                        // Siblings with a different alignment are pulled by minus offset.
                        sibling.VerticalAlignAdjustmentValue = sibling.VerticalAlignAdjustmentValue - offset;
                    }
                }
                break;
            case VerticalAlignKind.Middle:
                // Middle leaves top-aligned and bottom-aligned siblings alone and adds Ascender -
                // offset to the others.
                if (elementHeight == Height && siblingHeight < Height && siblingAlign != VerticalAlignKind.Top && siblingAlign != VerticalAlignKind.Bottom)
                {
                    sibling.VerticalAlignAdjustmentValue = sibling.VerticalAlignAdjustmentValue + -(-Ascender + offset);
                }
                break;
            case VerticalAlignKind.TextTop:
            case VerticalAlignKind.Bottom:
            case VerticalAlignKind.TextBottom:
            case VerticalAlignKind.Length:
            case VerticalAlignKind.Percentage:
                if (elementHeight == Height && siblingHeight < Height)
                {
                    sibling.VerticalAlignAdjustmentValue = sibling.VerticalAlignAdjustmentValue + offset;
                }
                break;
            case VerticalAlignKind.Sub:
            case VerticalAlignKind.Super:
                sibling.VerticalAlignAdjustmentValue = sibling.VerticalAlignAdjustmentValue + offset;
                break;
        }
        return result;
    }

    /// <summary>
    /// Works like FindTallestAlignedElement but ignores vertical-align and always skips the aligned
    /// element. It returns the ascender of the element chosen and reports that element's height and
    /// the largest descender through the ref parameters.
    /// </summary>
    private Length2 FindTallestOtherElement(ElementList list, VerticalAlignKind verticalAlign, LayoutElement element, ref Length2 tallestHeight, ref Length2 maxDescender)
    {
        ElementNode node = list.Head;
        LayoutElement current = null;
        Length2 maxAscender = Length2.Zero;
        while (node != null && node.Element != null)
        {
            current = node.Element;
            switch (current.Id)
            {
                case 100:
                case 101:
                case 102:
                    // The comparison is against the current maxAscender, while text stores its
                    // ascender and id 46415 elements store their height.
                    if (!((object)current == element) && current.Length > 1 && maxAscender < current.Height)
                    {
                        maxAscender = current.Ascender;
                        tallestHeight = current.Height;
                        if (maxDescender < current.Descender)
                        {
                            maxDescender = current.Descender;
                        }
                    }
                    break;
                case 46415:
                    if (!((object)current == element) && maxAscender < current.Height)
                    {
                        maxAscender = current.Height;
                        tallestHeight = current.Height;
                        // An id 46415 element's descender counts only if that element is
                        // baseline-aligned or has no vertical-align set.
                        if (maxDescender < current.Descender && (((ImageElement)(object)current.Styles).VerticalAlignType == VerticalAlignKind.None || ((ImageElement)(object)current.Styles).VerticalAlignType == VerticalAlignKind.Baseline))
                        {
                            maxDescender = current.Descender;
                        }
                    }
                    break;
                default:
                    {
                        if ((object)current != element)
                        {
                            LineList lines = ((BoxLayoutElement)(object)current).Lines;
                            if (lines != null)
                            {
                                for (LineNode lineNode = lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                                {
                                    if (lineNode.Line.Elements != null)
                                    {
                                        // Nested lines share tallestHeight and maxDescender
                                        // through the ref parameters; only the ascender is
                                        // compared here.
                                        Length2 lineAscender = FindTallestOtherElement(lineNode.Line.Elements, verticalAlign, element, ref tallestHeight, ref maxDescender);
                                        if (maxAscender < lineAscender)
                                        {
                                            maxAscender = lineAscender;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
            node = node.Next;
        }
        return maxAscender;
    }

    /// <summary>
    /// Detaches a node by clearing its Element and Next. Previous and the list's own links are left
    /// unchanged.
    /// </summary>
    internal void ClearNode(ElementNode node)
    {
        if (node != null)
        {
            node.Element = null;
            node.Next = null;
        }
    }

    /// <summary>
    /// Clears layout results so the line can be laid out again. Elements, margins and font metrics
    /// are kept.
    /// </summary>
    internal void ResetLineState()
    {
        laidOut = false;
        height = Length2.Zero;
        y = Length2.Zero;
        clearY = Length2.Zero;
        isClearNeedsToConsider = false;
        newYFromCheckLineFit = Length2.Zero;
    }

    /// <summary>
    /// Reports the spacing of the line's first non-floating element when that element is a block.
    /// In every other case all four outputs are set to zero.
    /// </summary>
    internal void GetFirstElementMargins(ref Length2 topMargin, ref Length2 bottomMargin, ref Length2 topOffset, ref Length2 bottomOffset)
    {
        Length2 firstValue = Length2.Zero;
        Length2 secondValue = Length2.Zero;
        Length2 thirdValue = Length2.Zero;
        Length2 fourthValue = Length2.Zero;
        if (elements != null && elements.Head != null)
        {
            ElementNode head = elements.Head;
            if (head.Element != null)
            {
                LayoutElement element = FindNonFloatingElement(head);
                if (element.IsBlockElement && !HtmlLayoutNode.IsFloatingElement(element))
                {
                    // Percent margins are flagged for ApplyTopMarginPercent and
                    // ApplyBottomMarginPercent.
                    if (element.BoxStyles.Margin.TopMetricType == LengthUnit.Percent)
                    {
                        marginTopNeedToResolve = true;
                    }
                    if (element.BoxStyles.Margin.BottomMetricType == LengthUnit.Percent)
                    {
                        marginBottomNeedToResolve = true;
                    }
                    ((BoxLayoutElement)(object)element).ComputeBoxSpacing(ref firstValue, ref secondValue, ref thirdValue, ref fourthValue);
                }
            }
        }
        topMargin = firstValue;
        bottomMargin = secondValue;
        topOffset = thirdValue;
        bottomOffset = fourthValue;
    }

    /// <summary>
    /// Converts the first non-floating element's percent top margin against percentBase and widens
    /// the top-margin range with it. A margin of 5 with a base of 600 gives 30, raising
    /// maxTopMargin from 10 to 30.
    /// </summary>
    internal void ApplyTopMarginPercent(Length2 percentBase)
    {
        Length2 margin = (Length2)((float)(double)FindNonFloatingElement(elements.Head).BoxStyles.Margin.OriginalTop * (float)(double)percentBase) / 100;
        if (maxTopMargin < margin)
        {
            maxTopMargin = margin;
        }
        if (minTopMargin > margin)
        {
            minTopMargin = margin;
        }
    }

    /// <summary>
    /// The same conversion for the bottom margin and the bottom-margin range.
    /// </summary>
    internal void ApplyBottomMarginPercent(Length2 percentBase)
    {
        Length2 margin = (Length2)((float)(double)FindNonFloatingElement(elements.Head).BoxStyles.Margin.OriginalBottom * (float)(double)percentBase) / 100;
        if (maxBottomMargin < margin)
        {
            maxBottomMargin = margin;
        }
        if (minBottomMargin > margin)
        {
            minBottomMargin = margin;
        }
    }

    /// <summary>
    /// Unlinks a node from the line. A node with a Previous is spliced out. A node without one is
    /// treated as the head, which moves to its successor, and removing the only node sets Elements
    /// to null.
    /// </summary>
    internal void RemoveElement(ElementNode node)
    {
        if (node != null)
        {
            if (node.Previous != null)
            {
                node.Previous.Next = node.Next;
                if (node.Previous.Next != null)
                {
                    node.Previous.Next.Previous = node.Previous;
                }
                return;
            }
            if (Elements != null && Elements.Head.Next != null)
            {
                Elements.Head = Elements.Head.Next;
                Elements.Head.Previous = null;
            }
            else
            {
                elements = null;
            }
        }
    }

    /// <summary>
    /// The collapsed margin minus the previous line's own bottom margin, unless the two are equal.
    /// A collapsed margin of 20 after a bottom margin of 8 gives 12; after a bottom margin of 20 it
    /// stays 20.
    /// </summary>
    internal Length2 GetResolvedMargin()
    {
        Length2 margin = GetCollapsedMargin();
        if (margin != previousLine.GetBottomMarginSpace())
        {
            margin = margin - previousLine.GetBottomMarginSpace();
        }
        return margin;
    }

    /// <summary>
    /// Copies the line's font metrics, line heights and form-element flag to its text elements, a
    /// subset of them to id 46415 elements, and into each line of non-block inline boxes, whose own
    /// PropagateLineStyles carries them one level deeper.
    /// </summary>
    internal void PropagateLineStyles()
    {
        Length2 fontSize = MaxFontSize;
        Length2 maxAscender = Ascender;
        Length2 maxDescender = Descender;
        Length2 lineGapValue = LineGap;
        Length2 defaultLineHeightValue = DefaultLineHeight;
        Length2 assignedAdjustableLineHeight = AdjustableLineHeight;
        // Elements may be null after RemoveElement has emptied the line.
        if (Elements == null)
        {
            return;
        }
        for (ElementNode node = Elements.Head; node != null && node.Element != null; node = node.Next)
        {
            switch (node.Element.Id)
            {
                // Text elements receive every line metric, plus the form-element flag as
                // IslineContentInputItem.
                case 100:
                case 101:
                case 102:
                    node.Element.MaxFontSize = fontSize;
                    node.Element.MaxAscender = maxAscender;
                    node.Element.MaxDescender = maxDescender;
                    node.Element.LineGap = lineGapValue;
                    node.Element.DefaultLineHeight = defaultLineHeightValue;
                    node.Element.AssignedAdjustableLineHeight = assignedAdjustableLineHeight;
                    node.Element.IslineContentInputItem = IsLineContentsFormElement;
                    break;
                case 46415:
                    node.Element.MaxAscender = maxAscender;
                    node.Element.DefaultLineHeight = defaultLineHeightValue;
                    node.Element.AssignedAdjustableLineHeight = assignedAdjustableLineHeight;
                    // Meeting an id 46415 element clears the line's form-element flag, so text
                    // after it in the list, and nested lines reached after it, receive false.
                    IsLineContentsFormElement = false;
                    break;
                default:
                    {
                        BoxLayoutElement box = (BoxLayoutElement)(object)node.Element;
                        // Block boxes and boxes with a non-zero InvalidBlockElementY keep their
                        // own metrics, as do ids 86147604 and 426354867.
                        if (box.IsBlockElement || !(box.InvalidBlockElementY == Length2.Zero))
                        {
                            break;
                        }
                        switch (box.Id)
                        {
                            case 86147604:
                            case 426354867:
                                break;
                            default:
                                {
                                    LineList lines = box.Lines;
                                    if (lines == null)
                                    {
                                        break;
                                    }
                                    for (LineNode lineNode = lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                                    {
                                        lineNode.Line.MaxFontSize = fontSize;
                                        lineNode.Line.Ascender = maxAscender;
                                        // A nested line takes its own height as its ascender when
                                        // the line ascender is zero.
                                        if (lineNode.Line.Ascender == Length2.Zero)
                                        {
                                            lineNode.Line.Ascender = lineNode.Line.Height;
                                        }
                                        lineNode.Line.Descender = maxDescender;
                                        lineNode.Line.LineGap = lineGapValue;
                                        lineNode.Line.DefaultLineHeight = defaultLineHeightValue;
                                        lineNode.Line.AdjustableLineHeight = assignedAdjustableLineHeight;
                                        lineNode.Line.isLineContentsFormElement = IsLineContentsFormElement;
                                        lineNode.Line.PropagateLineStyles();
                                    }
                                    break;
                                }
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Resolves the vertical alignment of the line's elements once; later calls return zero. Both
    /// draw methods call it first, so alignment is settled before any y is computed.
    /// </summary>
    internal Length2 ResolveVerticalAlign()
    {
        Length2 result = Length2.Zero;
        if (!updatedVAlign && Elements != null)
        {
            ElementNode head = Elements.Head;
            result = ResolveVerticalAlignForNodes(head, result);
            updatedVAlign = true;
        }
        return result;
    }

    /// <summary>
    /// Aligns form elements when the line holds one (id 445520207, searched recursively), unless
    /// the caller's element is itself of that id. It returns how much the line grew, or zero.
    /// </summary>
    internal Length2 LayoutFormElement(int elementId)
    {
        if (elementId != 445520207 && ContainsFormElement(445520207, this))
        {
            Length2 maxHeight = Length2.Zero;
            Length2 textY = Length2.Zero;
            InputKind inputType = InputKind.None;
            textY = FindFormElementTextY(this, ref maxHeight, ref inputType);
            bool useBaseLine = false;
            // If the tallest form element fills the line and is not a text area, its text y
            // becomes the line's baseline for text, and shorter form elements get their TextY from
            // it.
            if (height == maxHeight && inputType != InputKind.TextArea)
            {
                formElementBaseLineY = textY;
                return AlignFormElements(useBaseLine);
            }
            // Otherwise the line's ascender is the reference: shorter form elements get
            // FormElementBaseLine set to it, and the line grows if any of them would overhang.
            formElementAscender = Ascender;
            useBaseLine = true;
            return AlignFormElements(useBaseLine);
        }
        return Length2.Zero;
    }

    /// <summary>
    /// Pushes the line's left bound onto its elements when it lies beyond the box's left width.
    /// Text gets boundingX; other elements get boundingX less the parent's left box area, unless
    /// they are absolutely positioned or the line was moved by the line-fit check.
    /// </summary>
    internal void ApplyBoundX(BoxLayoutElement box)
    {
        if (boundingX == Length2.Zero)
        {
            return;
        }
        ElementNode head = null;
        if (Elements != null)
        {
            head = Elements.Head;
        }
        while (head != null && head.Element != null)
        {
            switch (head.Element.Id)
            {
                case 100:
                case 101:
                case 102:
                    if (box.BoxStyles.LeftWidth < boundingX)
                    {
                        head.Element.BoundX = boundingX;
                    }
                    break;
                default:
                    if (newYFromCheckLineFit == Length2.Zero && box.BoxStyles.LeftWidth < boundingX && head.Element.BoxStyles.Position != PositionKind.Absolute)
                    {
                        head.Element.BoundX = boundingX - box.ParentLeftBoxAreaWidth;
                    }
                    break;
            }
            head = head.Next;
        }
    }

    /// <summary>
    /// Tells whether a block element is narrower than its container; AlignTextElements uses the
    /// answer to allow centring. Returns false when checkWidth is false.
    /// </summary>
    internal bool IsBlockWidthConstrained(Length2? availableWidth, Length2? boxStyleWidth, Length2? elementWidth, Length2? elementStyleWidth, bool checkWidth)
    {
        bool result = false;
        if (checkWidth)
        {
            if (boxStyleWidth.HasValue)
            {
                // Both widths styled: true when the element's styled width is narrower, so a box
                // of 400 and an element of 300 give true. With no element style the result is
                // false.
                result = elementStyleWidth.HasValue && !(elementStyleWidth >= boxStyleWidth);
            }
            else if (elementStyleWidth.HasValue)
            {
                // Only the element styled: it is compared with the available width, so 200 against
                // 300 gives true.
                result = !(elementStyleWidth >= availableWidth);
            }
            else
            {
                result = elementWidth < boxStyleWidth;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Applies the box's text-align to the line. It first works out the width available to the
    /// line. For Right it sets each inline element's AlignX to the free space, for Center it adds
    /// half the free space to AlignX, and for Justify it spreads the free space over the word gaps.
    /// </summary>
    internal void AlignTextElements(BoxLayoutElement box, LineNode lineNode, bool checkBlockWidth)
    {
        ElementNode node = Elements.Head;
        TextStyle textStyle = (TextStyle)(object)box.Styles;
        Length2 offset = Width;
        Length2 centerOffset = Length2.Zero;
        Length2 availableWidth = Length2.Zero;
        bool canAlign = false;
        Length2? styleWidth = box.BoxStyles.Width;
        // Width not styled: floats use their parent's width or their own; other boxes use
        // MaximumWidth less the left bound or the parent's left box area. In every case the result
        // is then reduced by the right bound or the parent's right area, whichever is larger.
        if (!styleWidth.HasValue)
        {
            if (box.IsFloatEnable)
            {
                if (box.ParentLayoutElement.IsFloatEnable)
                {
                    availableWidth = box.ParentLayoutElement.Width;
                }
                else
                {
                    availableWidth = box.Width;
                }
            }
            else if (BoundingX == Length2.Zero)
            {
                availableWidth = box.MaximumWidth;
                // Id 1000 boxes keep the full MaximumWidth when there is no left bound.
                if (box.Id != 1000)
                {
                    availableWidth = availableWidth - box.ImmediateParentLeftBoxAreaWidth;
                }
            }
            else if (BoundingX > box.ParentLeftBoxAreaWidth)
            {
                availableWidth = box.MaximumWidth - BoundingX;
            }
            else if (box.Id != 1000 || (box.ParentLayoutElement != null && box.ParentLayoutElement.Id != 1000))
            {
                availableWidth = box.MaximumWidth - box.ImmediateParentLeftBoxAreaWidth;
            }
            if (rightBoundingWidth == Length2.Zero)
            {
                availableWidth = availableWidth - box.ImmediateParentRightBoxAreaWidth;
            }
            else
            {
                availableWidth = ((rightBoundingWidth > box.ImmediateParentRightBoxAreaWidth) ? availableWidth - rightBoundingWidth : availableWidth - box.ImmediateParentRightBoxAreaWidth);
            }
        }
        else
        {
            // Width styled: the styled width less the box's own box area gives the available
            // width.
            availableWidth = box.BoxStyles.Width.Value - box.BoxAreaWidth;
        }
        // A block first element that is not id 144937050 is centred only if
        // IsBlockWidthConstrained says it is narrower; inline content can always be centred.
        if (node.Element != null && node.Element.IsBlockElement && node.Element.Id != 144937050)
        {
            canAlign = IsBlockWidthConstrained(availableWidth, box.BoxStyles.Width, node.Element.Width, node.Element.BoxStyles.Width, checkBlockWidth);
        }
        else
        {
            canAlign = true;
        }
        switch (textStyle.TextAlign)
        {
            case TextAlignKind.Right:
                if (!(availableWidth > offset))
                {
                    break;
                }
                // Available 500, box area 20 and line width 300 give an AlignX of 180 for every
                // inline element, and their BoundX is cleared.
                offset = availableWidth - box.BoxAreaWidth - offset;
                while (node != null && node.Element != null)
                {
                    if (!node.Element.IsBlockElement)
                    {
                        node.Element.AlignX = offset;
                        node.Element.BoundX = Length2.Zero;
                    }
                    node = node.Next;
                }
                break;
            case TextAlignKind.Center:
                if (availableWidth > offset)
                {
                    if (!canAlign)
                    {
                        break;
                    }
                    // An id 33 first element whose styled width is at least the line width is
                    // centred by that width, and an id 144937050 first element by its
                    // MaximumContentWidth.
                    if (node.Element.Id == 33 && node.Element.BoxStyles.Width.HasValue && node.Element.BoxStyles.Width.Value >= offset)
                    {
                        offset = node.Element.BoxStyles.Width.Value;
                    }
                    if (node.Element.Id == 144937050)
                    {
                        offset = node.Element.MaximumContentWidth;
                    }
                    offset = availableWidth - box.BoxAreaWidth - offset;
                    // Available 500, box area 20 and width 300 give a free space of 180, half of
                    // which, 90, is added.
                    offset = offset / 2;
                    centerOffset = offset;
                    while (node != null && node.Element != null)
                    {
                        // Blocks, and inline elements that are neither id 100 nor floating, always
                        // move. Id 100 text moves only if the box's AlignX differs from the full
                        // free space.
                        if (node.Element.IsBlockElement || (!node.Element.IsBlockElement && node.Element.Id != 100 && !node.Element.IsFloatEnable))
                        {
                            node.Element.AlignX = node.Element.AlignX + centerOffset;
                        }
                        else if (node.Element.Id == 100 && box.AlignX != offset)
                        {
                            node.Element.AlignX = node.Element.AlignX + centerOffset;
                        }
                        node = node.Next;
                    }
                }
                else if (node != null && node.Element != null)
                {
                    // When the line does not fit, only the first element moves, by the box's left
                    // margin plus its left padding if padding is given.
                    offset = box.BoxStyles.Margin.Left;
                    if (box.BoxStyles.PaddingGiven)
                    {
                        offset = offset + box.BoxStyles.Padding.Left;
                    }
                    node.Element.AlignX = node.Element.AlignX + offset;
                }
                break;
            case TextAlignKind.Justify:
                // Nothing is justified for a line that ends in a break, has no line node, or has
                // at most one word.
                if (IsLineEndWithBreak || lineNode == null || WordCount <= 1)
                {
                    break;
                }
                // Available 500, box area 20, width 440 and 5 words give 40 / 4 = 10 extra per
                // gap; an element with 3 words grows by 20.
                offset = (availableWidth - box.BoxAreaWidth - offset) / (WordCount - 1);
                if (!(offset > Length2.Zero))
                {
                    break;
                }
                while (node != null && node.Element != null)
                {
                    node.Element.WordSpace = node.Element.WordSpace + offset;
                    node.Element.Width = node.Element.Width + (Length2)((node.Element.WordCount - 1) * (float)(double)offset);
                    if (textStyle.TextDecoration[0] != TextDecorationKind.None)
                    {
                        node.Element.Styles = textStyle;
                    }
                    node = node.Next;
                }
                break;
        }
    }

    /// <summary>
    /// For justified boxes, adds the box's WordSpace to every element except id 46415 and widens
    /// each element by WordCount times that space, so 3 words at 2 add 6. Unlike Justify in
    /// AlignTextElements, the word count is not reduced by one.
    /// </summary>
    internal void ApplyWordSpacing(BoxLayoutElement box)
    {
        ElementNode node = Elements.Head;
        TextStyle textStyle = (TextStyle)(object)box.Styles;
        if (textStyle.TextAlign != TextAlignKind.Justify)
        {
            return;
        }
        while (node != null && node.Element != null)
        {
            if (node.Element.Id != 46415)
            {
                node.Element.WordSpace = node.Element.WordSpace + box.WordSpace;
                node.Element.Width = node.Element.Width + (Length2)(node.Element.WordCount * (float)(double)box.WordSpace);
                if (textStyle.TextDecoration[0] != TextDecorationKind.None)
                {
                    node.Element.Styles = textStyle;
                }
            }
            node = node.Next;
        }
    }

    /// <summary>
    /// Variant without the block-width check. It uses the parent's box areas rather than the
    /// immediate parent's, uses box.Width for styled boxes, does not clear BoundX for Right, and
    /// moves a list item's StyleElement to the final offset.
    /// </summary>
    internal void AlignTextElements(BoxLayoutElement box, LineNode lineNode)
    {
        ElementNode node = Elements.Head;
        TextStyle textStyle = (TextStyle)(object)box.Styles;
        Length2 offset = Width;
        Length2 availableWidth = Length2.Zero;
        Length2? styleWidth = box.BoxStyles.Width;
        if (!styleWidth.HasValue)
        {
            if (box.IsFloatEnable)
            {
                if (box.ParentLayoutElement.IsFloatEnable)
                {
                    availableWidth = box.ParentLayoutElement.Width;
                }
                else
                {
                    availableWidth = box.Width;
                }
            }
            else if (BoundingX == Length2.Zero)
            {
                // Without a bound, the available width is MaximumWidth less the parent's left box
                // area; a bound beyond that area replaces the parent's area.
                availableWidth = box.MaximumWidth - box.ParentLeftBoxAreaWidth;
            }
            else
            {
                availableWidth = ((BoundingX > box.ParentLeftBoxAreaWidth) ? box.MaximumWidth - BoundingX : box.MaximumWidth - box.ParentLeftBoxAreaWidth);
            }
            if (rightBoundingWidth == Length2.Zero)
            {
                availableWidth = availableWidth - box.ParentRightBoxAreaWidth;
            }
            else
            {
                availableWidth = ((rightBoundingWidth > box.ParentRightBoxAreaWidth) ? availableWidth - rightBoundingWidth : availableWidth - box.ParentRightBoxAreaWidth);
            }
        }
        else
        {
            // A box with a styled width uses its laid-out Width.
            availableWidth = box.Width;
        }
        switch (textStyle.TextAlign)
        {
            case TextAlignKind.Right:
                if (availableWidth > offset)
                {
                    offset = availableWidth - box.BoxAreaWidth - offset;
                    for (; node != null && node.Element != null; node = node.Next)
                    {
                        if (!node.Element.IsBlockElement)
                        {
                            node.Element.AlignX = offset;
                        }
                    }
                }
                break;
            case TextAlignKind.Center:
                if (availableWidth > offset)
                {
                    if (node.Element.Id == 33 && node.Element.BoxStyles.Width.HasValue && node.Element.BoxStyles.Width.Value >= offset)
                    {
                        offset = node.Element.BoxStyles.Width.Value;
                    }
                    offset = availableWidth - box.BoxAreaWidth - offset;
                    Length2 centerOffset = offset / 2;
                    for (; node != null && node.Element != null; node = node.Next)
                    {
                        if (node.Element.IsBlockElement || (!node.Element.IsBlockElement && node.Element.Id != 100 && !node.Element.IsFloatEnable))
                        {
                            node.Element.AlignX = node.Element.AlignX + centerOffset;
                        }
                        else if (node.Element.Id == 100 && box.AlignX != offset)
                        {
                            node.Element.AlignX = node.Element.AlignX + centerOffset;
                        }
                    }
                }
                else if (node != null && node.Element != null)
                {
                    offset = box.BoxStyles.Margin.Left;
                    if (box.BoxStyles.PaddingGiven)
                    {
                        offset = offset + box.BoxStyles.Padding.Left;
                    }
                    node.Element.AlignX = node.Element.AlignX + offset;
                }
                break;
            case TextAlignKind.Justify:
                if (IsLineEndWithBreak || lineNode == null || WordCount <= 1)
                {
                    break;
                }
                offset = (availableWidth - box.BoxAreaWidth - offset) / (WordCount - 1);
                if (!(offset > Length2.Zero))
                {
                    break;
                }
                while (node != null && node.Element != null)
                {
                    node.Element.WordSpace = node.Element.WordSpace + offset;
                    node.Element.Width = node.Element.Width + (Length2)((node.Element.WordCount - 1) * (float)(double)offset);
                    if (textStyle.TextDecoration[0] != TextDecorationKind.None)
                    {
                        node.Element.Styles = textStyle;
                    }
                    node = node.Next;
                }
                break;
        }
        // offset holds whatever the switch left in it: the free space for Right, the undivided
        // free space for Center (only half was applied), margin plus padding when Center did not
        // fit, the per-gap value for Justify, or the line width when no branch changed it.
        if (box.Id == 1000 && textStyle.TextAlign != TextAlignKind.Left && ((ListItemElement)(object)box).StyleElement != null)
        {
            ((ListItemElement)(object)box).StyleElement.AlignX = offset;
        }
    }

    /// <summary>
    /// Draws the line's elements from left to right at left + indent + a running offsetX, choosing
    /// each element's y by its id, after resolving vertical alignment.
    /// </summary>
    internal void DrawElements(ContentWriter writer, Length2 left, Length2 top)
    {
        ResolveVerticalAlign();
        Length2 offsetX = Length2.Zero;
        ElementNode node = null;
        if (Elements != null)
        {
            node = Elements.Head;
        }
        int columnIndex = 0;
        Length2 extraLineHeight = Length2.Zero;
        // Text gets half of the excess of adjustable over default line height above it.
        if (AdjustableLineHeight > DefaultLineHeight)
        {
            extraLineHeight = AdjustableLineHeight - DefaultLineHeight;
        }
        Length2 spanSpacing = Length2.Zero;
        if (adjustTableDisplay != Length2.Zero)
        {
            // An AdjustTableDisplay of 30 with a tallest element of 20 becomes 10, and Y moves
            // down 10. Inline tables are then drawn at top + Y - 10, which is the old Y. Both
            // fields keep these new values.
            adjustTableDisplay = adjustTableDisplay - GetMaxElementHeight();
            Y = Y + adjustTableDisplay;
        }
        while (node != null && node.Element != null)
        {
            // Elements flagged as not to be drawn are skipped without advancing offsetX.
            if (node.Element.IsContainsPositionNoNeedToDraw)
            {
                node = node.Next;
                continue;
            }
            if (formElementBaseLineY != Length2.Zero)
            {
                node.Element.FormElementBaseLine = formElementBaseLineY;
            }
            switch (node.Element.Id)
            {
                case 33:
                case 431:
                case 687:
                case 879:
                case 1967:
                case 2585:
                case 2595:
                case 2613:
                case 3119:
                case 3375:
                case 3567:
                case 34721:
                case 95221:
                case 5629554:
                case 46574465:
                case 141185593:
                case 142298369:
                case 594666565:
                    if (node.Element.IsBlockElement)
                    {
                        // Each listed block element halves the adjustable line height again and
                        // stores the result in Height as well, so drawing changes the line's size
                        // fields.
                        height = adjustableLineHeight = adjustableLineHeight / 2;
                        // The block is drawn at the line's Y, added to top unless
                        // NewYFromAvaialableWidth is set, and top keeps that value for the
                        // elements after it.
                        top = ((!NewYFromAvaialableWidth) ? top + Y : Y);
                        node.Element.Draw2(writer, left + indent, top);
                    }
                    else
                    {
                        node.Element.Draw2(writer, left + indent + offsetX, top + Y);
                    }
                    break;
                case 1201:
                    // Id 1201 elements are drawn at the bottom of the line.
                    node.Element.Draw2(writer, left + indent, top + Y + Height);
                    break;
                case 1000:
                    node.Element.Draw2(writer, left + indent + offsetX, top + Y);
                    break;
                case 46415:
                    if (!Visibility)
                    {
                        break;
                    }
                    // On hidden lines id 46415 elements are skipped but still advance offsetX.
                    // They are drawn from the line baseline less their adjustment: top 100, Y 20,
                    // Ascender 14 and adjustment 4 give 130.
                    node.Element.Draw2(writer, left + offsetX + indent, top + Y + Ascender - node.Element.VerticalAlignAdjustmentValue);
                    break;
                case 100:
                case 101:
                    {
                        // ComputeTextY runs even on hidden lines, so LineLeading is still set.
                        Length2 textY = ComputeTextY(top, node.Element, extraLineHeight);
                        if (Visibility)
                        {
                            node.Element.Draw2(writer, left + offsetX + indent, textY);
                        }
                        break;
                    }
                case 3034:
                case 3418:
                    {
                        TableCellElement cell = (TableCellElement)(object)node.Element;
                        // Cells are placed by column. A cell at the expected column is drawn at
                        // once; a cell further right first adds the widths of the skipped columns,
                        // up to ColumnWidths.Count, to offsetX.
                        if (cell.ColumnIndex == columnIndex)
                        {
                            cell.Draw2(writer, left + offsetX + indent + horizontalSpacing * (columnIndex + 1), top + Y);
                            columnIndex += ((TextStyle)(object)cell.Styles).ColSpan;
                            // A span of 3 columns with spacing 2 gives a spanSpacing of 4, which
                            // is subtracted from the offsetX advance below. It stays in force for
                            // later elements until another cell changes it.
                            spanSpacing = (Length2)((((TextStyle)(object)cell.Styles).ColSpan - 1) * (float)(double)horizontalSpacing);
                        }
                        else if (cell != null && cell.ColumnWidths != null)
                        {
                            int i;
                            for (i = columnIndex; i < cell.ColumnIndex && i < cell.ColumnWidths.Count; i++)
                            {
                                offsetX = offsetX + (Length2)cell.ColumnWidths[i];
                            }
                            cell.Draw2(writer, left + offsetX + indent + horizontalSpacing * (cell.ColumnIndex + 1), top + Y);
                            columnIndex = cell.ColumnIndex + ((TextStyle)(object)cell.Styles).ColSpan;
                            spanSpacing = (Length2)((((TextStyle)(object)cell.Styles).ColSpan - 1) * (float)(double)horizontalSpacing);
                        }
                        // AlignX records the cell's x within the line, without left.
                        cell.AlignX = offsetX + indent + horizontalSpacing * (cell.ColumnIndex + 1);
                        break;
                    }
                case 86147604:
                    // Id 86147604 elements are shifted so their ascender meets the line's: a line
                    // ascender of 14 and an element ascender of 10 put the element 4 below the
                    // line top.
                    node.Element.Draw2(writer, left + offsetX + indent, top + Y + Ascender - node.Element.Ascender);
                    break;
                // This element receives the line height before drawing and advances offsetX by its
                // styled width, or by zero if it has none.
                case 86163053:
                    ((EmbeddedObjectElement)(object)node.Element).LineHeight = height;
                    node.Element.Draw2(writer, left + offsetX + indent, top + Y);
                    break;
                // Id 102 elements are not drawn but still advance offsetX.
                case 102:
                    break;
                default:
                    if (node.Element.Id == 144937050 && node.Element.BoxStyles.Display == DisplayKind.InlineTable)
                    {
                        node.Element.Draw2(writer, left + offsetX + indent, top + Y - adjustTableDisplay);
                    }
                    else
                    {
                        node.Element.Draw2(writer, left + offsetX + indent, top + Y);
                    }
                    break;
            }
            if (node.Element.Id == 86163053)
            {
                offsetX = offsetX + ((node.Element.BoxStyles.Width ?? Length2.Zero) - spanSpacing);
            }
            else
            {
                offsetX = offsetX + (node.Element.Width - spanSpacing);
            }
            // After an inline box that wrapped, the line goes on from the end of its last line.
            LayoutLine wrappedLine = node.Element is BoxLayoutElement ? ((BoxLayoutElement)node.Element).WrappedLastLine : null;
            if (wrappedLine != null)
            {
                offsetX = wrappedLine.Width;
                top = top + node.Element.Height - wrappedLine.Height;
            }
            node = node.Next;
        }
    }

    /// <summary>
    /// Walks the line like DrawElements but renders into structureElement and relations and honours
    /// position: relative and absolute elements set left and top themselves. Whether text gets a
    /// text tag, and its baseline shift, are decided once from the first element.
    /// </summary>
    internal void DrawElementsWithPosition(ContentWriter writer, Length2 left, Length2 top, StructureElement structureElement, ref List<RelationEntry> relations)
    {
        ResolveVerticalAlign();
        Length2 offsetX = Length2.Zero;
        Length2 positionX = Length2.Zero;
        Length2 positionY = Length2.Zero;
        bool isPositioned = false;
        ElementNode node = null;
        if (Elements != null)
        {
            node = Elements.Head;
        }
        int columnIndex = 0;
        Length2 extraLineHeight = Length2.Zero;
        if (AdjustableLineHeight > DefaultLineHeight)
        {
            extraLineHeight = AdjustableLineHeight - DefaultLineHeight;
        }
        Length2 spanSpacing = Length2.Zero;
        if (adjustTableDisplay != Length2.Zero)
        {
            adjustTableDisplay = adjustTableDisplay - GetMaxElementHeight();
            Y = Y + adjustTableDisplay;
        }
        bool needTextTag = false;
        float baselineShift = 0f;
        // Decided from the first element only, unless its parent has id 1. Decorated text, a
        // parent that needs a span tag, or a parent of id 137440 or 235744 (which also supplies
        // baselineShift) turn the tag on, and the result applies to every text element rendered in
        // the line.
        if (node != null && node.Element != null && (node.Element.ParentLayoutElement == null || node.Element.ParentLayoutElement.Id != 1))
        {
            if (node.Element.Id == 100 || node.Element.Id == 101)
            {
                if (node.Element.Styles is TextStyle)
                {
                    TextDecorationKind[] textDecoration = ((TextStyle)node.Element.Styles).TextDecoration;
                    foreach (TextDecorationKind decoration in textDecoration)
                    {
                        if (decoration != TextDecorationKind.None)
                        {
                            needTextTag = true;
                            break;
                        }
                    }
                }
            }
            if (node.Element.ParentLayoutElement != null)
            {
                if (node.Element.ParentLayoutElement.NeedSpantag)
                {
                    if (node.Element.Id == 100 || node.Element.Id == 101)
                    {
                        needTextTag = true;
                    }
                    else
                    {
                        node.Element.NeedSpantag = true;
                    }
                }
                if (node.Element.Id == 100 || node.Element.Id == 101)
                {
                    if (node.Element.ParentLayoutElement.Id == 137440)
                    {
                        needTextTag = true;
                        baselineShift = ((ParagraphElement5)node.Element.ParentLayoutElement).BaselineShift;
                    }
                    else if (node.Element.ParentLayoutElement.Id == 235744)
                    {
                        needTextTag = true;
                        baselineShift = ((BaselineShiftElement)node.Element.ParentLayoutElement).BaselineShift;
                    }
                }
            }
        }
        while (node != null && node.Element != null)
        {
            positionX = Length2.Zero;
            positionY = Length2.Zero;
            // isFromCurrentParent selects whether ComputePositionY adds its offset to the start or
            // replaces the start.
            bool isFromCurrentParent = node.Element.IsFromCurrentParent;
            bool notFromCurrentParent = !isFromCurrentParent;
            Length2 leftOffset;
            Length2 topOffset;
            switch (node.Element.BoxStyles.Position)
            {
                case PositionKind.Relative:
                    {
                        // Relative: bottom and right are first turned into a negated top and left.
                        // The element is placed at the parent's X and Y plus its own X (and Y for
                        // blocks) plus the offsets; when left is set and a border is given, the
                        // left width less the margin is added as well.
                        offsetX = Length2.Zero;
                        isPositioned = true;
                        ConvertOppositeOffsets(node.Element);
                        leftOffset = ((!node.Element.BoxStyles.Left.HasValue) ? Length2.Zero : node.Element.BoxStyles.Left.Value);
                        topOffset = ((!node.Element.BoxStyles.Top.HasValue) ? Length2.Zero : node.Element.BoxStyles.Top.Value);
                        if (node.Element.ParentLayoutElement != null)
                        {
                            positionX = node.Element.ParentLayoutElement.X;
                            positionY = node.Element.ParentLayoutElement.Y;
                        }
                        BoxStyle boxStyles = node.Element.BoxStyles;
                        if (boxStyles.Left.HasValue && boxStyles.BorderGiven)
                        {
                            positionX = positionX + (boxStyles.LeftWidth - boxStyles.Margin.Left);
                        }
                        positionX = positionX + (node.Element.X + leftOffset);
                        if (node.Element.IsBlockElement)
                        {
                            positionY = positionY + (node.Element.Y + topOffset);
                        }
                        else
                        {
                            positionY = positionY + topOffset;
                        }
                        // left and top are replaced and never restored, so elements after this one
                        // in the line are placed relative to it, and offsetX restarts at zero.
                        top = positionY;
                        left = positionX;
                        break;
                    }
                case PositionKind.Absolute:
                    switch (node.Element.BoxStyles.PositionOffset)
                    {
                        // Absolute with Horizontal or Vertical offsets: start from the parent's X
                        // and Y plus its left and top border (when their style is non-zero) and
                        // padding, and its left width less margin when it has a left value, then
                        // add the element's own offsets.
                        case PositionedOffsets.Horizontal:
                        case PositionedOffsets.Vertical:
                            offsetX = Length2.Zero;
                            isPositioned = true;
                            positionX = positionX + node.Element.ParentLayoutElement.X;
                            positionY = positionY + node.Element.ParentLayoutElement.Y;
                            if (node.Element.ParentLayoutElement != null)
                            {
                                BoxStyle parentStyles = node.Element.ParentLayoutElement.BoxStyles;
                                if (parentStyles.Border.LeftStyle != 0)
                                {
                                    positionX = positionX + parentStyles.Border.LeftWidth;
                                }
                                positionX = positionX + parentStyles.Padding.Left;
                                Length2? parentLeft = parentStyles.Left;
                                if (parentLeft.HasValue)
                                {
                                    positionX = positionX + (parentStyles.LeftWidth - parentStyles.Margin.Left);
                                }
                                if (parentStyles.Border.TopStyle != 0)
                                {
                                    positionY = positionY + parentStyles.Border.TopWidth;
                                }
                                positionY = positionY + parentStyles.Padding.Top;
                            }
                            positionX = ComputePositionX(node.Element, positionX, true);
                            if (notFromCurrentParent)
                            {
                                positionY = ComputePositionY(node.Element, positionY, notFromCurrentParent);
                            }
                            else
                            {
                                positionY = positionY + ComputePositionY(node.Element, positionY, notFromCurrentParent);
                            }
                            break;
                        // Other absolute offsets: x is the offset alone. y is the offset plus the
                        // element's Y and height for id 46415, or plus the parent's Y and the
                        // element's Y for other elements.
                        default:
                            isPositioned = true;
                            positionX = positionX + ComputePositionX(node.Element, positionX, false);
                            positionY = positionY + ComputePositionY(node.Element, positionY, notFromCurrentParent);
                            if (node.Element.Id == 46415)
                            {
                                positionY = positionY + (node.Element.Y + node.Element.Height);
                            }
                            else
                            {
                                positionY = positionY + (node.Element.ParentLayoutElement.Y + node.Element.Y);
                            }
                            break;
                    }
                    top = positionY;
                    left = positionX;
                    break;
            }
            if (formElementBaseLineY != Length2.Zero)
            {
                node.Element.FormElementBaseLine = formElementBaseLineY;
            }
            // Children of an id 235744 or 137440 parent, or of a parent that needs a span tag, get
            // one too.
            if (node.Element.ParentLayoutElement != null && (node.Element.ParentLayoutElement.Id == 235744 || node.Element.ParentLayoutElement.Id == 137440 || node.Element.ParentLayoutElement.NeedSpantag))
            {
                node.Element.NeedSpantag = true;
            }
            switch (node.Element.Id)
            {
                case 33:
                case 431:
                case 687:
                case 879:
                case 2585:
                case 2595:
                case 2613:
                case 3119:
                case 3375:
                case 3567:
                case 34721:
                case 95221:
                case 5629554:
                case 46574465:
                case 141185593:
                case 142298369:
                case 594666565:
                    if (node.Element.IsBlockElement)
                    {
                        // A block with one of these ids ends the current paragraph wrapper, so
                        // text after it starts a new one.
                        directHtmlStructureElementParent = null;
                        height = adjustableLineHeight = adjustableLineHeight / 2;
                        // isPositioned keeps the positioned top as it is instead of adding Y
                        // again.
                        if (!isPositioned)
                        {
                            top = ((!NewYFromAvaialableWidth) ? top + Y : Y);
                        }
                        node.Element.Render(writer, left + indent, top, structureElement, ref relations);
                    }
                    else
                    {
                        node.Element.Render(writer, left + indent + offsetX, top + Y, structureElement, ref relations);
                    }
                    break;
                // Id 1967 follows the same rules as the group above but does not end the paragraph
                // wrapper.
                case 1967:
                    if (node.Element.IsBlockElement)
                    {
                        height = adjustableLineHeight = adjustableLineHeight / 2;
                        if (!isPositioned)
                        {
                            top = ((!NewYFromAvaialableWidth) ? top + Y : Y);
                        }
                        node.Element.Render(writer, left + indent, top, structureElement, ref relations);
                    }
                    else
                    {
                        node.Element.Render(writer, left + indent + offsetX, top + Y, structureElement, ref relations);
                    }
                    break;
                // Id 1201 is drawn with Draw2 and is not rendered into the structure tree.
                case 1201:
                    node.Element.Draw2(writer, left + indent, top + Y + Height);
                    break;
                case 1000:
                    node.Element.Render(writer, left + indent + offsetX, top + Y, structureElement, ref relations);
                    break;
                case 46415:
                    if (!Visibility)
                    {
                        break;
                    }
                    node.Element.Render(writer, left + offsetX + indent, top + Y + Ascender - node.Element.VerticalAlignAdjustmentValue, structureElement, ref relations);
                    break;
                case 100:
                case 101:
                    {
                        Length2 textY = ComputeTextY(top, node.Element, extraLineHeight);
                        if (Visibility)
                        {
                            // DrawOrder increases once for each visible text element rendered.
                            writer.DocumentWriter.DrawOrder++;
                            // Text directly under an Html structure element is wrapped in one
                            // Paragraph element per run. structureElement is replaced for the rest
                            // of the line, so later elements render under that paragraph.
                            if (structureElement.TagType == StructureTagType.Html)
                            {
                                if (directHtmlStructureElementParent == null)
                                {
                                    directHtmlStructureElementParent = new StructureElement(StructureTagType.Paragraph, true);
                                    directHtmlStructureElementParent.Parent = structureElement;
                                }
                                structureElement = directHtmlStructureElementParent;
                            }
                            else
                            {
                                directHtmlStructureElementParent = null;
                            }
                            node.Element.Render(writer, left + offsetX + indent, textY, structureElement, needTextTag, baselineShift);
                        }
                        break;
                    }
                case 3034:
                case 3418:
                    {
                        TableCellElement cell = (TableCellElement)(object)node.Element;
                        if (cell.ColumnIndex == columnIndex)
                        {
                            cell.Render(writer, left + offsetX + indent + horizontalSpacing * (columnIndex + 1), top + Y, structureElement, ref relations);
                            columnIndex += ((TextStyle)(object)cell.Styles).ColSpan;
                            spanSpacing = (Length2)((((TextStyle)(object)cell.Styles).ColSpan - 1) * (float)(double)horizontalSpacing);
                        }
                        else if (cell != null && cell.ColumnWidths != null)
                        {
                            int i;
                            for (i = columnIndex; i < cell.ColumnIndex && i < cell.ColumnWidths.Count; i++)
                            {
                                offsetX = offsetX + (Length2)cell.ColumnWidths[i];
                            }
                            cell.Render(writer, left + offsetX + indent + horizontalSpacing * (cell.ColumnIndex + 1), top + Y, structureElement, ref relations);
                            columnIndex = cell.ColumnIndex + ((TextStyle)(object)cell.Styles).ColSpan;
                            spanSpacing = (Length2)((((TextStyle)(object)cell.Styles).ColSpan - 1) * (float)(double)horizontalSpacing);
                        }
                        cell.AlignX = offsetX + indent + horizontalSpacing * (cell.ColumnIndex + 1);
                        break;
                    }
                case 86147604:
                    node.Element.Render(writer, left + offsetX + indent, top + Y + Ascender - node.Element.Ascender, structureElement, ref relations);
                    break;
                case 86163053:
                    ((EmbeddedObjectElement)(object)node.Element).LineHeight = height;
                    node.Element.Render(writer, left + offsetX + indent, top + Y, structureElement, ref relations);
                    break;
                case 102:
                    break;
                default:
                    if (node.Element.Id == 144937050 && node.Element.BoxStyles.Display == DisplayKind.InlineTable)
                    {
                        node.Element.Render(writer, left + offsetX + indent, top + Y - adjustTableDisplay, structureElement, ref relations);
                    }
                    else
                    {
                        node.Element.Render(writer, left + offsetX + indent, top + Y, structureElement, ref relations);
                    }
                    break;
            }
            // Absolutely positioned elements do not advance offsetX, and the wrapped-line
            // continuation is skipped for them.
            if (node.Element.BoxStyles.Position != PositionKind.Absolute)
            {
                if (node.Element.Id == 86163053)
                {
                    offsetX = offsetX + ((node.Element.BoxStyles.Width ?? Length2.Zero) - spanSpacing);
                }
                else
                {
                    offsetX = offsetX + (node.Element.Width - spanSpacing);
                }
                LayoutLine wrappedLine = node.Element is BoxLayoutElement ? ((BoxLayoutElement)node.Element).WrappedLastLine : null;
                if (wrappedLine != null)
                {
                    offsetX = wrappedLine.Width;
                    top = top + node.Element.Height - wrappedLine.Height;
                }
            }
            node = node.Next;
            // isPositioned applies to one element only.
            isPositioned = false;
        }
    }

    /// <summary>
    /// Rewrites bottom as a negated top and right as a negated left in the element's BoxStyles, so
    /// bottom 10 becomes top -10. The style object keeps the change, and any earlier top or left is
    /// overwritten.
    /// </summary>
    private void ConvertOppositeOffsets(LayoutElement element)
    {
        Length2? bottom = element.BoxStyles.Bottom;
        if (bottom.HasValue)
        {
            BoxStyle boxStyles = element.BoxStyles;
            bottom = element.BoxStyles.Bottom;
            Length2? top = (bottom.HasValue ? new Length2?(-bottom.GetValueOrDefault()) : ((Length2?)null));
            boxStyles.Top = top;
        }
        bottom = element.BoxStyles.Right;
        if (bottom.HasValue)
        {
            BoxStyle boxStyles2 = element.BoxStyles;
            bottom = element.BoxStyles.Right;
            Length2? left = (bottom.HasValue ? new Length2?(-bottom.GetValueOrDefault()) : ((Length2?)null));
            boxStyles2.Left = left;
        }
    }

    /// <summary>
    /// Horizontal offset taken from left (converted against the parent width) or from right
    /// (converted against ActualPageWidth). With accumulate the offset is added to position;
    /// otherwise it replaces it.
    /// </summary>
    private Length2 ComputePositionX(LayoutElement element, Length2 position, bool accumulate)
    {
        Length2 offset = Length2.Zero;
        BoxStyle boxStyles = element.BoxStyles;
        Length2 parentWidth = element.ParentLayoutElement.Width;
        if (boxStyles.Left.HasValue)
        {
            offset = UnitResolver.ConvertToPoints((float)(double)boxStyles.Left.Value, (float)(double)parentWidth, boxStyles.LeftMetricType);
        }
        else if (boxStyles.Right.HasValue)
        {
            // Right is measured from the parent's right edge: a parent of 400, an element of 100
            // and a right value converting to 20 give 280.
            offset = parentWidth - (element.Width + UnitResolver.ConvertToPoints((float)(double)boxStyles.Right.Value, (float)(double)element.ActualPageWidth, boxStyles.RightMetricType));
        }
        if (accumulate)
        {
            position = position + offset;
        }
        else
        {
            position = offset;
        }
        return position;
    }

    /// <summary>
    /// Vertical counterpart: top converts against the parent height, and bottom measures up from
    /// the parent's bottom edge.
    /// </summary>
    private Length2 ComputePositionY(LayoutElement element, Length2 position, bool accumulate)
    {
        Length2 offset = Length2.Zero;
        BoxStyle boxStyles = element.BoxStyles;
        Length2 parentHeight = element.ParentLayoutElement.Height;
        if (boxStyles.Top.HasValue)
        {
            offset = UnitResolver.ConvertToPoints((float)(double)boxStyles.Top.Value, (float)(double)parentHeight, boxStyles.TopMetricType);
        }
        else if (boxStyles.Bottom.HasValue)
        {
            // For an id 11228793 parent, bottom is measured against ActualPageHeight: a height of
            // 600, an element of 50 and a bottom converting to 10 give 540.
            if (element.ParentLayoutElement.Id == 11228793)
            {
                parentHeight = element.ParentLayoutElement.ActualPageHeight;
            }
            else
            {
                parentHeight = element.ParentLayoutElement.Height;
            }
            offset = parentHeight - (element.Height + UnitResolver.ConvertToPoints((float)(double)boxStyles.Bottom.Value, (float)(double)parentHeight, boxStyles.BottomMetricType));
        }
        if (accumulate)
        {
            position = position + offset;
        }
        else
        {
            position = offset;
        }
        return position;
    }

    /// <summary>
    /// Reads the page-break settings from a block first element; otherwise the ref values keep what
    /// the caller passed in.
    /// </summary>
    internal void GetPageBreakStyles(ref PageBreakKind pageBreakBefore, ref PageBreakKind pageBreakAfter)
    {
        if (Elements != null)
        {
            ElementNode head = Elements.Head;
            if (head != null && head.Element != null && head.Element.IsBlockElement)
            {
                pageBreakBefore = ((TextStyle)head.Element.Styles).PageBreakBefore;
                pageBreakAfter = ((TextStyle)head.Element.Styles).PageBreakAfter;
            }
        }
    }

    /// <summary>
    /// Resets page-break-before on the first block element's style to Auto; the change is made on
    /// the style object itself.
    /// </summary>
    internal void SetPageBreakBefore()
    {
        if (Elements != null)
        {
            ElementNode head = Elements.Head;
            if (head != null && head.Element != null && head.Element.IsBlockElement)
            {
                ((TextStyle)head.Element.Styles).PageBreakBefore = PageBreakKind.Auto;
            }
        }
    }

    /// <summary>
    /// The same reset for page-break-after.
    /// </summary>
    internal void SetPageBreakAfter()
    {
        if (Elements != null)
        {
            ElementNode head = Elements.Head;
            if (head != null && head.Element != null && head.Element.IsBlockElement)
            {
                ((TextStyle)head.Element.Styles).PageBreakAfter = PageBreakKind.Auto;
            }
        }
    }

    /// <summary>
    /// Places the line below PreviousLine, stores the result in Y and returns it. collapsedMargin
    /// reports the margin used where one applies, and defaultY is the fallback when no rule gives a
    /// position.
    /// </summary>
    internal Length2 ComputeLineY(Length2 defaultY, ref Length2 collapsedMargin)
    {
        Length2 margin = Length2.Zero;
        Length2 lineY = Length2.Zero;
        bool previousIsBlockDisplay = false;
        bool isBlockDisplay = false;
        bool resolved = false;
        // A line counts as block-like when its first element's Display is Block.
        if (previousLine.Elements != null)
        {
            ElementNode head = previousLine.Elements.Head;
            if (head != null && head.Element != null)
            {
                BoxStyle boxStyles = head.Element.BoxStyles;
                if (boxStyles.Display.HasValue && boxStyles.Display == DisplayKind.Block)
                {
                    previousIsBlockDisplay = true;
                }
            }
        }
        if (Elements != null)
        {
            ElementNode head = Elements.Head;
            if (head != null && head.Element != null)
            {
                BoxStyle boxStyles2 = head.Element.BoxStyles;
                if (boxStyles2.Display.HasValue && boxStyles2.Display == DisplayKind.Block)
                {
                    isBlockDisplay = true;
                }
            }
        }
        // Between block lines, or when either head displays as block, the gap is the collapsed
        // margin: a previous Y of 100, height 40 and margin 20 give 160.
        if ((previousLine.IsContainBlockElement && IsContainBlockElement) | previousIsBlockDisplay | isBlockDisplay)
        {
            if (elements != null)
            {
                margin = GetCollapsedMargin();
                collapsedMargin = margin;
                if (previousLine.UpdatedVAlign)
                {
                    lineY = lineY + previousLine.AdjustedVAlignValue;
                }
                resolved = true;
            }
            else
            {
                if (margin == Length2.Zero)
                {
                    lineY = defaultY;
                }
                collapsedMargin = margin;
            }
            lineY = previousLine.Y + margin;
            // A previous line with zero height but a positive ClearY contributes its ClearY
            // instead of its height.
            lineY = ((previousLine.Height == Length2.Zero && previousLine.ClearY > Length2.Zero) ? lineY + previousLine.ClearY : lineY + previousLine.Height);
            resolved = true;
        }
        else if (hasFloatElement)
        {
            // Float lines: a single element takes defaultY. Otherwise the collapsed margin is
            // reported, and lineY still ends as defaultY when defaultY is positive, because the
            // check at the end sees a zero.
            if (elements != null)
            {
                if (elements.ElementCount == 1)
                {
                    lineY = defaultY;
                }
                else
                {
                    margin = GetFloatCollapsedMargin();
                    if (margin == Length2.Zero)
                    {
                        lineY = defaultY;
                    }
                    collapsedMargin = margin;
                }
            }
        }
        else if (elements != null && elements.Head.Element.IsBlockElement)
        {
            // A block head that is neither relative nor absolute sits below the previous line by
            // its own top-margin space, which is also reported.
            if (elements.Head.Element.BoxStyles.Position != PositionKind.Absolute && elements.Head.Element.BoxStyles.Position != PositionKind.Relative)
            {
                collapsedMargin = GetTopMarginSpace();
                lineY = previousLine.Y + previousLine.Height + collapsedMargin;
                resolved = true;
            }
            else
            {
                // A relative head reports the margin too. An absolute head gets the same y but
                // leaves collapsedMargin as it was passed.
                if (elements.Head.Element.BoxStyles.Position == PositionKind.Relative)
                {
                    collapsedMargin = GetTopMarginSpace();
                }
                lineY = previousLine.Y + previousLine.Height + GetTopMarginSpace();
                resolved = true;
            }
        }
        else if (previousLine.height != Length2.Zero)
        {
            // Inline content after a line with height: the previous Y + Height +
            // AdjustedVAlignValue, plus the previous line's bottom margin space when it has a
            // first element.
            if (previousLine.elements != null && previousLine.elements.Head.Element != null)
            {
                lineY = previousLine.Y + previousLine.Height + previousLine.AdjustedVAlignValue + previousLine.GetBottomMarginSpace();
                collapsedMargin = previousLine.GetBottomMarginSpace();
            }
            else
            {
                lineY = previousLine.Y + previousLine.Height + previousLine.AdjustedVAlignValue;
            }
            resolved = true;
        }
        else
        {
            lineY = defaultY;
        }
        // An unresolved zero falls back to a positive defaultY.
        if (!resolved && lineY == Length2.Zero && defaultY > lineY)
        {
            lineY = defaultY;
        }
        return Y = lineY;
    }

    /// <summary>
    /// Collapses the bottom-margin range to one value: 10 and 4 give 10, -2 and -6 give -6, and 10
    /// and -4 give 6.
    /// </summary>
    internal Length2 GetBottomMarginSpace()
    {
        if (MaxBottomMargin > Length2.Zero && minBottomMargin > Length2.Zero)
        {
            return MaxBottomMargin;
        }
        if (maxBottomMargin < Length2.Zero && minBottomMargin < Length2.Zero)
        {
            return minBottomMargin;
        }
        return MaxBottomMargin + minBottomMargin;
    }

    /// <summary>
    /// The same rule for the top range; ComputeLineY uses it for block heads.
    /// </summary>
    internal Length2 GetTopMarginSpace()
    {
        if (maxTopMargin > Length2.Zero && minTopMargin > Length2.Zero)
        {
            return maxTopMargin;
        }
        if (maxTopMargin < Length2.Zero && minTopMargin < Length2.Zero)
        {
            return minTopMargin;
        }
        return maxTopMargin + minTopMargin;
    }

    /// <summary>
    /// Copies the element list through Copy, plus the margins and flags. Geometry, PreviousLine,
    /// Index, metrics and alignment state are not copied, so the clone starts with the field
    /// defaults (Index -1, Visibility true).
    /// </summary>
    internal LayoutLine Clone()
    {
        return new LayoutLine
        {
            Elements = ((elements != null) ? elements.Copy() : null),
            IsContainBlockElement = isContainBlockElement,
            MaxTopMargin = maxTopMargin,
            MinTopMargin = minTopMargin,
            MaxBottomMargin = maxBottomMargin,
            minBottomMargin = minBottomMargin,
            IsCollapseDone = isCollapseDone,
            MarginTopNeedToResolve = marginTopNeedToResolve,
            MarginBottomNeedToResolve = marginBottomNeedToResolve,
            IsContainPositionElement = isContainPositionElement,
            IsContainsRelativeSplit = IsContainsRelativeSplit
        };
    }
}
