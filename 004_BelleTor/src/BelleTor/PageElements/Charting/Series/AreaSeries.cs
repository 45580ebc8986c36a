/*
 * Defines an area series plotted against a date-time X axis and a numeric Y axis. Every
 * constructor overload leads into the six-argument one, which hands name, axes, color, marker and
 * legend to the base and then attaches an AreaValues collection that refers back to this series.
 * MinDate and MaxDate hold running extremes: an assignment widens the stored range instead of
 * replacing it, so dates can be fed in one at a time.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series;

internal class AreaSeries : MarkedSeries
{
    /// <summary>
    /// Name-only form: axes, color, marker and legend all pass as null to the full constructor.
    /// </summary>
    public AreaSeries(string name) : this(name, null, null, null, null, null)
    {
    }

    public AreaSeries(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis xAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis yAxis) : this(name, xAxis, yAxis, null, null, null)
    {
    }

    public AreaSeries(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis xAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis yAxis, Color2 color) : this(name, xAxis, yAxis,
        color, null, null)
    {
    }

    public AreaSeries(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis xAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis yAxis, Color2 color, Legend legend) : this(name,
        xAxis, yAxis, color, null, legend)
    {
    }

    public AreaSeries(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis xAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis yAxis, Color2 color, Marker marker) : this(name,
        xAxis, yAxis, color, marker, null)
    {
    }

    /// <summary>
    /// DateTime.MinValue marks a date as not yet set, and the first assignment to MinDate or
    /// MaxDate replaces it outright.
    /// </summary>
    private DateTime minDate = DateTime.MinValue;
    private DateTime maxDate = DateTime.MinValue;

    public AreaSeries(string name, BelleTor.PageElements.Charting.Axes.DateTimeXAxis xAxis,
        BelleTor.PageElements.Charting.Axes.NumericYAxis yAxis, Color2 color, Marker marker,
        Legend legend) : base(name, xAxis, yAxis, color, marker, legend)
    {
        // The values object is created after the base constructor has run, and it holds a
        // reference to this series.
        AreaValues = new AreaValues(this);
    }

    /// <summary>
    /// The base exposes the axis without its concrete type; casting through object returns it as
    /// the date-time axis type.
    /// </summary>
    public BelleTor.PageElements.Charting.Axes.DateTimeXAxis XAxis => (BelleTor.PageElements.Charting.Axes.DateTimeXAxis) (object) base_GetXAxis;

    public BelleTor.PageElements.Charting.Axes.NumericYAxis YAxis => (BelleTor.PageElements.Charting.Axes.NumericYAxis) (object) base_GetYAxis;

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

            // Example: assigning 5 Jan, then 3 Jan, then 9 Jan leaves MaxDate at 9 Jan. The 3 Jan
            // call changes nothing because it is not later.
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

            if (DateTime.Compare(value, minDate) < 0)
                minDate = value;
        }
    }

    /// <summary>
    /// Typed view of the AreaValues instance created in the constructor.
    /// </summary>
    public AreaValues Values => (AreaValues) AreaValues;
}
