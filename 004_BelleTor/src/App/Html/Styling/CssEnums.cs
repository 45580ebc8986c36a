namespace App.Html.Styling
{
    /// <summary>
    /// CSS page-break-before/after. The names were lost; they follow the callers.
    /// </summary>
    internal enum PageBreakKind
    {
        Auto = 0,

        Always = 1,

        Avoid = 2,

        Left = 3,

        Right = 4
    }

    /// <summary>
    /// CSS visibility. Inherit is a value of its own: a switch tells it apart from Visible.
    /// </summary>
    internal enum VisibilityKind
    {
        Visible = 0,

        Hidden = 1,

        Collapse = 2,

        Inherit = 3
    }

    /// <summary>
    /// CSS border-collapse. The names were lost; they follow the callers.
    /// </summary>
    internal enum BorderCollapseKind
    {
        Separate = 0,

        Collapse = 1
    }

    /// <summary>
    /// CSS border-style. The names were lost; they follow the callers.
    /// </summary>
    internal enum BorderStyleKind
    {
        None = 0,

        Hidden = 1,

        Dotted = 2,

        Dashed = 3,

        Solid = 4,

        Double = 5,

        Groove = 6,

        Ridge = 7,

        Inset = 8,

        Outset = 9
    }

    /// <summary>
    /// CSS vertical-align. None is the value when none was given; Length and Percentage carry a value. The names were lost; they follow the callers.
    /// </summary>
    internal enum VerticalAlignKind
    {
        None = 0,

        Baseline = 1,

        Sub = 2,

        Super = 3,

        Top = 4,

        TextTop = 5,

        Middle = 6,

        Bottom = 7,

        TextBottom = 8,

        Length = 9,

        Percentage = 10
    }

    /// <summary>
    /// CSS text-transform. The names were lost; they follow the callers.
    /// </summary>
    internal enum TextTransformKind
    {
        None = 0,

        Capitalize = 1,

        Uppercase = 2,

        Lowercase = 3
    }

    /// <summary>
    /// CSS white-space. The names were lost; they follow the callers.
    /// </summary>
    internal enum WhiteSpaceKind
    {
        Normal = 0,

        Pre = 1,

        NoWrap = 2
    }

    /// <summary>
    /// Unit of a CSS length. Points is the default: a length made in code without a unit is
    /// already in points. Auto stands for no length (auto, a keyword, or nothing given); Number is
    /// a bare number, which converts as pixels where a length is needed.
    /// </summary>
    internal enum LengthUnit
    {
        Points = 0,

        Auto = 1,

        Number = 2,

        Percent = 3,

        Ems = 4,

        Exs = 5,

        Pixel = 6,

        Centimeters = 7,

        Millimeters = 8,

        Inches = 9,

        Picas = 10
    }

    /// <summary>
    /// CSS font-variant.
    /// </summary>
    internal enum FontVariantKind
    {
        Normal = 0,

        SmallCaps = 1,

        Inherit = 2
    }

    /// <summary>
    /// How a selector step relates to the one before it. The names were lost; they follow the callers.
    /// </summary>
    internal enum SelectorCombinator
    {
        None = 0,

        Descendant = 1,

        Child = 2,

        Sibling = 3
    }

    /// <summary>
    /// Kind of a CSS selector. The names were lost; they follow the callers.
    /// </summary>
    internal enum SelectorKind
    {
        CssElementSelector = 0,

        CssClassSelector = 1
    }

    /// <summary>
    /// CSS background-attachment; Stretch fits the image to the box.
    /// </summary>
    internal enum BackgroundAttachmentKind
    {
        Scroll = 0,

        Fixed = 1,

        Stretch = 2
    }

    /// <summary>
    /// CSS font-weight: the members are the weight numbers (Normal is 400 and Bold 700).
    /// </summary>
    internal enum FontWeightKind : int
    {
        Normal = 400,

        Bold = 700,

        /// <summary>
        /// Bolder, Lighter and Inherit use small values that lie outside the 100 to 900 weight
        /// range, so they cannot be mistaken for a numeric weight.
        /// </summary>
        Bolder = 2,

        Lighter = 3,

        Weight100 = 100,

        Weight200 = 200,

        Weight300 = 300,

        Weight500 = 500,

        Weight600 = 600,

        Weight800 = 800,

        Weight900 = 900,

        Inherit = 4
    }

    /// <summary>
    /// CSS text-decoration. The names were lost; they follow the CSS parser (none, underline,
    /// overline, line-through) and StructureElement.ApplyTextRise, which treats the default as "no
    /// decoration".
    /// </summary>
    internal enum TextDecorationKind
    {
        None = 0,

        Underline = 1,

        Overline = 2,

        LineThrough = 3
    }

    /// <summary>
    /// CSS clear. The names were lost; they follow the callers.
    /// </summary>
    internal enum ClearKind
    {
        None = 0,

        Left = 1,

        Right = 2,

        Both = 3
    }

    /// <summary>
    /// CSS display. The names were lost; they follow the callers.
    /// </summary>
    internal enum DisplayKind
    {
        Inline = 0,

        Block = 1,

        InlineBlock = 2,

        ListItem = 3,

        RunIn = 4,

        Table = 5,

        InlineTable = 6,

        TableRowGroup = 7,

        TableHeaderGroup = 8,

        TableFooterGroup = 9,

        TableRow = 10,

        TableColumnGroup = 11,

        TableColumn = 12,

        TableCell = 13,

        None = 14,

        Inherit = 15
    }

    /// <summary>
    /// CSS background-position: the nine keyword places, Specified (lengths or percentages) and
    /// Custom. The default place is left top (0% 0%).
    /// </summary>
    internal enum BackgroundPositionKind
    {
        LeftTop = 0,

        CenterTop = 1,

        RightTop = 2,

        LeftBottom = 3,

        RightBottom = 4,

        CenterBottom = 5,

        LeftCenter = 6,

        RightCenter = 7,

        CenterCenter = 8,

        Specified = 9,

        Custom = 10
    }

    /// <summary>
    /// CSS float. The names were lost; they follow the callers.
    /// </summary>
    internal enum FloatKind
    {
        None = 0,

        Left = 1,

        Right = 2,

        Center = 3
    }

    /// <summary>
    /// Marquee direction. The names were lost; they follow the callers.
    /// </summary>
    internal enum MarqueeDirectionKind
    {
        NotSet = 0,

        Left = 1,

        Right = 2,

        Up = 3,

        Down = 4
    }

    /// <summary>
    /// Which margins of a child collapse into its parent (BoxStyle.CollapseMargin).
    /// </summary>
    internal enum MarginCollapseKind
    {
        Bottom = 0,

        Top = 1,

        Both = 2,

        None = 3
    }

    /// <summary>
    /// CSS position. The names were lost; they follow the callers.
    /// </summary>
    internal enum PositionKind
    {
        Static = 0,

        Relative = 1,

        Absolute = 2,

        Fixed = 3
    }

    /// <summary>
    /// Which offsets a positioned box was given: left/right (horizontal), top/bottom (vertical) or
    /// both.
    /// </summary>
    internal enum PositionedOffsets
    {
        None = 0,

        Horizontal = 1,

        Vertical = 2,

        Both = 3
    }

    /// <summary>
    /// A box side (caption-side and the like). The names were lost; they follow the callers.
    /// </summary>
    internal enum BoxSide
    {
        Top = 0,

        Right = 1,

        Bottom = 2,

        Left = 3,

        Inherit = 4,

        None = 5,

        Normal = 6
    }

    /// <summary>
    /// CSS empty-cells: Normal (show) or Auto (hide).
    /// </summary>
    internal enum EmptyCellsKind
    {
        Normal = 0,

        Auto = 1
    }

    /// <summary>
    /// CSS list-style-position.
    /// </summary>
    internal enum ListStylePositionKind
    {
        Outside = 0,

        Inside = 1
    }

    /// <summary>
    /// CSS background-repeat; Off draws no image tiles.
    /// </summary>
    internal enum BackgroundRepeatKind
    {
        Repeat = 0,

        NoRepeat = 1,

        RepeatX = 2,

        RepeatY = 3,

        Off = 4
    }

    /// <summary>
    /// Text alignment (CSS text-align, HTML align). NotSet is the value when none was given. The names were lost; they follow the callers.
    /// </summary>
    internal enum TextAlignKind
    {
        NotSet = 0,

        Left = 1,

        Center = 2,

        Right = 3,

        Justify = 4
    }

    /// <summary>
    /// CSS direction. The names were lost; they follow the callers.
    /// </summary>
    internal enum DirectionKind
    {
        Ltr = 0,

        Rtl = 1
    }

    /// <summary>
    /// CSS font-stretch. The last member is used by no caller. The names were lost; they follow the callers.
    /// </summary>
    internal enum FontStretchKind
    {
        Normal = 0,

        UltraCondensed = 1,

        ExtraCondensed = 2,

        Condensed = 3,

        SemiCondensed = 4,

        SemiExpanded = 5,

        Expanded = 6,

        ExtraExpanded = 7,

        UltraExpanded = 8,

        Wider = 9,

        Narrower = 10,

        Value11 = 11
    }
}
