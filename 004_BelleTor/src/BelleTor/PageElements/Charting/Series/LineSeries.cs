/*
 * Defines a line series whose constructors fall back to the LineSeriesBase default line width and
 * dash style, with color, marker and legend left null. The full constructor passes its arguments
 * to the base in a different order from its own parameter list, then attaches a StackedLineValues
 * collection for this series. MinDate and MaxDate record the earliest and latest dates assigned.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series;

internal class LineSeries : LineSeriesBase
{
    public LineSeries(string name) : this(name, DefaultLineWidth, DefaultLineStyle, null, null, null)
    {
    }

    public LineSeries(string name, Color2 color) : this(name, DefaultLineWidth, DefaultLineStyle, color, null, null)
    {
    }

    public LineSeries(string name, Color2 color, float lineWidth) : this(name, lineWidth, DefaultLineStyle, color,
        null, null)
    {
    }

    public LineSeries(string name, Color2 color, float lineWidth, DashPattern style) : this(name, lineWidth,
        style, color, null, null)
    {
    }

    public LineSeries(string name, Color2 color, float lineWidth, DashPattern style, Legend legend) : this(
        name, lineWidth, style, color, null, legend)
    {
    }

    public LineSeries(string name, Color2 color, float lineWidth, DashPattern style, Marker marker) : this(
        name, lineWidth, style, color, marker, null)
    {
    }

    private DateTime minDate = DateTime.MinValue;
    private DateTime maxDate = DateTime.MinValue;

    /// <summary>
    /// Parameter order here is width, style, color, while the base takes color, style, width. Keep
    /// the two matched when editing.
    /// </summary>
    public LineSeries(string name, float lineWidth, DashPattern style, Color2 color, Marker marker,
        Legend legend) : base(name, color, style, lineWidth, marker, legend)
    {
        StackedLineValues = new StackedLineValues(this);
    }

    internal override DateTime MaxDate
    {
        get => maxDate;

        set
        {
            if (maxDate == DateTime.MinValue)
            {
                maxDate = value;
                return;
            }

            // After the MinValue seeding check, only a strictly later date replaces the stored
            // maximum.
            if (value > maxDate)
                maxDate = value;
        }
    }

    internal override DateTime MinDate
    {
        get => minDate;

        set
        {
            if (minDate == DateTime.MinValue)
            {
                minDate = value;
                return;
            }

            if (value < minDate)
                minDate = value;
        }
    }

    /// <summary>
    /// Typed view of the StackedLineValues created in the constructor.
    /// </summary>
    public StackedLineValues Values => (StackedLineValues) StackedLineValues;
}
