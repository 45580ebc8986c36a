/*
 * Stores the values of one bar series, updates the series' value and position ranges as values
 * arrive, and draws bars, borders and labels. BuildBarValueArray must run first to lay the values
 * out by slot. DrawBars then fills every bar and strokes the borders afterwards. DrawBarDataLabels
 * skips zero-length bars, and bar lengths are computed only in DrawBars, so it must come after it.
 */
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Series;
using Graphics.BelleTor;
using System;
using System.Collections;

namespace BelleTor.PageElements.Charting.Values;

/// <summary>
/// This class represents a collection of BarValue objects.
/// </summary>
internal abstract class BarValueCollection
{
    internal BarValueCollection(BarSeries barSeries)
    {
        this.barSeries = barSeries;
        values = new System.Collections.ArrayList();
    }

    #region "Public Methods"

    /// <summary>
    /// Adding the same object a second time throws ChartException. Date values pass their Position
    /// to MaxDate and MinDate, and indexed values pass theirs to MaxPosition and MinPosition. Plain
    /// values extend the position range by count. Every value goes to MaxValue and MinValue, and
    /// the series' setters decide what to keep.
    /// </summary>
    internal void AddValue(BarValue barValue)
    {
        if (!values.Contains(barValue))
        {
            values.Add(barValue);
            barValue.BarSeries = barSeries;

            if (barValue is DateBarValue)
            {
                barSeries.MaxDate = ((DateBarValue)barValue).Position;
                barSeries.MinDate = ((DateBarValue)barValue).Position;
            }
            else if (barValue is IndexedBarValue)
            {
                barSeries.MaxPosition = ((IndexedBarValue)barValue).Position;
                if (values.Count == 1)
                {
                    barSeries.MinPosition = 0;
                }
                barSeries.MinPosition = ((IndexedBarValue)barValue).Position;
            }
            else
            {
                UpdatePositionRange();
            }
            UpdateValueRange(barValue.Value);
        }
        else
        {
            throw new ChartException("Same BarValue object can't be added more than once.");
        }
    }

    #endregion "Public Methods"

    #region "Public Properties"

    public int Count => values.Count;

    public BarValue this[int index] => (BarValue)values[index];

    #endregion "Public Properties"

    #region "Internal Methods"

    /// <summary>
    /// Puts IndexedBarValue entries at Position and DateBarValue entries at Indexed, growing the
    /// array as needed. Plain values go to their list position, which they record in Indexed. A
    /// negative date slot throws ChartException, and unclaimed slots stay 0.
    /// </summary>
    internal void BuildBarValueArray()
    {
        valueArray = new float[values.Count];
        BarValue val = null;
        DateBarValue dateVal = null;
        IndexedBarValue posVal = null;
        for (int i = 0; i < values.Count; i++)
        {
            val = (BarValue)values[i];
            if (val is IndexedBarValue)
            {
                posVal = (IndexedBarValue)val;
                if (posVal.Position < valueArray.Length)
                {
                    valueArray[posVal.Position] = posVal.Value;
                }
                else
                {
                    ResizeValueArray(posVal.Position);
                    valueArray[posVal.Position] = posVal.Value;
                }
            }
            else if (val is DateBarValue)
            {
                dateVal = (DateBarValue)val;
                int indexed = dateVal.Indexed;
                if (indexed < 0)
                {
                    throw new ChartException("position should not be less than minDate.");
                }
                else if (indexed < valueArray.Length)
                {
                    valueArray[indexed] = dateVal.Value;
                }
                else
                {
                    ResizeValueArray(indexed);
                    valueArray[indexed] = dateVal.Value;
                }
            }
            else
            {
                valueArray[i] = val.Value;
                val.Indexed = i;
            }
        }
    }

    #endregion "Internal Methods"

    #region "Protected Methods"

    /// <summary>
    /// Draws slot by slot; with clipping on, slots at or past the Y axis Tick count are skipped. A
    /// slot with no matching value, such as a 0 gap, draws nothing. index and barIndex are passed
    /// on as the bar's band number and band count.
    /// </summary>
    internal void DrawBars(ContentWriter cos, int index, int barIndex)
    {
        BarValue val = null;
        int j = -1;

        if (values.Count > 0)
        {
            cos.SetGraphicsMode();
            j = 0;
            for (; j < valueArray.Length; j++)
            {
                if (!barSeries.PlotArea.ClipToPlotArea || (barSeries.PlotArea.ClipToPlotArea && j < barSeries.base_GetYAxis.Tick))
                {
                    val = FindValue(valueArray[j], j);
                    if (val != null)
                    {
                        val.DrawBar(cos, j, index, barIndex);
                    }
                }
            }
            DrawBarBorders(cos);
        }
    }

    internal void DrawBarDataLabels(ContentWriter cos)
    {
        BarValue val = null;

        for (int j = 0; j < valueArray.Length; j++)
        {
            if (!barSeries.PlotArea.ClipToPlotArea || (barSeries.PlotArea.ClipToPlotArea && j < barSeries.base_GetYAxis.Tick))
            {
                val = FindValue(valueArray[j], j);
                if (val != null && val.BarWidth != 0)
                {
                    val.DrawBarDataLabel(cos, j);
                }
            }
        }
    }

    #endregion "Protected Methods"

    #region "Private Methods"

    /// <summary>
    /// Borders are drawn only when the series has a BorderColor. They come after all fills, with
    /// line width, solid style and stroke color set once for the whole pass.
    /// </summary>
    private void DrawBarBorders(ContentWriter cos)
    {
        BarValue val = null;
        int j = -1;

        if (values.Count > 0 && barSeries.BorderColor != null)
        {
            cos.SetLineWidth(barSeries.BorderWidth);
            cos.SetLineStyle(DashPattern.Solid);
            cos.SetStrokeColor(barSeries.BorderColor);
            j = 0;
            for (; j < valueArray.Length; j++)
            {
                if (!barSeries.PlotArea.ClipToPlotArea || (barSeries.PlotArea.ClipToPlotArea && j < barSeries.base_GetYAxis.Tick))
                {
                    val = FindValue(valueArray[j], j);
                    if (val != null && val.BarWidth != 0)
                    {
                        val.DrawBarBorder(cos);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first value whose slot (Position or Indexed) and value both match the arguments,
    /// or null.
    /// </summary>
    private BarValue FindValue(float val, int ind)
    {
        for (int i = 0; i < values.Count; i++)
        {
            BarValue barVal = (BarValue)values[i];
            if (barVal is IndexedBarValue)
            {
                IndexedBarValue posVal = (IndexedBarValue)barVal;
                if (val == posVal.Value && ind == posVal.Position)
                {
                    return barVal;
                }
            }
            else if (barVal is DateBarValue)
            {
                DateBarValue dateVal = (DateBarValue)barVal;
                if (val == dateVal.Value && ind == dateVal.Indexed)
                {
                    return barVal;
                }
            }
            else if (val == barVal.Value && ind == barVal.Indexed)
            {
                return barVal;
            }
        }
        return null;
    }

    private void UpdateValueRange(float value)
    {
        barSeries.MaxValue = value;
        barSeries.MinValue = value;
    }

    /// <summary>
    /// The first plain value sets the range to 0..0. Each later one raises MaxPosition by one while
    /// the count exceeds it, so three plain values give MaxPosition 2.
    /// </summary>
    private void UpdatePositionRange()
    {
        if (values.Count == 1)
        {
            barSeries.MinPosition = 0;
            barSeries.MaxPosition = 0;
        }
        else if (values.Count > barSeries.MaxPosition)
        {
            barSeries.MaxPosition = barSeries.MaxPosition + 1;
        }
    }

    /// <summary>
    /// Grows valueArray to maxIndex + 1 slots, keeping the existing entries.
    /// </summary>
    private void ResizeValueArray(int maxIndex)
    {
        float[] tempArray = new float[maxIndex + 1];
        Array.Copy(valueArray, 0, tempArray, 0, valueArray.Length);
        valueArray = tempArray;
    }

    #endregion "Private Methods"

    #region "Private Variables"

    private System.Collections.ArrayList values;
    private float[] valueArray = new float[1];
    private BarSeries barSeries;
    #endregion "Private Variables"
}
