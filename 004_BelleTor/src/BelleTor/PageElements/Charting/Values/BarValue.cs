/*
 * Holds one value of a bar series and draws it as a horizontal bar. The X axis gives the bar's
 * length and the Y axis gives its slot and thickness. DrawBar computes barX, barY, barWidth and
 * barHeight, clips them and fills the rectangle. DrawBarDataLabel and DrawBarBorder reuse those
 * fields, so they place things correctly only after DrawBar has run for the value.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Series;
using System.Text;

namespace BelleTor.PageElements.Charting.Values;

/// <summary>
/// This class defines properties of class BarValue.
/// </summary>
internal class BarValue
{
    internal BarValue(float value1)
    {
        dataValue = value1;
    }

    #region "Public Properties"

    public float Value => dataValue;

    public Color2 Color
    {
        get => color;
        set => color = value;
    }

    public ColumnDataLabel DataLabel
    {
        set => dataLabel = value;
        get => dataLabel;
    }

    #endregion "Public Properties"

    #region "Internal Properties"

    internal BarSeries BarSeries
    {
        get => barSeries;
        set => barSeries = value;
    }

    internal float BarWidth => barWidth;

    internal virtual int Indexed
    {
        get => indexed;
        set => indexed = value;
    }

    #endregion "Internal Properties"

    #region "Internal Methods"

    /// <summary>
    /// barIndex picks this series' band within the slot and totalBars is the band count. The
    /// thickness is split evenly, and barY is reduced by one band plus barIndex bands. Clipping
    /// then trims the length; a zero length draws nothing. The fill color falls back to the series
    /// color, which is then kept.
    /// </summary>
    internal void DrawBar(ContentWriter cos, int index, int barIndex, int totalBars)
    {
        CalculateBarWidth();
        CalculateBarHeight(index, totalBars);
        barHeight = barHeight / totalBars;
        barY -= barHeight + (barIndex * barHeight);

        if (barSeries.base_GetXAxis.Minimum < 0 && barSeries.base_GetXAxis.Maximum < 0 && barSeries.PlotArea.ClipToPlotArea)
        {
            AdjustForNegativeAxis();
        }
        if (barSeries.PlotArea.ClipToPlotArea)
        {
            ClipBarWidth(0);
        }
        if (barWidth != 0)
        {
            if (color == null)
            {
                color = barSeries.Color;
            }
            cos.SetFillColor(color);
            cos.Write_re(barX, barY, barWidth, barHeight);
            cos.Write_f();
        }
    }

    /// <summary>
    /// A missing label is replaced by the series label and kept on the value. Value, Y axis slot
    /// label and series name follow the prefix; the last two get a leading space, and the separator
    /// when an earlier part is shown. The anchor is the bar's end, moved to its start for Base or
    /// its middle for Middle. A negative barHeight requests rotated drawing.
    /// </summary>
    internal void DrawBarDataLabel(ContentWriter cos, int index)
    {
        if (dataLabel == null && barSeries.DataLabel != null)
        {
            dataLabel = barSeries.DataLabel;
        }

        if (dataLabel != null)
        {
            StringBuilder labelText = new StringBuilder();
            labelText.Append(dataLabel.Prefix);
            if (dataLabel.ShowValue)
            {
                labelText.Append(dataValue.ToString(barSeries.ValueFormat));
            }
            if (dataLabel.ShowPosition)
            {
                if (dataLabel.ShowValue)
                {
                    labelText.Append(dataLabel.Separator);
                }
                labelText.Append(" " + barSeries.base_GetYAxis.AxisLabels.GetText(index));
            }
            if (dataLabel.ShowSeries)
            {
                if (dataLabel.ShowPosition || dataLabel.ShowValue)
                {
                    labelText.Append(dataLabel.Separator);
                }
                labelText.Append(" " + barSeries.Name);
            }
            labelText.Append(dataLabel.Suffix);
            dataLabel.ApplyDefaults(barSeries.PlotArea.Chart);

            float xPos = barX + barWidth;
            float yPos = barY + (barHeight / 2);

            bool rotated = false;
            ChartTextBaseline barLocation = dataLabel.Location;
            switch (barLocation)
            {
                case ChartTextBaseline.Base:
                    xPos -= barWidth;
                    break;

                case ChartTextBaseline.Middle:
                    xPos -= barWidth / 2;
                    break;
            }
            rotated = false;
            if (barHeight < 0)
            {
                rotated = true;
            }
            dataLabel.DrawLabel(cos, xPos, yPos, labelText.ToString(), true, false, rotated, dataLabel.Location);
        }
    }

    /// <summary>
    /// Insets the outline by half the border width so the stroke stays inside the bar. For negative
    /// values barWidth is negative, so the X inset runs the other way. Example: border 2 on a
    /// positive bar at X 100 with width 50 gives X 101 and width 48.
    /// </summary>
    internal void DrawBarBorder(ContentWriter cos)
    {
        if (dataValue >= 0)
        {
            cos.Write_re(barX + (barSeries.BorderWidth / 2), barY + (barSeries.BorderWidth / 2),
                barWidth - barSeries.BorderWidth, barHeight - barSeries.BorderWidth);
        }
        else
        {
            cos.Write_re(barX - (barSeries.BorderWidth / 2), barY + (barSeries.BorderWidth / 2),
                barWidth + barSeries.BorderWidth, barHeight - barSeries.BorderWidth);
        }
        cos.Write_S();
    }

    #endregion "Internal Methods"

    #region "Private Methods"

    /// <summary>
    /// Converts the value to a length as value * Partition / BaseInterval. With clipping on and a
    /// positive minimum, the length starts at the minimum and values at or below it get 0. Example:
    /// value 30, minimum 10, Partition 50 and BaseInterval 10 give (30 - 10) * 50 / 10 = 100.
    /// </summary>
    private void CalculateBarWidth()
    {
        barWidth = dataValue;

        if (barSeries.base_GetXAxis.Minimum > 0 && barSeries.PlotArea.ClipToPlotArea)
        {
            if (dataValue > barSeries.base_GetXAxis.Minimum)
            {
                barWidth -= barSeries.base_GetXAxis.Minimum;
            }
            else
            {
                barWidth = 0;
            }
        }
        barWidth = barWidth * barSeries.base_GetXAxis.Partition / barSeries.base_GetXAxis.BaseInterval;
    }

    /// <summary>
    /// Sets aside 1.5 units of the slot for gaps, where one unit is Partition / (totalBars + 1.5).
    /// Example: Partition 40 with two bars gives a unit of about 11.43 and a remaining thickness of
    /// about 22.86, which DrawBar later halves.
    /// </summary>
    private void CalculateBarHeight(int index, int totalBars)
    {
        float unitBarWidth = 0f;
        float position = 0.0f;

        barHeight = barSeries.base_GetYAxis.Partition;
        unitBarWidth = barHeight / (totalBars + 1.5f);
        if (index == 0)
        {
            position = unitBarWidth * 0.75f;
        }
        else
        {
            position = (unitBarWidth * 1.5f * index) + (unitBarWidth * 0.75f);
        }

        barHeight -= unitBarWidth * 1.5f;
        CalculateBarPosition(index, position);
    }

    /// <summary>
    /// The bar starts at value zero, ZeroPosition partitions right of the left edge. When unclipped
    /// with a positive minimum, it starts left of the plot by the minimum's length instead.
    /// </summary>
    private void CalculateBarPosition(int index, float xPosition)
    {
        barX = barSeries.PlotArea.X;
        if (barSeries.base_GetXAxis.Minimum > 0 && !barSeries.PlotArea.ClipToPlotArea)
        {
            barX -= barSeries.base_GetXAxis.Partition * barSeries.base_GetXAxis.Minimum / barSeries.base_GetXAxis.BaseInterval;
        }
        else
        {
            barX += barSeries.base_GetXAxis.Partition * barSeries.base_GetXAxis.ZeroPosition;
        }

        barY = barSeries.PlotArea.Y + barSeries.PlotArea.Height - ((barHeight * index) + xPosition + SeriesPosition);
    }

    private float SeriesPosition
    {
        get
        {
            // Calculating the subbarwidth value and Initial (top) position
            return (barSeries.base_GetYAxis.BaseAxisPaddingInterval * barSeries.base_GetYAxis.Partition) - (barSeries.base_GetYAxis.Partition / 2);
        }
    }

    /// <summary>
    /// Trims a positive bar at the right plot edge and a negative one at the left edge. A trimmed
    /// length whose integer part matches that of minYCoord (under one unit when minYCoord is 0)
    /// becomes 0, so the bar is skipped.
    /// </summary>
    private void ClipBarWidth(float minYCoord)
    {
        float offsetX = 0f;
        if (dataValue >= 0)
        {
            if (barX + barWidth > barSeries.PlotArea.X + barSeries.PlotArea.Width)
            {
                offsetX = (barX + barWidth) - (barSeries.PlotArea.X + barSeries.PlotArea.Width);
                barWidth -= offsetX;

                if ((int)(minYCoord + barWidth) == (int)minYCoord)
                {
                    barWidth = 0;
                    return;
                }
            }
        }
        else if (dataValue < 0)
        {
            if (barX + barWidth < barSeries.PlotArea.X)
            {
                offsetX = barSeries.PlotArea.X - (barX + barWidth);
                barWidth += offsetX;

                if ((int)(minYCoord + barWidth) == (int)minYCoord)
                {
                    barWidth = 0;
                }
            }
        }
    }

    /// <summary>
    /// When the whole X axis is negative, the length loses Maximum's page length and the start
    /// moves by the same amount. Values at or above Maximum get 0.
    /// </summary>
    private void AdjustForNegativeAxis()
    {
        if (dataValue < barSeries.base_GetXAxis.Maximum)
        {
            barWidth -= barSeries.base_GetXAxis.Maximum * barSeries.base_GetXAxis.Partition / barSeries.base_GetXAxis.BaseInterval;
            barX += barSeries.base_GetXAxis.Maximum * barSeries.base_GetXAxis.Partition / barSeries.base_GetXAxis.BaseInterval;
        }
        else
        {
            barWidth = 0;
        }
    }

    #endregion "Private Methods"

    #region "Private Variables"

    private Color2 color;
    private BarSeries barSeries;
    private ColumnDataLabel dataLabel;
    private int indexed = 0;
    private float barX;
    private float barY;
    private float barWidth;
    private float barHeight;

    private float dataValue;

    #endregion "Private Variables"
}
