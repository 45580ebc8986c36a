/*
 * Serves as the abstract base for layout elements, holding geometry, font metrics, counts, float
 * and position bounding managers, table, marquee and tagging state that layout passes read and
 * write, nearly all as plain fields behind get/set properties. Subclasses must supply Styles, Id,
 * Split and Draw2, and may override virtual hooks whose base versions do nothing, return a stored
 * value or return null. Only two accessors add logic: BoxStyles creates a default on first read,
 * and ParentLayoutElement copies the parent's center-alignment flag. A few read-only properties
 * wrap private fields this class never assigns, so they always report their initial values.
 */
namespace Layout
{
    internal abstract class LayoutElement
    {
        private int length;
        private bool isIgnoreTopMargin;
        private int lineCount;
        /// <summary>
        /// Stays null until BoxStyles is first read or assigned.
        /// </summary>
        private BoxStyle boxStyles;
        private TableStyleSet tableStyles; 
        private bool isSplittedElement;
        private bool isOwnStyle;
        private bool isFloatEnable;
        private int paragraphCount;
        /// <summary>
        /// Read only by the base IsBlockElement; subclasses that override that property keep their
        /// own flag and leave this one unused by them.
        /// </summary>
        private bool isBlockElement;
        private bool isEndsWithBreak;
        private bool forcedOverflow;
        private bool isNeedsToQuery;
        private bool isClearNeedsToConsider;
        private bool isContainsPreText;
        private int nonBreakableElementLength;
        private bool startWithSpace;
        private bool endWithSpace;
        private bool emptyElement;
        /// <summary>
        /// Stays null until ColumnWidths is assigned; no default table is created.
        /// </summary>
        private System.Collections.Hashtable columnWidths;
        private int rowIndex;
        private LayoutElement parentLayoutElement;
        private int parentLevelRowIndex;
        /// <summary>
        /// Nullable so that an absent inherited line height stays distinct from a height of zero.
        /// </summary>
        private System.Nullable<Units.Length2> parentLineHeight;
        private bool isLineHeightNumber;
        private bool ownLineHeightStyle;
        private bool isNested;
        private int index;
        private bool ownFontSize;
        private int wordCount;
        private bool removeStyleElementInOverFlow;
        private bool marqueeEnable;
        private bool marqueeDirection;
        private int indexValueForTd;
        private bool indexVariableForTd;
        /// <summary>
        /// Unlike ownPositionBoundingElement, no instance is created here, so it stays null until
        /// OwnBoundingStructure is assigned.
        /// </summary>
        private FloatLayoutManager ownBoundingStructure;
        private int parentElementIndex;
        private bool isLabelTextContent;
        private bool islineContentInputItem;
        private bool isCenterAligned;
        private int nestedLevel;
        private bool needSpanTag;
        private bool isVerticalYCalculated;
        private bool previousElementEndWithSpace;
        private bool superScriptEnable;
        private bool subScriptEnable;
        private int tagParentHashName;
        private bool isHaveTableParent;
        /// <summary>
        /// Private and never assigned in this class, so IsFloatNewYAssigned always returns false.
        /// </summary>
        private bool isFloatNewYAssigned;
        private bool leftMargin;
        private bool rightMargin;
        private bool bothMargin;
        /// <summary>
        /// These two managers also start null; only ownPositionBoundingElement gets a default
        /// instance.
        /// </summary>
        private FloatLayoutManager parentBoundingElement;
        private FloatLayoutManager positionBoundingElement;
        private bool isInFlowElement;
        private bool isInFlowElementHolder;
        private bool isContainsPositionNoNeedToDraw;

        /// <summary>
        /// Every length field from here down starts at Units.Length2.Zero unless a different
        /// initializer is shown.
        /// </summary>
        private Units.Length2 x = Units.Length2.Zero;
        private Units.Length2 y = Units.Length2.Zero;
        private Units.Length2 width = Units.Length2.Zero;
        private Units.Length2 height = Units.Length2.Zero;
        private Units.Length2 maxAscender = Units.Length2.Zero;
        private Units.Length2 maxDescender = Units.Length2.Zero;
        private Units.Length2 ascender = Units.Length2.Zero;
        private Units.Length2 descender = Units.Length2.Zero;
        private Units.Length2 lineGap = Units.Length2.Zero;
        private Units.Length2 maximumWidth = Units.Length2.Zero;
        private Units.Length2 letterSpace = Units.Length2.Zero;
        private Units.Length2 wordSpace = Units.Length2.Zero;
        private Units.Length2 boundedWidth = Units.Length2.Zero;
        private Units.Length2 boundedY = Units.Length2.Zero;
        private Units.Length2 boundX = Units.Length2.Zero;
        private Units.Length2 rightBoundingWidth = Units.Length2.Zero;
        private Units.Length2 maximumHeight = Units.Length2.Zero;
        /// <summary>
        /// Starts true, so IsHeightFit reports a fit until something clears it.
        /// </summary>
        private bool isHeightFit = true;
        /// <summary>
        /// Starts true and has no setter in this class, so the base IsNonRepleacedElement always
        /// returns true.
        /// </summary>
        private bool isNonRepleacedElement = true;
        /// <summary>
        /// Private and never assigned in this class, so RemainingHeight always returns Zero.
        /// </summary>
        private Units.Length2 remainingHeight = Units.Length2.Zero;
        private Units.Length2 inlineStartLineWidth = Units.Length2.Zero;
        private Units.Length2 maximumContentWidth = Units.Length2.Zero;
        private Units.Length2 maxNonBreakableContentWidth = Units.Length2.Zero;
        private Units.Length2 firstWordWidth = Units.Length2.Zero;
        private Units.Length2 defaultLineHeight = Units.Length2.Zero;
        private Units.Length2 assignedAdjustableLineHeight = Units.Length2.Zero;
        private Units.Length2 maxFontSize = Units.Length2.Zero;
        private Units.Length2 parentFontSize = Units.Length2.Zero;
        private Units.Length2 verticalAlignAdjustmentValue = Units.Length2.Zero;
        private Units.Length2 marqueeHeight = Units.Length2.Zero;
        private Units.Length2 marqueeDefaultHeight = Units.Length2.Zero;
        private Units.Length2 marqueeWidth = Units.Length2.Zero;
        private Units.Length2 invalidBlockElementY = Units.Length2.Zero;
        private Units.Length2 textY = Units.Length2.Zero;
        private Units.Length2 formElementBaseLine = Units.Length2.Zero;
        /// <summary>
        /// Starts at InputKind.None instead of the enum's default.
        /// </summary>
        private HtmlElements.InputKind inputElementType = HtmlElements.InputKind.None;
        private Units.Length2 alignX = Units.Length2.Zero;
        private Units.Length2 actualPageHeight = Units.Length2.Zero;
        private Units.Length2 actualPageWidth = Units.Length2.Zero;
        private Units.Length2 parentLeftBoxAreaWidth = Units.Length2.Zero;
        private Units.Length2 parentRightBoxAreaWidth = Units.Length2.Zero;
        private Units.Length2 immediateParentLeftBoxAreaWidth = Units.Length2.Zero;
        private Units.Length2 immediateParentRightBoxAreaWidth = Units.Length2.Zero;
        private Units.Length2 lastWordWidth = Units.Length2.Zero;
        private Units.Length2 inlineBoundX = Units.Length2.Zero;
        private Units.Length2 heightResidedInsideParent = Units.Length2.Zero;
        /// <summary>
        /// Private and never assigned in this class, so LineTopOffsetValue always returns Zero.
        /// </summary>
        private Units.Length2 lineTopOffsetValue = Units.Length2.Zero;
        /// <summary>
        /// Starts true, so IsFromCurrentParent is true until set otherwise.
        /// </summary>
        private bool isFromCurrentParent = true;
        /// <summary>
        /// Starts at -1 instead of 0, so a stored index of 0 can be told apart from the initial
        /// value.
        /// </summary>
        private int lineBreakingContentIndex = -1;
        private Units.Length2 superscriptCharYPosition = Units.Length2.Zero;
        private Units.Length2 superscriptCharYPositionForParent = Units.Length2.Zero;
        private Units.Length2 subscriptCharYPosition = Units.Length2.Zero;
        private Units.Length2 subscriptCharYPositionForParent = Units.Length2.Zero;
        /// <summary>
        /// Created once per element and never replaced, since ParentHierarchyList has no setter;
        /// callers change it in place.
        /// </summary>
        private System.Collections.Generic.List<int> parentHierarchyList = new System.Collections.Generic.List<int>();
        /// <summary>
        /// Starts at -1 instead of 0, like lineBreakingContentIndex.
        /// </summary>
        private int positionIdentifier = -1;
        /// <summary>
        /// Starts at None; the text elements' Render overloads add a relation entry only for None
        /// or First.
        /// </summary>
        private ResultKind relation = ResultKind.None;
        private Units.Length2 clearY = Units.Length2.Zero;
        private Units.Length2 currentLineFloatLeftMaxY = Units.Length2.Zero;
        private Units.Length2 currentLineFloatRightMaxY = Units.Length2.Zero;
        /// <summary>
        /// The only bounding manager created with the element, so OwnPositionBoundingElement is
        /// non-null until null is assigned.
        /// </summary>
        private FloatLayoutManager ownPositionBoundingElement = new FloatLayoutManager();
        private Units.Length2 relativeX = Units.Length2.Zero;
        private Units.Length2 previousElementBottomOffset = Units.Length2.Zero;

        /// <summary>
        /// Each subclass keeps its own concrete style object; both text elements cast assigned
        /// values to TextStyle.
        /// </summary>
        internal abstract StyleBase Styles { get; set; }

        /// <summary>
        /// Each subclass returns a fixed constant; the two text elements return different values.
        /// </summary>
        internal abstract int Id { get; }

        /// <summary>
        /// Position and size properties are plain stores with no checks, so any value, including a
        /// negative length, is kept as given.
        /// </summary>
        internal Units.Length2 X
        {
            get { return x; }
            set { x = value; }
        }

        internal Units.Length2 Y
        {
            get { return y; }
            set { y = value; }
        }
        internal Units.Length2 ClearY
        {
            get { return clearY; }
            set { clearY = value; }
        }

        internal Units.Length2 Width
        {
            get { return width; }
            set { width = value; }
        }

        internal Units.Length2 Height
        {
            get { return height; }
            set { height = value; }
        }

        internal Units.Length2 RelativeX
        {
            get { return relativeX; }
            set { relativeX = value; }
        }

        /// <summary>
        /// Read-only; since the field is never assigned, this is always Zero.
        /// </summary>
        internal Units.Length2 RemainingHeight
        {
            get { return remainingHeight; }
        }

        internal Units.Length2 InlineStartLineWidth
        {
            get { return inlineStartLineWidth; }
            set { inlineStartLineWidth = value; }
        }

        internal Units.Length2 ParentLeftBoxAreaWidth
        {
            get { return parentLeftBoxAreaWidth; }
            set { parentLeftBoxAreaWidth = value; }
        }

        internal Units.Length2 ParentRightBoxAreaWidth
        {
            get { return parentRightBoxAreaWidth; }
            set { parentRightBoxAreaWidth = value; }
        }

        internal Units.Length2 ImmediateParentLeftBoxAreaWidth
        {
            get { return immediateParentLeftBoxAreaWidth; }
            set { immediateParentLeftBoxAreaWidth = value; }
        }

        internal Units.Length2 ImmediateParentRightBoxAreaWidth
        {
            get { return immediateParentRightBoxAreaWidth; }
            set { immediateParentRightBoxAreaWidth = value; }
        }

        /// <summary>
        /// Font metric stores; nothing here derives MaxAscender or MaxDescender from Ascender and
        /// Descender, so each must be set on its own.
        /// </summary>
        internal Units.Length2 Ascender
        {
            get { return ascender; }
            set { ascender = value; }
        }

        internal Units.Length2 Descender
        {
            get { return descender; }
            set { descender = value; }
        }

        internal Units.Length2 MaxAscender
        {
            get { return maxAscender; }
            set { maxAscender = value; }
        }

        internal Units.Length2 MaxDescender
        {
            get { return maxDescender; }
            set { maxDescender = value; }
        }
        internal Units.Length2 LineGap
        {
            get { return lineGap; }
            set { lineGap = value; }
        }

        internal Units.Length2 InvalidBlockElementY
        {
            get { return invalidBlockElementY; }
            set { invalidBlockElementY = value; }
        }

        internal Units.Length2 DefaultLineHeight
        {
            get { return defaultLineHeight; }
            set { defaultLineHeight = value; }
        }

        internal Units.Length2 AssignedAdjustableLineHeight
        {
            get { return assignedAdjustableLineHeight; }
            set { assignedAdjustableLineHeight = value; }
        }
        internal Units.Length2 MaxFontSize
        {
            get{ return maxFontSize; }
            set{ maxFontSize = value; }
        }

        /// <summary>
        /// Counts such as Length, WordCount and NestedLevel start at 0 and take any int, negative
        /// included.
        /// </summary>
        internal int Length
        {
            get { return length; }
            set { length = value; }
        }
        internal int WordCount
        {
            get { return wordCount; }
            set { wordCount = value; }
        }
        internal int NestedLevel
        {
            get { return nestedLevel; }
            set { nestedLevel = value; }
        }

        internal Units.Length2 LetterSpace
        {
            get { return letterSpace; }
            set { letterSpace = value; }
        }

        internal Units.Length2 WordSpace
        {
            get { return wordSpace; }
            set { wordSpace = value; }
        }

        /// <summary>
        /// Three independent flags; setting BothMargin does not change LeftMargin or RightMargin.
        /// </summary>
        internal bool LeftMargin
        {
            get { return leftMargin; }
            set { leftMargin = value; }
        }
        internal bool RightMargin
        {
            get { return rightMargin; }
            set { rightMargin = value; }
        }
        internal bool BothMargin
        {
            get { return bothMargin; }
            set { bothMargin = value; }
        }
        internal Units.Length2 MaximumWidth
        {
            get { return maximumWidth; }
            set { maximumWidth = value; }
        }

        internal Units.Length2 MaximumHeight
        {
            get { return maximumHeight; }
            set { maximumHeight = value; }
        }

        internal Units.Length2 ActualPageHeight
        {
            get { return actualPageHeight; }
            set { actualPageHeight = value; }
        }

        internal Units.Length2 ActualPageWidth
        {
            get { return actualPageWidth; }
            set { actualPageWidth = value; }
        }

        internal Units.Length2 InlineBoundX
        {
            get { return inlineBoundX; }
            set { inlineBoundX = value; }
        }

        /// <summary>
        /// Reads -1 until some index is assigned.
        /// </summary>
        internal int LineBreakingContentIndex
        {
            get { return lineBreakingContentIndex; }
            set { lineBreakingContentIndex = value; }
        }

        /// <summary>
        /// Returned by reference, so anyone holding it sees later changes; the text elements' Clone
        /// does not copy it, and a clone starts with an empty list of its own.
        /// </summary>
        internal System.Collections.Generic.List<int> ParentHierarchyList
        {
            get { return parentHierarchyList; }
        }

        internal int TagParentHashName
        {
            get { return tagParentHashName; }
            set { tagParentHashName = value; }
        }
        /// <summary>
        /// Read by the text elements' Render to decide whether to add a relation entry.
        /// </summary>
        internal ResultKind Relation
        {
            get { return relation; }
            set { relation = value; }
        }

        /// <summary>
        /// Reads -1 until assigned.
        /// </summary>
        internal int PositionIdentifier
        {
            get { return positionIdentifier; }
            set { positionIdentifier = value; }
        }

        internal bool PreviousElementEndWithSpace
        {
            get { return previousElementEndWithSpace; }
            set { previousElementEndWithSpace = value; }
        }

         /// <summary>
         /// The subscript and superscript positions for this element and for its parent are four
         /// separate stores; setting one never updates another.
         /// </summary>
         internal Units.Length2 SubscriptCharYPosition
        {
            get { return subscriptCharYPosition; }
            set { subscriptCharYPosition = value; }
        }

        internal Units.Length2 SuperscriptCharYPosition
        {
            get { return superscriptCharYPosition; }
            set { superscriptCharYPosition = value; }
        }

        internal Units.Length2 SuperscriptCharYPositionForParent
        {
            get { return superscriptCharYPositionForParent; }
            set { superscriptCharYPositionForParent = value; }
        }

        internal Units.Length2 SubscriptCharYPositionForParent
        {
            get { return subscriptCharYPositionForParent; }
            set { subscriptCharYPositionForParent = value; }
        }

        internal bool SuperScriptEnable
        {
            get { return superScriptEnable; }
            set { superScriptEnable = value; }
        }

        internal bool SubScriptEnable
        {
            get { return subScriptEnable; }
            set { subScriptEnable = value; }
        }

        /// <summary>
        /// The bounding manager properties are virtual so a subclass can redirect them; the base
        /// only stores a reference and never creates, copies or clones one when assigned.
        /// </summary>
        internal virtual FloatLayoutManager ParentBoundingElement
        {
            get { return parentBoundingElement; }
            set { parentBoundingElement = value; }
        }

        internal virtual FloatLayoutManager OwnBoundingStructure
        {
            get { return ownBoundingStructure; }
            set { ownBoundingStructure = value; }
        }

        internal virtual FloatLayoutManager PositionBoundingElement
        {
            get { return positionBoundingElement; }
            set { positionBoundingElement = value; }
        }

        /// <summary>
        /// Non-null by default, unlike the other three bounding managers.
        /// </summary>
        internal virtual FloatLayoutManager OwnPositionBoundingElement
        {
            get { return ownPositionBoundingElement; }
            set { ownPositionBoundingElement = value; }
        }

        internal int LineCount
        {
            get { return lineCount; }
            set { lineCount = value; }
        }

        internal int Index
        {
            get { return index; }
            set { index = value; }
        }

        internal int ParentElementIndex
        {
            get { return parentElementIndex; }
            set { parentElementIndex = value; }
        }

        internal bool StartWithSpace
        {
            get { return startWithSpace; }
            set { startWithSpace = value; }
        }

        internal bool EndWithSpace
        {
            get { return endWithSpace; }
            set { endWithSpace = value; }
        }

        internal Units.Length2 FirstWordWidth
        {
            get { return firstWordWidth; }
            set { firstWordWidth = value; }
        }

        internal Units.Length2 LastWordWidth
        {
            get { return lastWordWidth; }
            set { lastWordWidth = value; }
        }

        internal bool EmptyElement
        {
            get { return emptyElement; }
            set { emptyElement = value; }
        }

        /// <summary>
        /// Returns null until a table is assigned, so callers must check before indexing it.
        /// </summary>
        internal System.Collections.Hashtable ColumnWidths
        {
            get { return columnWidths; }
            set { columnWidths = value; }
        }

        internal bool IsContainsPreText
        {
            get { return isContainsPreText; }
            set { isContainsPreText = value; }
        }

        internal bool RemoveStyleElementInOverFlow
        {
            get { return removeStyleElementInOverFlow; }
            set { removeStyleElementInOverFlow = value; }
        }

        internal Units.Length2 TextY
        {
            get { return textY; }
            set { textY = value; }
        }

        internal Units.Length2 FormElementBaseLine
        {
            get { return formElementBaseLine; }
            set { formElementBaseLine = value; }
        }

        internal Units.Length2 AlignX
        {
            get { return alignX; }
            set { alignX = value; }
        }

        internal Units.Length2 VerticalAlignAdjustmentValue
        {
            get { return verticalAlignAdjustmentValue; }
            set { verticalAlignAdjustmentValue = value; }
        }

        internal bool IsVerticalYCalculated
        {
            get { return isVerticalYCalculated; }
            set { isVerticalYCalculated = value; }
        }

        /// <summary>
        /// Copied onto split pieces by InlineLayoutElement.GetSplittedElement, together with
        /// MarqueeDirection.
        /// </summary>
        internal bool MarqueeEnable
        {
            get { return marqueeEnable; }
            set { marqueeEnable = value; }
        }
        internal bool MarqueeDirection
        {
            get { return marqueeDirection; }
            set { marqueeDirection = value; }
        }
        internal Units.Length2 MarqueeHeight
        {
            get { return marqueeHeight; }
            set { marqueeHeight = value; }
        }
        internal Units.Length2 MarqueeDefaultHeight
        {
            get { return marqueeDefaultHeight; }
            set { marqueeDefaultHeight = value; }
        }
        internal Units.Length2 MarqueeWidth
        {
            get { return marqueeWidth; }
            set { marqueeWidth = value; }
        }
        internal int IndexValueForTd
        {
            get { return indexValueForTd; }
            set { indexValueForTd = value; }
        }
        internal bool IndexVariableForTd
        {
            get { return indexVariableForTd; }
            set { indexVariableForTd = value; }
        }
        /// <summary>
        /// Read-only; since the field is never assigned, this is always false.
        /// </summary>
        internal bool IsFloatNewYAssigned
        {
            get { return isFloatNewYAssigned; }
        }
        internal bool IsCenterAligned
        {
            get { return isCenterAligned; }
            set { isCenterAligned = value; }
        }
        internal Units.Length2 PreviousElementBottomOffset
        {
            get { return previousElementBottomOffset; }
            set { previousElementBottomOffset = value; }
        }
        internal bool IsInFlowElementHolder
        {
            get { return isInFlowElementHolder; }
            set { isInFlowElementHolder = value; }
        }
        internal bool IsInFlowElement
        {
            get { return isInFlowElement; }
            set { isInFlowElement = value; }
        }
        internal Units.Length2 CurrentLineFloatLeftMaxY
        {
            get { return currentLineFloatLeftMaxY; }
            set { currentLineFloatLeftMaxY = value; }
        }
        internal Units.Length2 CurrentLineFloatRightMaxY
        {
            get { return currentLineFloatRightMaxY; }
            set { currentLineFloatRightMaxY = value; }
        }
        internal bool IsContainsPositionNoNeedToDraw
        {
            get { return isContainsPositionNoNeedToDraw; }
            set { isContainsPositionNoNeedToDraw = value; }
        }
        /// <summary>
        /// Each subclass decides how to fit itself into the given width and height; the text
        /// elements choose between LayoutBlockBox and LayoutWithSizing.
        /// </summary>
        internal abstract LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight);
        /// <summary>
        /// Each subclass draws itself at the given position; the text elements choose DrawBlock or
        /// DrawBox.
        /// </summary>
        internal abstract void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y);

        /// <summary>
        /// These virtual flags are plain stores in the base and all start false except IsHeightFit;
        /// subclasses may override any of them.
        /// </summary>
        internal virtual bool ForcedOverflow
        {
            get { return forcedOverflow; }
            set { forcedOverflow = value; }
        }
        internal virtual bool IsNeedsToQuery
        {
            get { return isNeedsToQuery; }
            set { isNeedsToQuery = value; }
        }
        internal virtual bool IsClearNeedsToConsider
        {
            get { return isClearNeedsToConsider; }
            set { isClearNeedsToConsider = value; }
        }
        internal virtual bool IsIgnoreTopMargin
        {
            get { return isIgnoreTopMargin; }
            set { isIgnoreTopMargin = value; }
        }
        internal virtual bool IsHeightFit
        {
            get { return isHeightFit; }
            set { isHeightFit = value; }
        }
        /// <summary>
        /// Not virtual, so every subclass shares this one stored flag.
        /// </summary>
        internal bool IsSplittedElement
        {
            get { return isSplittedElement; }
            set { isSplittedElement = value; }
        }
        internal virtual bool IsOwnStyle
        {
            get { return isOwnStyle; }
            set { isOwnStyle = value; }
        }
        internal virtual bool IsFloatEnable
        {
            get { return isFloatEnable; }
            set { isFloatEnable = value; }
        }
        internal virtual bool IsNested
        {
            get { return isNested; }
            set { isNested = value; }
        }
        /// <summary>
        /// Never returns null: the first read, or the first read after null is assigned, stores a
        /// new default BoxStyle, so even a read can change the element. Clone in the text elements
        /// relies on this when it calls BoxStyles.Clone().
        /// </summary>
        internal BoxStyle BoxStyles
        {
            get
            {
                if (boxStyles == null)
                {
                    boxStyles = new BoxStyle();
                }
                return boxStyles;
            }
            set { boxStyles = value; }
        }
        internal virtual TableStyleSet TableStyles
        {
            get { return tableStyles; }
            set { tableStyles = value; }
        }
        internal virtual int ParagraphCount
        {
            get { return paragraphCount; }
            set { paragraphCount = value; }
        }
        internal virtual Units.Length2 BoundedWidth
        {
            get { return boundedWidth; }
            set { boundedWidth = value; }
        }
        internal virtual Units.Length2 BoundedY
        {
            get { return boundedY; }
            set { boundedY = value; }
        }
        internal virtual Units.Length2 BoundX
        {
            get { return boundX; }
            set { boundX = value; }
        }
        internal virtual Units.Length2 RightBoundingWidth
        {
            get { return rightBoundingWidth; }
            set { rightBoundingWidth = value; }
        }
        /// <summary>
        /// The base version reads the base field; BlockLayoutElement2 and InlineLayoutElement
        /// override it with their own fields, defaulting to true and false.
        /// </summary>
        internal virtual bool IsBlockElement
        {
            get { return isBlockElement; }
            set { isBlockElement = value; }
        }
        /// <summary>
        /// The base has no setter and always returns true; only an override can report otherwise.
        /// </summary>
        internal virtual bool IsNonRepleacedElement
        {
            get { return isNonRepleacedElement; }
        }
        internal bool IsEndsWithBreak
        {
            get { return isEndsWithBreak; }
            set { isEndsWithBreak = value; }
        }
        internal virtual int NonBreakableElementLength
        {
            get { return nonBreakableElementLength; }
            set { nonBreakableElementLength = value; }
        }
        /// <summary>
        /// Plain store; the text elements compute it in Arrange before it is relied on.
        /// </summary>
        internal virtual Units.Length2 MaximumContentWidth
        {
            get { return maximumContentWidth; }
            set { maximumContentWidth = value; }
        }
        internal virtual Units.Length2 MaxNonBreakableContentWidth
        {
            get { return maxNonBreakableContentWidth; }
            set { maxNonBreakableContentWidth = value; }
        }
        internal virtual int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }
        /// <summary>
        /// When a non-null parent is assigned, its center-alignment flag overwrites this element's
        /// own. For example, if IsCenterAligned is set to true and a parent whose flag is false is
        /// then assigned, the element ends up false. Assigning null keeps the current flag, so set
        /// IsCenterAligned after the parent if it must differ.
        /// </summary>
        internal virtual LayoutElement ParentLayoutElement
        {
            get { return parentLayoutElement; }
            set
            {
                if (value != null)
                {
                    isCenterAligned = value.isCenterAligned;
                }
                parentLayoutElement = value;
            }
        }
        internal virtual int ParentLevelRowIndex
        {
            get { return parentLevelRowIndex; }
            set { parentLevelRowIndex = value; }
        }
        /// <summary>
        /// Returns null until set; callers must check HasValue before reading the length.
        /// </summary>
        internal virtual System.Nullable<Units.Length2> ParentLineHeight
        {
            get { return parentLineHeight; }
            set { parentLineHeight = value; }
        }
        internal virtual bool OwnLineHeightStyle
        {
            get { return ownLineHeightStyle; }
            set { ownLineHeightStyle = value; }
        }
        internal virtual bool IsLineHeightNumber
        {
            get { return isLineHeightNumber; }
            set { isLineHeightNumber = value; }
        }
        internal virtual Units.Length2 ParentFontSize
        {
            get { return parentFontSize; }
            set { parentFontSize = value; }
        }
        internal virtual bool OwnFontSize
        {
            get { return ownFontSize; }
            set { ownFontSize = value; }
        }
        /// <summary>
        /// No-op in the base; the text elements override it to ensure the maximum content width.
        /// </summary>
        internal virtual void Arrange()
        {
        }
        /// <summary>
        /// Returns the stored value with no computation, Zero until assigned; the text elements
        /// override it to compute the value first.
        /// </summary>
        internal virtual Units.Length2 GetMaxNonBreakableContentWidth()
        {
            return maxNonBreakableContentWidth;
        }
        internal virtual HtmlElements.InputKind InputElementType
        {
            get { return inputElementType; }
            set { inputElementType = value; }
        }
        internal virtual bool IsLabelTextContent
        {
            get { return isLabelTextContent; }
            set { isLabelTextContent = value; }
        }
        internal virtual bool IslineContentInputItem
        {
            get { return islineContentInputItem; }
            set { islineContentInputItem = value; }
        }
        internal virtual Units.Length2 HeightResidedInsideParent
        {
            get { return heightResidedInsideParent; }
            set { heightResidedInsideParent = value; }
        }
        /// <summary>
        /// Read-only; since the field is never assigned, this is always Zero.
        /// </summary>
        internal Units.Length2 LineTopOffsetValue
        {
            get { return lineTopOffsetValue; }
        }
        internal bool IsFromCurrentParent
        {
            get { return isFromCurrentParent; }
            set { isFromCurrentParent = value; }
        }
        /// <summary>
        /// No-op in the base, so calling it on an element without an override changes nothing.
        /// </summary>
        internal virtual void Reset()
        {
        }
        /// <summary>
        /// All three Render overloads do nothing in the base, so an element that lacks an override
        /// for the overload a caller uses produces no output. The text elements override only the
        /// overload that takes the relations list.
        /// </summary>
        internal virtual void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent)
        {
        }
        internal virtual void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, bool flag, float factor)
        {
        }
        internal virtual void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, ref System.Collections.Generic.List<RelationEntry> relations)
        {
        }
        /// <summary>
        /// The base returns width unchanged and ignores the other two arguments; for example, an
        /// available width of 500, width 120 and maximum 300 give 120.
        /// </summary>
        internal virtual Units.Length2 AdjustWidth(Units.Length2 availableWidth, Units.Length2 width, Units.Length2 maximumWidth)
        {
            return width;
        }
        /// <summary>
        /// The base returns null, so callers must handle null for any subclass that does not
        /// override Clone.
        /// </summary>
        internal virtual LayoutElement Clone()
        {
            return null;
        }
        /// <summary>
        /// The base returns null; InlineLayoutElement overrides it with SplitFirstWord.
        /// </summary>
        internal virtual LayoutElement GetContinuation()
        {
            return null;
        }
        /// <summary>
        /// Plain flag, false until set.
        /// </summary>
        internal bool NeedSpantag
        {
            get { return needSpanTag; }
            set { needSpanTag = value; }
        }
        /// <summary>
        /// Plain flag, false until set; nothing in this class derives it from ParentLayoutElement.
        /// </summary>
        internal bool IsHaveTableParent
        {
            get { return isHaveTableParent; }
            set { isHaveTableParent = value; }
        }
    }
}
