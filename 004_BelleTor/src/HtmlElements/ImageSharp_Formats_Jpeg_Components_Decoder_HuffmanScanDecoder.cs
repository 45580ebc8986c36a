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

    internal enum FontTableC
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum FontTableD
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4,

        Value5 = 5,

        Value6 = 6
    }

    internal enum FontTableE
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

    internal enum FontTableF
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
    }

    internal enum FontTableG
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4,

        Value5 = 5,

        Value6 = 6,

        Value7 = 7,

        Value8 = 8
    }

    internal enum FontTableH
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
    }
}
