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

namespace BelleTor.PageElements.Charting
{
    /// <summary>
    /// Where a series name is drawn in its box; Below is 0 and so the default of a label made
    /// from its text alone. None draws nothing.
    /// </summary>
    internal enum SeriesNameDisplay
    {
        Below,
        Above,
        None
    }
}
