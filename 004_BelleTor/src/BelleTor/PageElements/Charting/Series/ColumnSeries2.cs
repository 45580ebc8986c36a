/*
 * Defines a column series plotted against a date-time X axis and a numeric Y axis. Each shorter
 * constructor supplies null for the missing axes, colors and legend, and 0 for the border width.
 * It then delegates to the seven-argument constructor, which passes everything to the base and
 * creates a ColumnValues collection tied to this series. Values, XAxis and YAxis re-expose
 * base-held objects under their concrete types, and MinDate and MaxDate keep the widest date range
 * seen so far.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series;

internal class ColumnSeries2 : ColumnSeries
{
    /// <summary>
    /// DateTime.MinValue means that no date has been recorded yet; both setters test for it first.
    /// </summary>
    private DateTime minDate = DateTime.MinValue;
    private DateTime maxDate = DateTime.MinValue;

    /// <summary>
    /// Name-only form with no axes, colors or legend and a border width of 0.
    /// </summary>
    public ColumnSeries2(string name) : this(name, null, null, null, 0f, null, null)
    {
    }

    public ColumnSeries2(string name, Color2 color) : this(name, null, null, color, 0f, null, null)
    {
    }

    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis dateTimeXAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis numericYAxis) : this(name, dateTimeXAxis,
        numericYAxis, null, 0f, null, null)
    {
    }


    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis dateTimeXAxis) : this(
        name, dateTimeXAxis, null, null, 0f, null, null)
    {
    }

    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericYAxis numericYAxis) : this(
        name, null, numericYAxis, null, 0f, null, null)
    {
    }

    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis dateTimeXAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis numericYAxis, Color2 color) : this(name,
        dateTimeXAxis, numericYAxis, color, 0f, null, null)
    {
    }


    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis dateTimeXAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis numericYAxis, Color2 color, Legend legend) : this(
        name, dateTimeXAxis, numericYAxis, color, 0f, null, legend)
    {
    }


    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis dateTimeXAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis numericYAxis, Color2 color, float borderWidth) :
        this(name, dateTimeXAxis, numericYAxis, color, borderWidth, null, null)
    {
    }

    /// <summary>
    /// The fill color is null here; only the border settings are supplied.
    /// </summary>
    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis dateTimeXAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis numericYAxis, float borderWidth,
        Color2 borderColor) : this(name, dateTimeXAxis, numericYAxis, null, borderWidth, borderColor, null)
    {
    }


    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis dateTimeXAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis numericYAxis, Color2 color, float borderWidth,
        Color2 borderColor) : this(name, dateTimeXAxis, numericYAxis, color, borderWidth, borderColor, null)
    {
    }

    public ColumnSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis dateTimeXAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis numericYAxis, Color2 color, float borderWidth,
        Color2 borderColor, Legend legend) : base(name, dateTimeXAxis, numericYAxis, color, borderWidth,
        borderColor, legend)
    {
        // The values collection is bound to this instance once the base has stored the name, axes
        // and styling.
        ColumnValues = new ColumnValues(this);
    }

    public ColumnValues Values => (ColumnValues) ColumnValues;
    /// <summary>
    /// The axis is stored without its concrete type in the base; casting through object yields the
    /// date-time axis type.
    /// </summary>
    public BelleTor.PageElements.Charting.Axes.DateTimeXAxis XAxis => (BelleTor.PageElements.Charting.Axes.DateTimeXAxis) (object) base_GetXAxis;
    public BelleTor.PageElements.Charting.Axes.NumericYAxis YAxis => (BelleTor.PageElements.Charting.Axes.NumericYAxis) (object) base_GetYAxis;

    internal override DateTime MaxDate
    {
        get => maxDate;

        set
        {
            // The first date assigned seeds the maximum.
            if (maxDate == DateTime.MinValue)
            {
                maxDate = value;
                return;
            }

            // Example: with MaxDate at 1 Jun, assigning 15 May keeps 1 Jun, while assigning 20 Jun
            // replaces it.
            if (DateTime.Compare(value, maxDate) > 0)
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

            // Only a strictly earlier date moves the minimum; an equal date leaves it unchanged.
            if (DateTime.Compare(value, minDate) < 0)
                minDate = value;
        }
    }
}
