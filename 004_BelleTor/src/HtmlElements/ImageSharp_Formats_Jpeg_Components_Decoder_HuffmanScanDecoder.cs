namespace HtmlElements
{
    internal enum FontTableA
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

        Value10 = 10,

        Value11 = 11
    }

    internal enum FontTableB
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

        Value10 = 10,

        Value11 = 11,

        Value12 = 12,

        Value13 = 13,

        Value14 = 14,

        Value15 = 15,

        Value16 = 16,

        Value17 = 17,

        Value18 = 18,

        Value19 = 19,

        Value20 = 20,

        Value21 = 21
    }

    /// <summary>
    /// Kind of an HTML list. The last member is used by no caller. The names were lost; they follow the callers.
    /// </summary>
    internal enum FontTableC
    {
        Unordered = 0,

        Ordered = 1,

        Definition = 2,

        Value3 = 3,

        DescriptionList = Definition
    }

    /// <summary>
    /// HTML align attribute. None is the value when none was given; an image's center is Middle. The names were lost; they follow the callers.
    /// </summary>
    internal enum FontTableD
    {
        None = 0,

        Left = 1,

        Right = 2,

        Center = 3,

        Justify = 4,

        Top = 5,

        Bottom = 6,

        NotSet = None,

        Unspecify = None,

        Middle = Center,

        LEFT = Left,

        RIGHT = Right,

        CENTER = Center,

        JUSTIFY = Justify
    }

    /// <summary>
    /// Type of an HTML input element. The names were lost; they follow the callers.
    /// </summary>
    internal enum FontTableE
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

        imageInput = Image
    }

    internal enum FontTableF
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
    }

    /// <summary>
    /// HTML table frame attribute. The names were lost; they follow the callers.
    /// </summary>
    internal enum FontTableG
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
    internal enum FontTableH
    {
        None = 0,

        Groups = 1,

        Rows = 2,

        Cols = 3,

        All = 4
    }
}
