/*
 * Holds the line styling of a line series (width, dash pattern, marker, cap, join and data label)
 * and forwards position writing to a stacked line values object. Subclasses assign
 * StackedLineValues in their constructors. Both write methods dereference it, so it must be set
 * before any drawing.
 */
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series;

internal abstract class LineSeriesBase : ChartSeriesBase
{
    private Stacked100PercentLineSeriesBase stackedLineValues;
    /// <summary>
    /// Shared defaults that LineSeries constructors read when no width or style is given.
    /// </summary>
    private static float defaultLineWidth = 1f;
    private static DashPattern defaultLineStyle = DashPattern.Solid;
    private float width;
    private DashPattern lineStyle;
    private Marker marker;
    /// <summary>
    /// Cap and join are not set by the constructor, so they keep their enum defaults until
    /// assigned.
    /// </summary>
    private LineCapStyle lineCap;
    private LineJoinStyle lineJoin;
    private DataLabel dataLabel;

    internal LineSeriesBase(string name, Color2 color, DashPattern style, float lineWidth, Marker marker,
        Legend legend) : base(name, color, legend)
    {
        lineStyle = style;
        width = lineWidth;
        this.marker = marker;
    }

    internal static float DefaultLineWidth => defaultLineWidth;

    internal static DashPattern DefaultLineStyle => defaultLineStyle;

    public Marker Marker
    {
        get => marker;

        set => marker = value;
    }

    public DataLabel DataLabel
    {
        get => dataLabel;

        set => dataLabel = value;
    }

    public LineCapStyle LineCapStyle
    {
        get => lineCap;

        set => lineCap = value;
    }

    public LineJoinStyle LineJoinStyle
    {
        get => lineJoin;

        set => lineJoin = value;
    }

    public float Width
    {
        get => width;

        set => width = value;
    }

    public DashPattern LineStyle
    {
        get => lineStyle;

        set => lineStyle = value;
    }

    internal Stacked100PercentLineSeriesBase StackedLineValues
    {
        get => stackedLineValues;

        set => stackedLineValues = value;
    }

    internal void WriteLinePositions(Core.BelleTor.IO.ContentWriter stream, float[] positions)
    {
        stackedLineValues.WriteLinePositions(stream, positions);
    }

    /// <summary>
    /// Passes this series' index i together with the full list, so the values object knows where
    /// this series sits in the stack.
    /// </summary>
    internal void WriteStackedLinePositions(Core.BelleTor.IO.ContentWriter stream, float[] positions, int i,
        System.Collections.ArrayList list)
    {
        stackedLineValues.WriteStackedLinePositions(stream, positions, i, list);
    }
}
