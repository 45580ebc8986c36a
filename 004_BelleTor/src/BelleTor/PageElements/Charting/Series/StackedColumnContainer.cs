/*
 * Lays out a group of stacked column series and computes the value range their stacks cover. Each
 * method begins with GetColumnSeries, which casts each member and has it compute its
 * PositionArray. GetPositionCount is called after that because it reads those arrays. Min and max
 * sum the negative or positive values in each X slot and keep the extreme. Draw totals the
 * absolute values per slot and hands the totals, with the stack position and the series count, to
 * each series to write. Render writes each member's values directly, without stacking.
 */
using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Series;

internal abstract class StackedColumnContainer : StackedSeriesLayout
{
    private int position;

    internal StackedColumnContainer(BelleTor.PageElements.Charting.Axes.CategoryAxis xAxis,
        BelleTor.PageElements.Charting.Axes.ValueAxis yAxis) : base(xAxis, yAxis)
    {
        // Stacked columns are drawn behind the axes.
        DrawBehindAxis = true;
    }

    /// <summary>
    /// Write-only; Draw passes this value to each series as the stack's position.
    /// </summary>
    internal int Position
    {
        set { position = value; }
    }

    internal override void ComputeMinValue()
    {
        ColumnSeriesBase[] listArray = GetColumnSeries();
        int numberOfPositions = GetPositionCount();
        float[] numArray = new float[numberOfPositions];
        float[] positionArray = new float[1];
        // numArray[i] collects the sum of the negative values in slot i. A series shorter than the
        // slot count adds nothing for the slots it lacks.
        for (int i = 0; i < numberOfPositions; i++)
        {
            for (int index = 0; index < listArray.Length; ++index)
            {
                positionArray = listArray[index].StackedColumnValues.PositionArray;
                if (i < positionArray.Length && positionArray[i] < 0.0)
                    numArray[i] += positionArray[i];
            }
        }

        // Example: slot sums of -3, 0 and -7 sort so that -7 comes first, which makes MinValue -7.
        // With no slots, MinValue is left unchanged.
        if (numberOfPositions > 0)
        {
            Array.Sort(numArray);
            MinValue = numArray[0];
        }
    }

    internal override void ComputeMaxValue()
    {
        ColumnSeriesBase[] listArray = GetColumnSeries();
        int numberOfPositions = GetPositionCount();
        float[] numArray = new float[numberOfPositions];
        float[] positionArray = new float[1];
        for (int i = 0; i < numberOfPositions; i++)
        {
            for (int index = 0; index < listArray.Length; ++index)
            {
                positionArray = listArray[index].StackedColumnValues.PositionArray;
                // Only positive parts are added, so negative values never lower the top of a
                // column.
                if (i < positionArray.Length && positionArray[i] > 0.0)
                    numArray[i] += positionArray[i];
            }
        }

        if (numberOfPositions > 0)
        {
            Array.Sort(numArray);
            // After sorting, the last element is the tallest positive stack.
            MaxValue = numArray[numberOfPositions - 1];
        }
    }

    internal override void ComputeMinPercentValue()
    {
        ColumnSeriesBase[] listArray = GetColumnSeries();
        int numberOfPositions = GetPositionCount();
        float[] numArray1 = new float[numberOfPositions];
        float[] numArray2 = new float[numberOfPositions];
        float[] positionArray = new float[1];
        for (int index1 = 0; index1 < numberOfPositions; ++index1)
        {
            for (int index2 = 0; index2 < listArray.Length; ++index2)
            {
                positionArray = listArray[index2].StackedColumnValues.PositionArray;
                if (index1 < positionArray.Length)
                {
                    // numArray1 collects the slot's absolute total and numArray2 its negative
                    // part.
                    numArray1[index1] += Math.Abs(positionArray[index1]);
                    if (positionArray[index1] < 0.0)
                        numArray2[index1] += positionArray[index1];
                }
            }

            // Example: values 6 and -2 give totals 8 and -2, a ratio of -25 percent. MinValue is
            // lowered only when the ratio is below its current value.
            if ((100f * (numArray2[index1] / numArray1[index1])) < MinValue)
                MinValue = 100f * (numArray2[index1] / numArray1[index1]);
        }
    }

    internal override void Draw(Core.BelleTor.IO.ContentWriter stream)
    {
        ColumnSeriesBase[] listArray = GetColumnSeries();
        int numberOfSeries = 0;
        // Date-time stacks take their series count from a different plot-area total than indexed
        // stacks.
        if (this is DateTimeStackedColumnLineSeries)
        {
            numberOfSeries = PlotArea.Series.DateTimeStackedColumnsCount;
        }
        else
        {
            numberOfSeries = PlotArea.Series.IndexedStackedColumnsCount;
        }

        WriteStackedColumns(stream, listArray, position, numberOfSeries);
    }

    internal override void Render(Core.BelleTor.IO.ContentWriter stream)
    {
        for (int i = 0; i < SeriesLists.Count; i++)
        {
            ((ColumnSeriesBase) SeriesLists[i]).WriteValues(stream);
        }
    }

    private void WriteStackedColumns(Core.BelleTor.IO.ContentWriter stream, ColumnSeriesBase[] listArray,
        int position, int numberOfSeries)
    {
        // listPositions holds each slot's absolute total, and the same array is passed unchanged
        // to every series.
        float[] listPositions = new float[GetPositionCount()];
        float[] positionArray = new float[1];
        for (int index1 = 0; index1 < listPositions.Length; ++index1)
        {
            for (int index2 = 0; index2 < listArray.Length; ++index2)
            {
                positionArray = listArray[index2].StackedColumnValues.PositionArray;
                if (index1 < positionArray.Length)
                    listPositions[index1] += Math.Abs(positionArray[index1]);
            }
        }

        for (int i = 0; i < listArray.Length; i++)
        {
            listArray[i].WriteStackedValues(stream, listArray, i, position, numberOfSeries, listPositions);
        }
    }

    private ColumnSeriesBase[] GetColumnSeries()
    {
        ColumnSeriesBase[] listArray = new ColumnSeriesBase[SeriesLists.Count];
        for (int i = 0; i < SeriesLists.Count; i++)
        {
            listArray[i] = (ColumnSeriesBase) SeriesLists[i];
            // Positions are recomputed on every call, so each compute and draw pass sees the
            // current values.
            listArray[i].StackedColumnValues.ComputePositions();
        }

        return listArray;
    }

    /// <summary>
    /// Number of X slots of the stack: the longest PositionArray among the members, so it is read
    /// after GetColumnSeries has computed the positions.
    /// </summary>
    private int GetPositionCount()
    {
        int count = 0;
        for (int i = 0; i < SeriesLists.Count; i++)
        {
            count = Math.Max(count, ((ColumnSeriesBase) SeriesLists[i]).StackedColumnValues.PositionArray.Length);
        }

        return count;
    }
}
