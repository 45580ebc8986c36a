/*
 * Holds one data value of an area series and writes its part of the filled area outline to a
 * ContentWriter. The owning collection calls one drawing method per point in order, passing the
 * index i and the tick count, so the first call opens the outline at the baseline and the last one
 * closes and fills it. Each call also stores page coordinates in XPoint and YPoint, which the
 * later marker and label passes read.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;
using System;

namespace BelleTor.PageElements.Charting.Values;

/// <summary>
/// This class defines properties of class AreaValue.
/// </summary>
internal class AreaValue
{
    internal AreaValue(float value1)
    {
        dataValue = value1;
    }

    #region "Public Properties"

    public DataLabel DataLabel
    {
        set => dataLabel = value;
        get => dataLabel;
    }

    public float Value => dataValue;

    #endregion "Public Properties"

    #region "Internal Properties"

    internal int Index
    {
        get => index;
        set => index = value;
    }

    internal MarkedSeries AreaSeries
    {
        get => areaSeries;
        set => areaSeries = value;
    }

    internal float YPoint
    {
        get => yPoint;
        set => yPoint = value;
    }

    internal float XPoint
    {
        get => xPoint;
        set => xPoint = value;
    }

    #endregion "Internal Properties"

    #region "Internal Methods"

    /// <summary>
    /// Draws without clipping. The height in page units is dataValue * partitionY / BaseInterval,
    /// measured up from the plot bottom and then moved down by the axis minimum in the same units.
    /// For example, Y partition 30, BaseInterval 10, minimum 0 and value 20 give y = 60 and y1 =
    /// plot bottom - 60.
    /// </summary>
    internal void DrawUnclippedSegment(ContentWriter cos, int i, int tick)
    {
        PlotArea plotArea = areaSeries.PlotArea;
        float y1 = 0f;
        float x1 = 0f;
        CategoryAxis xAxis = areaSeries.base_GetXAxis;
        ValueAxis yaxis = areaSeries.base_GetYAxis;
        float partition = xAxis.Partition;
        float partitionY = yaxis.Partition;

        float xPartition = i * partition;
        float y = (dataValue * partitionY) / yaxis.BaseInterval;

        y1 = plotArea.Height + plotArea.Y - y;
        x1 = plotArea.X + partition * xAxis.BaseAxisPaddingInterval + xPartition;

        y1 += yaxis.Minimum * partitionY / yaxis.BaseInterval;

        XPoint = x1;
        YPoint = y1;

        // The first point opens the outline at the baseline directly below it (y1 + y), then rises
        // to the value.
        if (i == 0)
        {
            cos.Write_m_(plotArea.X + partition * xAxis.BaseAxisPaddingInterval, y1 + y);
            cos.Write_l_(x1, y1);
        }
        else
        {
            cos.Write_l_(x1, y1);
        }
        // The last point drops to the baseline under itself, runs back i partitions to the first
        // point's X and fills.
        if (i == tick - 1)
        {
            cos.Write_l_(x1, y1 + y);
            cos.Write_l_(x1 - (i * partition), y1 + y);
            cos.Write_f();
        }
    }

    /// <summary>
    /// Returns the X where the line through (x1, y1) and (x2, y2) reaches height y; the incoming x
    /// is ignored. For (0, 100) to (20, 0) and y = 50, the slope is -5 and the result is 10.
    /// </summary>
    private float GetPointOnIntersection(float x1, float y1, float x2, float y2, float x, float y)
    {
        float slope = (y2 - y1) / (x2 - x1);

        x = ((y - y1) / slope) + x1;
        return x;
    }

    /// <summary>
    /// Draws the segment from this value to nextBarVal, cut at the plot's top and bottom edges.
    /// Heights count from the minimum when it is positive, else from zero, with the baseline
    /// ZeroPosition partitions above the plot bottom. It also sets nextBarVal's XPoint and YPoint,
    /// so the last point gets coordinates without drawing a segment of its own.
    /// </summary>
    internal void DrawClippedSegment(ContentWriter cos, int i, int tick, AreaValue nextBarVal)
    {
        PlotArea plotArea = areaSeries.PlotArea;
        float y1 = 0f;
        float x1 = 0f;
        float y2 = 0f;
        float x2 = 0f;
        float x6 = 0f;
        float y6 = 0f;
        float ylow2 = 0f;
        float ylow = 0f;


        int type = 0;//Unknown Type

        CategoryAxis xAxis = areaSeries.base_GetXAxis;
        ValueAxis yaxis = areaSeries.base_GetYAxis;
        float minimum = yaxis.Minimum;

        float partition = xAxis.Partition;
        float partitionY = yaxis.Partition;

        float yMinimun = minimum;

        float yMaximum = yaxis.Maximum;

        float xPartition = i * partition;
        float nextXPartition = (i + 1) * partition;

        float y;
        float y3;
        if (minimum > 0)
        {
            y = (dataValue - minimum) * partitionY / yaxis.BaseInterval;
            y3 = (nextBarVal.Value - minimum) * partitionY / yaxis.BaseInterval;
        }
        else
        {
            y = (dataValue * partitionY) / yaxis.BaseInterval;
            y3 = (nextBarVal.Value * partitionY) / yaxis.BaseInterval;
        }
        y1 = plotArea.Height + plotArea.Y - y - (partitionY * yaxis.ZeroPosition);
        x1 = plotArea.X + partition * xAxis.BaseAxisPaddingInterval + xPartition;

        y2 = plotArea.Height + plotArea.Y - y3 - (partitionY * yaxis.ZeroPosition);
        x2 = plotArea.X + partition * xAxis.BaseAxisPaddingInterval + nextXPartition;

        nextBarVal.XPoint = x2;
        nextBarVal.YPoint = y2;

        XPoint = x1;
        YPoint = y1;
        // ylow is the bottom edge and ylow2 the top edge; x6 is where the segment's line crosses
        // the bottom edge.
        ylow = plotArea.Height + plotArea.Y;
        ylow2 = plotArea.Y;
        x6 = GetPointOnIntersection(x1, y1, x2, y2, x6, ylow);

        // These checks classify the pair against [Minimum, Maximum], and their conditions don't
        // overlap. If both values are below the minimum, or both are above the maximum, type stays
        // 0 and no segment line is written. For types 4 to 7, y6 receives the X where the line
        // meets the top edge and is used below as an X coordinate.
        if (dataValue < yMinimun && nextBarVal.Value >= yMinimun && nextBarVal.Value <= yMaximum)
        {
            type = 1;
        }
        if (dataValue >= yMinimun && dataValue <= yMaximum && nextBarVal.Value >= yMinimun && nextBarVal.Value <= yMaximum)
        {
            type = 2;
        }
        if (dataValue >= yMinimun && dataValue <= yMaximum && nextBarVal.Value < yMinimun)
        {
            type = 3;
        }
        if (dataValue < yMinimun && nextBarVal.Value > yMaximum)
        {
            type = 4;
            y6 = GetPointOnIntersection(x1, y1, x2, y2, y6, ylow2);
        }
        if (dataValue > yMaximum && nextBarVal.Value < yMinimun)
        {
            type = 7;
            y6 = GetPointOnIntersection(x1, y1, x2, y2, y6, ylow2);
        }
        if (dataValue >= yMinimun && dataValue <= yMaximum && nextBarVal.Value > yMaximum)
        {
            y6 = GetPointOnIntersection(x1, y1, x2, y2, y6, ylow2);
            type = 5;
        }
        if (dataValue > yMaximum && nextBarVal.Value >= yMinimun && nextBarVal.Value <= yMaximum)
        {
            y6 = GetPointOnIntersection(x1, y1, x2, y2, y6, ylow2);
            type = 6;
        }

        // The first segment opens the outline at the bottom-left corner and runs up the left edge
        // when the first value is above the maximum; otherwise it opens at the baseline below the
        // first point.
        if (i == 0)
        {
            if (dataValue > yMaximum)
            {
                cos.Write_m_(plotArea.X, plotArea.Y + plotArea.Height);
                cos.Write_l_(plotArea.X, plotArea.Y);
            }
            else
            {
                cos.Write_m_(plotArea.X + partition * xAxis.BaseAxisPaddingInterval, y1 + y);
            }
        }

        // With Area of series as this
        if (type == 1)
        {
            // A next value exactly at the minimum meets the bottom edge at x6. Otherwise the path
            // runs along the bottom edge to x6 and up to the next point.
            if (nextBarVal.Value == yMinimun)
            {
                cos.Write_l_(x6, ylow);
            }
            else
            {
                cos.Write_l_(plotArea.X, plotArea.Y + plotArea.Height);
                cos.Write_l_(x6, ylow);
                cos.Write_l_(x2, y2);
            }
        }
        else if (type == 2)
        {
            cos.Write_l_(x1, y1);
            cos.Write_l_(x2, y2);
        }
        else if (type == 3)
        {
            cos.Write_l_(x1, y1);
            cos.Write_l_(x6, ylow);
        }
        else if (type == 4)
        {
            cos.Write_l_(x6, ylow);
            cos.Write_l_(y6, ylow2);
        }
        else if (type == 7)
        {
            cos.Write_l_(y6, ylow2);
            cos.Write_l_(x6, ylow);
        }
        else if (type == 5)
        {
            cos.Write_l_(x1, y1);
            cos.Write_l_(y6, ylow2);
        }
        else if (type == 6)
        {
            if (nextBarVal.Value == yMaximum)
            {
                cos.Write_l_(y6, ylow2);
            }
            else
            {
                cos.Write_l_(y6, ylow2);
                cos.Write_l_(x2, y2);
            }
        }
        // The segment ending at the last point closes the outline at the baseline below x2, runs
        // back (i + 1) partitions and fills. A next value above the maximum first goes to the top
        // edge and down the right side.
        if (i == tick - 2)
        {
            if (nextBarVal.Value > yMaximum)
            {
                cos.Write_l_(x2, plotArea.Y);
                cos.Write_l_(x2, plotArea.Y + plotArea.Height);
                cos.Write_l_(x2 - ((i + 1) * partition), y2 + y3);
                cos.Write_f();
            }
            else
            {
                cos.Write_l_(x2, y2 + y3);
                cos.Write_l_(x2 - ((i + 1) * partition), y2 + y3);
                cos.Write_f();
            }
        }
    }

    #endregion "Internal Methods"

    #region "Private Variables"

    private MarkedSeries areaSeries;
    private float xPoint;
    private float yPoint;
    private int index;
    private DataLabel dataLabel;
    private float dataValue;

    #endregion "Private Variables"
}
