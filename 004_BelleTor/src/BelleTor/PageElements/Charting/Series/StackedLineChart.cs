/*
 * Groups line series into one stacked line chart on a date-time X axis and a category Y axis. Add
 * and the indexer go through the base collection, and entries are cast back to LineSeries when
 * read. MinDate and MaxDate track the widest date range assigned, starting from DateTime.MinValue
 * as the unset marker.
 */
using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Series;

internal class StackedLineChart : StackedLineGroup
{
    public StackedLineChart() : base(null, null)
    {
    }

    public StackedLineChart(BelleTor.PageElements.Charting.Axes.DateTimeXAxis xAxis,
        BelleTor.PageElements.Charting.Axes.CategoryYAxis yAxis) : base(xAxis, yAxis)
    {
    }

    public StackedLineChart(BelleTor.PageElements.Charting.Axes.CategoryYAxis yAxis) : base(null, yAxis)
    {
    }

    public StackedLineChart(BelleTor.PageElements.Charting.Axes.DateTimeXAxis xAxis,
        BelleTor.PageElements.Charting.Axes.CategoryYAxis yAxis, Legend legend) : base(xAxis, yAxis)
    {
        // Only this overload sets a legend; the other constructors do not assign one.
        Legend = legend;
    }

    private DateTime minDate = DateTime.MinValue;
    private DateTime maxDate = DateTime.MinValue;

    /// <summary>
    /// The cast expects every member to be a LineSeries, as Add guarantees for the entries it adds.
    /// </summary>
    public LineSeries this[int index] => (LineSeries) base_Get(index);

#pragma warning disable IDE1006 // Naming Styles
    public BelleTor.PageElements.Charting.Axes.DateTimeXAxis XAxis => (BelleTor.PageElements.Charting.Axes.DateTimeXAxis) (object) base_GetXAxis;

    public BelleTor.PageElements.Charting.Axes.CategoryYAxis YAxis => (BelleTor.PageElements.Charting.Axes.CategoryYAxis) (object) base_GetYAxis;
#pragma warning restore IDE1006 // Naming Styles

    public void Add(LineSeries element)
    {
        base_Add(element);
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
