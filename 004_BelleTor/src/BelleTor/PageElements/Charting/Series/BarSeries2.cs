/*
 * Defines a bar series with a numeric X axis and a date-time Y axis, the reverse of the area and
 * column series. Each constructor overload fills its missing arguments with null, or with a border
 * width of 0, and forwards to the seven-argument form. That form calls the base and then attaches
 * a BarValues collection that refers back to this series. MinDate and MaxDate gather the earliest
 * and latest date assigned to them, with DateTime.MinValue as the marker for an empty value.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series;

internal class BarSeries2 : BarSeries
{
    /// <summary>
    /// Defaults: no axes, no fill color, border width 0, no border color and no legend.
    /// </summary>
    public BarSeries2(string name) : this(name, null, null, null, 0f, null, null)
    {
    }

    public BarSeries2(string name, Color2 color) : this(name, null, null, color, 0f, null, null)
    {
    }

    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericXAxis numericXAxis,
        BelleTor.PageElements.Charting.Axes.DateTimeYAxis dateTimeYAxis) : this(name, numericXAxis,
        dateTimeYAxis, null, 0f, null, null)
    {
    }

    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericXAxis numericXAxis) : this(name,
        numericXAxis, null, null, 0f, null, null)
    {
    }

    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.DateTimeYAxis dateTimeYAxis) : this(name,
        null, dateTimeYAxis, null, 0f, null, null)
    {
    }

    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericXAxis numericXAxis,
        BelleTor.PageElements.Charting.Axes.DateTimeYAxis dateTimeYAxis, Color2 color) : this(name,
        numericXAxis, dateTimeYAxis, color, 0f, null, null)
    {
    }

    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericXAxis numericXAxis,
        BelleTor.PageElements.Charting.Axes.DateTimeYAxis dateTimeYAxis, Color2 color, Legend legend) : this(
        name, numericXAxis, dateTimeYAxis, color, 0f, null, legend)
    {
    }

    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericXAxis numericXAxis,
        BelleTor.PageElements.Charting.Axes.DateTimeYAxis dateTimeYAxis, Color2 color, float borderWidth) :
        this(name, numericXAxis, dateTimeYAxis, color, borderWidth, null, null)
    {
    }

    /// <summary>
    /// Border-only form: the fill color passes as null, while the border width and border color are
    /// kept.
    /// </summary>
    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericXAxis numericXAxis,
        BelleTor.PageElements.Charting.Axes.DateTimeYAxis dateTimeYAxis, float borderWidth,
        Color2 borderColor) : this(name, numericXAxis, dateTimeYAxis, null, borderWidth, borderColor, null)
    {
    }

    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericXAxis numericXAxis,
        BelleTor.PageElements.Charting.Axes.DateTimeYAxis dateTimeYAxis, Color2 color, float borderWidth,
        Color2 borderColor) : this(name, numericXAxis, dateTimeYAxis, color, borderWidth, borderColor, null)
    {
    }

    /// <summary>
    /// Running date extremes. Both start at DateTime.MinValue, which the setters treat as empty.
    /// </summary>
    private DateTime minDate = DateTime.MinValue;
    private DateTime maxDate = DateTime.MinValue;

    public BarSeries2(string name, BelleTor.PageElements.Charting.Axes.NumericXAxis numericXAxis,
        BelleTor.PageElements.Charting.Axes.DateTimeYAxis dateTimeYAxis, Color2 color, float borderWidth,
        Color2 borderColor, Legend legend) : base(name, numericXAxis, dateTimeYAxis, color, borderWidth,
        borderColor, legend)
    {
        // Assigned after base construction, so the values object refers to a series whose name,
        // axes and styling are already stored.
        BarValues = new BarValues(this);
    }

    /// <summary>
    /// Typed access to the BarValues created in the full constructor.
    /// </summary>
    public BarValues Values => (BarValues) BarValues;

    /// <summary>
    /// Casting through object turns the base-held axis into the numeric X axis type. An axis of
    /// another type makes the cast throw InvalidCastException.
    /// </summary>
    public BelleTor.PageElements.Charting.Axes.NumericXAxis XAxis => (BelleTor.PageElements.Charting.Axes.NumericXAxis) (object) base_GetXAxis;

    public BelleTor.PageElements.Charting.Axes.DateTimeYAxis YAxis => (BelleTor.PageElements.Charting.Axes.DateTimeYAxis) (object) base_GetYAxis;

    internal override DateTime MaxDate
    {
        get => maxDate;

        set
        {
            // The first value only seeds the field. Later values replace it only if they are later
            // in time.
            if (maxDate == DateTime.MinValue)
            {
                maxDate = value;
                return;
            }

            if (value.CompareTo(maxDate) > 0)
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

            // Example: assigning 10 Mar and then 2 Mar makes MinDate 2 Mar, because CompareTo
            // returns a negative number for the earlier date.
            if (value.CompareTo(minDate) < 0)
                minDate = value;
        }
    }
}
