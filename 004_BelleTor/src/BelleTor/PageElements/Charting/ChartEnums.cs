namespace BelleTor.PageElements.Charting
{
    /// <summary>
    /// Starts at 1 like TextAlignment; Left to Justify share its numbers, while 5 is Auto here but
    /// FullJustify there.
    /// </summary>
    internal enum ChartTextAlign
    {
        Left = 1,
        Center = 2,
        Right = 3,
        Justify = 4,
        Auto = 5
    }

    internal enum ChartTextBaseline
    {
        End,
        Middle,
        Base,
        Default
    }

    internal enum ChartLabelPosition
    {
        Left,
        Right,
        Above,
        Below,
        Center,
        Auto
    }

    internal enum ChartOrientation
    {
        Horizontal,
        Vertical
    }

    internal enum ChartLabelPlacement
    {
        Inside,
        Outside,
        OutsideWithConnectors
    }
}
