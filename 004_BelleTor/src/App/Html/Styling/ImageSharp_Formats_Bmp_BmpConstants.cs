namespace App.Html.Styling
{
    internal enum EnumA
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
    }

    internal enum EnumB
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2
    }

    internal enum EnumC
    {
        Value0 = 0,

        Value1 = 1
    }

    internal enum EnumD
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

        Value9 = 9
    }

    internal enum EnumE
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

    internal enum EnumF
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum EnumG
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2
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

    internal enum EnumJ
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum EnumK
    {
        Value0 = 0,

        Value1 = 1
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

    internal enum EnumO
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum EnumP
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

        Value15 = 15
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

    internal enum EnumR
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2
    }

    internal enum EnumS
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
    }

    internal enum EnumT
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum EnumU
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum EnumV
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum EnumW
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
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

    internal enum EnumAa
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
    }

    internal enum EnumAb
    {
        Value0 = 0,

        Value1 = 1
    }

    internal enum EnumAc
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
}
