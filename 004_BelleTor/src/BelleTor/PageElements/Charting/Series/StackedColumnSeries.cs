/*
 * Defines a column series for stacking, with a fill color, border width, border color and legend,
 * but no axes of its own. Shorter constructors supply null or a border width of 0 and delegate to
 * the five-argument form. That form attaches a StackedColumnValues collection, which gives the
 * ColumnSeriesBase write methods an object to forward to. MinDate and MaxDate widen to the
 * earliest and latest dates assigned.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series;

internal class StackedColumnSeries : ColumnSeriesBase
{
    public StackedColumnSeries(string name) : this(name, null, 0f, null, null)
    {
    }

    public StackedColumnSeries(string name, Color2 color) : this(name, color, 0f, null, null)
    {
    }

    public StackedColumnSeries(string name, Color2 color, Legend legend) : this(name, color, 0f, null, legend)
    {
    }

    public StackedColumnSeries(string name, Color2 color, float borderWidth) : this(name, color, borderWidth, null,
        null)
    {
    }

    public StackedColumnSeries(string name, float borderWidth, Color2 borderColor) : this(name, null, borderWidth,
        borderColor, null)
    {
    }

    public StackedColumnSeries(string name, Color2 color, float borderWidth, Color2 borderColor) : this(name,
        color, borderWidth, borderColor, null)
    {
    }

    private DateTime minDate = DateTime.MinValue;
    private DateTime maxDate = DateTime.MinValue;

    public StackedColumnSeries(string name, Color2 color, float borderWidth, Color2 borderColor,
        Legend legend) : base(name, color, borderWidth, borderColor, legend)
    {
        // Sets the StackedColumnValues that WriteValues and WriteStackedValues in the base call
        // into.
        StackedColumnValues = new StackedColumnValues(this);
    }

    public StackedColumnValues Values => (StackedColumnValues) StackedColumnValues;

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

            // Example: a MaxDate of 2 Feb stays when 1 Feb is assigned and moves when 4 Feb is
            // assigned.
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
}
