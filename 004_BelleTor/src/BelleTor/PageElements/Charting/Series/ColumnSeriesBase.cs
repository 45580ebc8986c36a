/*
 * Holds the styling shared by column-style series, namely border width, border color and data
 * label. The writing of values is passed on to a stacked-column values object, which a subclass
 * must assign through StackedColumnValues before either write method runs.
 */
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series;

internal abstract class ColumnSeriesBase : ChartSeriesBase
{
    private IndexedStackedColumnSeriesBase stackedColumnValues;
    private Color2 borderColor;
    private ColumnDataLabel dataLabel;
    /// <summary>
    /// Defaults to 1, but the constructor overwrites it with the width that is passed in.
    /// </summary>
    private float borderWidth = 1f;

    internal ColumnSeriesBase(string name, Color2 color, float borderWidth, Color2 borderColor,
        Legend legend) : base(name, color, legend)
    {
        this.borderWidth = borderWidth;
        this.borderColor = borderColor;
    }

    public float BorderWidth
    {
        get => borderWidth;

        set => borderWidth = value;
    }

    public ColumnDataLabel DataLabel
    {
        get => dataLabel;

        set => dataLabel = value;
    }

    public Color2 BorderColor
    {
        get => borderColor;

        set => borderColor = value;
    }

    internal IndexedStackedColumnSeriesBase StackedColumnValues
    {
        get => stackedColumnValues;

        set => stackedColumnValues = value;
    }

    internal void WriteValues(Core.BelleTor.IO.ContentWriter stream)
    {
        stackedColumnValues.WriteValues(stream);
    }

    /// <summary>
    /// Forwards the whole stack context (all series, this one's index i, the stack position, the
    /// series count and the per-slot totals) to the values object.
    /// </summary>
    internal void WriteStackedValues(Core.BelleTor.IO.ContentWriter stream, ColumnSeriesBase[] listArray, int i,
        int position, int numberOfSeries, float[] listPositions)
    {
        stackedColumnValues.WriteStackedValues(stream, listArray, i, position, numberOfSeries, listPositions);
    }
}
