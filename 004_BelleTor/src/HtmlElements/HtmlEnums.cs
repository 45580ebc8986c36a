namespace HtmlElements
{
    /// <summary>
    /// What an HTML content node is, where its parent has to treat it apart (HtmlLayoutNode.ContentID).
    /// </summary>
    internal enum HtmlContentKind
    {
        Undefined = 0,
        LineBreak = 1,
        Crlf = 2,
        WhiteSpace = 3,
        Caption = 4,
        Col = 5,
        ColGroup = 6,
        HeaderCell = 7,
        TableCell = 8,
        TableRow = 9,
        TableBody = 10,
        TFootAndTBody = 11,
    }

    /// <summary>
    /// List marker style (HTML type attribute, CSS list-style-type). The order counts: the bullet
    /// styles come first (a list item keeps a type up to Square), the numbering styles follow
    /// from UpperAlpha, and NotSet (no type given yet) after them.
    /// </summary>
    internal enum ListMarkerStyle
    {
        Disc = 0,
        Circle = 1,
        Square = 2,
        UpperAlpha = 3,
        LowerAlpha = 4,
        UpperRoman = 5,
        LowerRoman = 6,
        Decimal = 7,
        None = 8,
        NotSet = 9,
        WingDing = 10,
    }

    /// <summary>
    /// Kind of an HTML list. The last member is used by no caller. The names were lost; they follow the callers.
    /// </summary>
    internal enum HtmlListKind
    {
        Unordered = 0,

        Ordered = 1,

        Definition = 2,

        Value3 = 3
    }

    /// <summary>
    /// HTML align attribute. None is the value when none was given (an image's middle is Center). The names were lost; they follow the callers.
    /// </summary>
    internal enum HtmlAlignKind
    {
        None = 0,

        Left = 1,

        Right = 2,

        Center = 3,

        Justify = 4,

        Top = 5,

        Bottom = 6
    }

    /// <summary>
    /// Type of an HTML input element. The names were lost; they follow the callers.
    /// </summary>
    internal enum InputKind
    {
        None = 0,

        Text = 1,

        Password = 2,

        Button = 3,

        Reset = 4,

        Submit = 5,

        Checkbox = 6,

        Radio = 7,

        Image = 8,

        File = 9,

        Hidden = 10,

        TextArea = 11
    }

    /// <summary>
    /// Kind of an embedded object's content.
    /// </summary>
    internal enum EmbeddedContentKind
    {
        Unknown = 0,
        Image = 1,
    }

    /// <summary>
    /// HTML table frame attribute. The names were lost; they follow the callers.
    /// </summary>
    internal enum TableFrameKind
    {
        Void = 0,

        Above = 1,

        Below = 2,

        Hsides = 3,

        Lhs = 4,

        Rhs = 5,

        Vsides = 6,

        Box = 7,

        Border = 8
    }

    /// <summary>
    /// HTML table rules attribute. The names were lost; they follow the callers.
    /// </summary>
    internal enum TableRulesKind
    {
        None = 0,

        Groups = 1,

        Rows = 2,

        Cols = 3,

        All = 4
    }
}
