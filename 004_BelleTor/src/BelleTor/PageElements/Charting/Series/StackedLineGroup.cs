/*
 * Lays out stacked line series and derives the stack's value range and the totals used for
 * drawing. Each calculation first takes the slot count as the largest MaxPosition among the
 * members. It then walks slot by slot through every series in list order, adding up the values
 * from GetValue. Min and max track the lowest and highest running sum reached anywhere in a stack.
 * SumAbsolutePositions totals the magnitudes per slot, and Draw and Render pass those totals to
 * each series for writing.
 */
using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Series;

internal abstract class StackedLineGroup : StackedSeriesLayout
{
    internal StackedLineGroup(BelleTor.PageElements.Charting.Axes.CategoryAxis xAxis,
        BelleTor.PageElements.Charting.Axes.ValueAxis yAxis) : base(xAxis, yAxis)
    {
        // Lines are drawn over the axes, unlike stacked columns.
        DrawBehindAxis = false;
    }

    internal int GetMaxLinePosition()
    {
        int maxPosition = 0;
        for (int i = 0; i < SeriesLists.Count; i++)
        {
            LineSeriesBase seriesList = (LineSeriesBase) SeriesLists[i];
            // MaxPosition is recalculated only for series that have values; an empty series keeps
            // its stored MaxPosition.
            if (seriesList.StackedLineValues.Count > 0)
                seriesList.StackedLineValues.CalculateMaxPosition();
            if (seriesList.StackedLineValues.MaxPosition > maxPosition)
                maxPosition = seriesList.StackedLineValues.MaxPosition;
        }

        return maxPosition;
    }

    internal override void ComputeMinValue()
    {
        int numberOfPositions = GetMaxLinePosition();

        float[] listPositions = new float[numberOfPositions];
        for (int i = 0; i < numberOfPositions; i++)
        {
            float positionNegative = 0;
            float position = 0;
            for (int j = 0; j < SeriesLists.Count; j++)
            {
                LineSeriesBase seriesList = (LineSeriesBase) SeriesLists[j];
                // The running total, not the single value, is compared, so the minimum is the
                // lowest point any line in the stack reaches. Example: values 2, -5 and 1 give
                // totals 2, -3 and -2, so the slot records -3.
                position += seriesList.StackedLineValues.GetValue(i);
                if (position < positionNegative)
                    positionNegative = position;
            }

            // A stack that never drops below zero records 0 for its slot.
            listPositions[i] = positionNegative;
        }

        // Sorting and taking the first element picks the lowest slot. MinValue is untouched when
        // there are no slots.
        if (numberOfPositions > 0)
        {
            Array.Sort(listPositions);
            MinValue = listPositions[0];
        }
    }

    internal override void ComputeMaxValue()
    {
        int numberOfPositions = GetMaxLinePosition();
        float[] listPositions = new float[numberOfPositions];
        for (int i = 0; i < numberOfPositions; i++)
        {
            float positionPositive = 0;
            float position = 0;
            for (int j = 0; j < SeriesLists.Count; j++)
            {
                LineSeriesBase seriesList = (LineSeriesBase) SeriesLists[j];
                // Example: values 4, -1 and 3 give running totals 4, 3 and 6, so the slot's
                // maximum is 6.
                position += seriesList.StackedLineValues.GetValue(i);
                if (position > positionPositive)
                    positionPositive = position;
            }

            listPositions[i] = positionPositive;
        }

        if (numberOfPositions > 0)
        {
            Array.Sort(listPositions);
            // After sorting, the last element is the highest running total over all slots.
            MaxValue = listPositions[numberOfPositions - 1];
        }
    }

    internal override void ComputeMinPercentValue()
    {
        int numberOfPositions = GetMaxLinePosition();

        float[] numArray1 = new float[numberOfPositions];
        float[] numArray2 = new float[numberOfPositions];
        for (int i = 0; i < numberOfPositions; i++)
        {
            float positionNegative = 0;
            float positionPositive = 0;
            float position = 0;
            for (int j = 0; j < SeriesLists.Count; j++)
            {
                LineSeriesBase seriesList = (LineSeriesBase) SeriesLists[j];
                // Each value adds its magnitude, so the running total here only ever grows.
                if (seriesList.StackedLineValues.GetValue(i) < 0)
                    position += seriesList.StackedLineValues.GetValue(i) * -1;
                else
                    position += seriesList.StackedLineValues.GetValue(i);
                if (position < positionNegative)
                    positionNegative = position;
                if (position > positionPositive)
                    positionPositive = position;
            }

            numArray1[i] = positionNegative;
            numArray2[i] = positionPositive;
            // The ratio of the two tracked totals, times 100, lowers MinValue only when it is
            // below the current value.
            if ((100f * (numArray1[i] / numArray2[i])) < MinValue)
                MinValue = 100f * (numArray1[i] / numArray2[i]);
        }
    }

    internal override void Draw(Core.BelleTor.IO.ContentWriter stream)
    {
        int numberOfSeries = 0;
        for (int i = 0; i < SeriesLists.Count; i++)
        {
            LineSeriesBase seriesList = (LineSeriesBase) SeriesLists[i];
            if (seriesList.StackedLineValues.Count > 0)
            {
                seriesList.StackedLineValues.CalculateMaxPosition();
            }

            if (seriesList.StackedLineValues.MaxPosition > numberOfSeries)
                numberOfSeries = seriesList.StackedLineValues.MaxPosition;
        }

        // The per-slot totals of magnitudes are shared by every series while it writes its
        // positions.
        float[] positions = SumAbsolutePositions(numberOfSeries);
        for (int j = 0; j < SeriesLists.Count; j++)
        {
            if (j != 0)
                ((LineSeriesBase) SeriesLists[j]).WriteStackedLinePositions(stream, positions, j, SeriesLists);
            else
                ((LineSeriesBase) SeriesLists[j]).WriteStackedLinePositions(stream, positions, j, SeriesLists);
        }
    }

    /// <summary>
    /// Returns, for each slot i, the sum of the absolute values of all series. Example: values 3,
    /// -2 and 5 in slot 0 give 10.
    /// </summary>
    internal float[] SumAbsolutePositions(int numberOfPositions)
    {
        float[] positions = new float[numberOfPositions];
        for (int i = 0; i < numberOfPositions; i++)
        {
            float position = 0;
            for (int j = 0; j < SeriesLists.Count; j++)
            {
                LineSeriesBase seriesList = (LineSeriesBase) SeriesLists[j];

                float value;
                if (seriesList.StackedLineValues.GetValue(i) < 0)
                    value = seriesList.StackedLineValues.GetValue(i) * -1;
                else
                    value = seriesList.StackedLineValues.GetValue(i);
                position += value;
            }

            positions[i] = position;
        }

        return positions;
    }

    internal override void Render(Core.BelleTor.IO.ContentWriter stream)
    {
        int numberOfPositions = 0;
        for (int i = 0; i < SeriesLists.Count; i++)
        {
            LineSeriesBase seriesList = (LineSeriesBase) SeriesLists[i];
            // Uses each series' stored MaxPosition without recalculating it, so the count reflects
            // the last calculation made elsewhere.
            if (seriesList.StackedLineValues.MaxPosition > numberOfPositions)
                numberOfPositions = seriesList.StackedLineValues.MaxPosition;
        }

        float[] positions = SumAbsolutePositions(numberOfPositions);
        for (int j = 0; j < SeriesLists.Count; j++)
        {
            LineSeriesBase seriesList = (LineSeriesBase) SeriesLists[j];
            // A null series or a series with no values writes nothing.
            if (seriesList != null && seriesList.StackedLineValues.Count > 0)
                seriesList.WriteLinePositions(stream, positions);
        }
    }

    /// <summary>
    /// Largest MaxPosition across members, returned as a float. Members that are not line series
    /// are skipped, and each line series recalculates its MaxPosition on every read.
    /// </summary>
    internal override float MaxPosition
    {
        get
        {
            float positionMax = 0;
            for (int i = 0; i < SeriesLists.Count; i++)
            {
                if (SeriesLists[i] is LineSeriesBase)
                {
                    ((LineSeriesBase) SeriesLists[i]).StackedLineValues.CalculateMaxPosition();
                    if (positionMax < ((LineSeriesBase) SeriesLists[i]).StackedLineValues.MaxPosition)
                        positionMax = ((LineSeriesBase) SeriesLists[i]).StackedLineValues.MaxPosition;
                }
            }

            return positionMax;
        }
    }
}
