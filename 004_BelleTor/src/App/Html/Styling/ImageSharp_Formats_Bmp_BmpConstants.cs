namespace App.Html.Styling
{
    /// <summary>
    /// CSS page-break-before/after. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumA
    {
        Auto = 0,

        Always = 1,

        Avoid = 2,

        Left = 3,

        Right = 4
    }

    internal enum EnumB
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2
    }

    /// <summary>
    /// CSS border-collapse. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumC
    {
        Separate = 0,

        Collapse = 1,

        SEPARATE = Separate
    }

    /// <summary>
    /// CSS border-style. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumD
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
    internal enum EnumE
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

        Percentage = 10,

        NotSet = None,

        Numeral = Length,

        PercentNumeral = Percentage
    }

    /// <summary>
    /// CSS text-transform. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumF
    {
        None = 0,

        Capitalize = 1,

        Uppercase = 2,

        Lowercase = 3,

        UppperCase = Uppercase,

        LowerCase = Lowercase
    }

    /// <summary>
    /// CSS white-space. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumG
    {
        Normal = 0,

        Pre = 1,

        NoWrap = 2
    }

    internal enum EnumH
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4,

        Value5 = 5,

        Value6 = 6,

        Value7 = 7,

        Value8 = 8,

        Value9 = 9,

        Value10 = 10
    }

    internal enum EnumI
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2
    }

    /// <summary>
    /// How a selector step relates to the one before it. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumJ
    {
        None = 0,

        Descendant = 1,

        Child = 2,

        Sibling = 3
    }

    /// <summary>
    /// Kind of a CSS selector. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumK
    {
        CssElementSelector = 0,

        CssClassSelector = 1
    }

    internal enum EnumL
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2
    }

    /// <summary>
    /// Several members are actual weight numbers: Normal and Weight400 are both 400, and Bold and
    /// Weight700 are both 700, so a value maps back to either name.
    /// </summary>
    internal enum EnumM : int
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

        Weight400 = 400,

        Weight500 = 500,

        Weight600 = 600,

        Weight700 = 700,

        Weight800 = 800,

        Weight900 = 900,

        Inherit = 4
    }

    /// <summary>
    /// CSS text-decoration. The names were lost; they follow the CSS parser (none, underline,
    /// overline, line-through) and StructureElement.ApplyTextRise, which treats the default as "no
    /// decoration". The lower-case and other spellings are the names some callers use.
    /// </summary>
    internal enum EnumN
    {
        None = 0,

        Underline = 1,

        Overline = 2,

        LineThrough = 3,

        none = None,
        underline = Underline,
        overline = Overline,
        OverLine = Overline,
        lineThrough = LineThrough,
        Strikethrough = LineThrough
    }

    /// <summary>
    /// CSS clear. Some callers spell the sides start, end and both. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumO
    {
        None = 0,

        Left = 1,

        Right = 2,

        Both = 3,

        none = None,

        start = Left,

        end = Right,

        both = Both,

        Null = None
    }

    /// <summary>
    /// CSS display. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumP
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

        Inherit = 15,

        none = None,

        inline = Inline,

        block = Block,

        inlineBlock = InlineBlock
    }

    internal enum EnumQ
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4,

        Value5 = 5,

        Value6 = 6,

        Value7 = 7,

        Value8 = 8,

        Value9 = 9,

        Value10 = 10
    }

    /// <summary>
    /// CSS float. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumR
    {
        None = 0,

        Left = 1,

        Right = 2,

        none = None,

        left = Left,

        right = Right
    }

    /// <summary>
    /// Marquee direction. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumS
    {
        NotSet = 0,

        Left = 1,

        Right = 2,

        Up = 3,

        Down = 4
    }

    internal enum EnumT
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    /// <summary>
    /// CSS position. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumU
    {
        Static = 0,

        Relative = 1,

        Absolute = 2,

        Fixed = 3,

        positionRelative = Relative,

        positionAbsolute = Absolute
    }

    internal enum EnumV
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    /// <summary>
    /// A box side (caption-side and the like). The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumW
    {
        Top = 0,

        Right = 1,

        Bottom = 2,

        Left = 3,

        Inherit = 4
    }

    internal enum EnumX
    {
        Value0 = 0,

        Value1 = 1
    }

    internal enum EnumY
    {
        Value0 = 0,

        Value1 = 1
    }

    internal enum EnumZ
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
    }

    /// <summary>
    /// Text alignment (CSS text-align, HTML align). NotSet is the value when none was given. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumAa
    {
        NotSet = 0,

        Left = 1,

        Center = 2,

        Right = 3,

        Justify = 4,

        Default = NotSet,

        LibraryDefaultValue = NotSet
    }

    /// <summary>
    /// CSS direction. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumAb
    {
        Ltr = 0,

        Rtl = 1,

        LeftToRight = Ltr
    }

    /// <summary>
    /// CSS font-stretch. The last member is used by no caller. The names were lost; they follow the callers.
    /// </summary>
    internal enum EnumAc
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
