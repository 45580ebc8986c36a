/*
 * Stores the values of one area series and turns them into a filled area with markers and labels.
 * Values arrive through AddValue. BuildAreaValueArray then lays them out by slot, BuildPoints
 * turns every slot into an AreaValue, DrawArea writes the outline and markers, and
 * DrawAreaDataLabels reads the coordinates that drawing stored. The order matters because each
 * step reads fields the one before fills. Slots that no value claims hold 0 and are drawn as
 * zero-height points.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Series;
using System;
using System.Collections;
using System.Text;

namespace BelleTor.PageElements.Charting.Values;

/// <summary>
/// This class represents a collection of AreaValue objects.
/// </summary>
internal abstract class AreaValueCollection
{
    internal AreaValueCollection(MarkedSeries areaSeries)
    {
        this.areaSeries = areaSeries;
    }

    #region "Public Methods"

    /// <summary>
    /// Binds the value to this series even if it is then rejected, and creates the list on first
    /// use. Adding the same object a second time throws ChartException.
    /// </summary>
    internal void AddValue(AreaValue barVal)
    {
        barVal.AreaSeries = areaSeries;

        if (values != null)
        {
            if (!values.Contains(barVal))
            {
                values.Add(barVal);
            }
            else
            {
                throw new ChartException("Same AreaValue object can't be added more than once.");
            }
        }
        else
        {
            values = new System.Collections.ArrayList();
            values.Add(barVal);
        }
    }

    #endregion "Public Methods"

    #region "Public Properties"

    /// <summary>
    /// Zero until the first AddValue creates the list.
    /// </summary>
    public int Count
    {
        get
        {
            if (values != null)
            {
                return values.Count;
            }
            return 0;
        }
    }

    internal MarkedSeries Series => areaSeries;

    /// <summary>
    /// Returns null rather than throwing when nothing was added or when index is at or past the
    /// count.
    /// </summary>
    public AreaValue this[int index]
    {
        get
        {
            if (values != null && index < values.Count)
            {
                return (AreaValue)values[index];
            }
            return null;
        }
    }

    #endregion "Public Properties"

    #region "Internal Methods"

    /// <summary>
    /// Fills valueArray with one float per slot. Values that carry their own slot
    /// (Stacked100PercentAreaValue.Position, DateTimeAreaValue.Indexed) go there, and the array
    /// grows when needed. Other values go to their list position and record it in Index. At least
    /// one added value is needed, since the list does not exist before that. Example: three plain
    /// values followed by one with Position 5 give six slots, with slots 3 and 4 left at 0.
    /// </summary>
    internal void BuildAreaValueArray()
    {
        valueArray = new float[values.Count];
        AreaValue val = null;
        DateTimeAreaValue dateVal = null;
        Stacked100PercentAreaValue posVal = null;
        for (int i = 0; i < values.Count; i++)
        {
            val = (AreaValue)values[i];
            if (val is Stacked100PercentAreaValue)
            {
                posVal = (Stacked100PercentAreaValue)val;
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
            else if (val is DateTimeAreaValue)
            {
                dateVal = (DateTimeAreaValue)val;
                int indexed = dateVal.Indexed;
                if (indexed < valueArray.Length)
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
                val.Index = i;
            }
        }
    }

    /// <summary>
    /// Grows valueArray to maxIndex + 1 slots and keeps the existing entries; new slots start at 0.
    /// </summary>
    private void ResizeValueArray(int maxIndex)
    {
        float[] tempArray = new float[maxIndex + 1];
        Array.Copy(valueArray, 0, tempArray, 0, valueArray.Length);
        valueArray = tempArray;
    }

    /// <summary>
    /// Returns the first stored value whose slot and value both match, or null. The slot is read
    /// from Indexed, Position or Index, depending on the value's type.
    /// </summary>
    internal AreaValue FindValue(float val, int index)
    {
        for (int i = 0; i < values.Count; i++)
        {
            AreaValue areaVal = (AreaValue)values[i];
            if (areaVal is DateTimeAreaValue)
            {
                DateTimeAreaValue dateVal = (DateTimeAreaValue)areaVal;
                if (dateVal.Indexed == index && dateVal.Value == val)
                {
                    return areaVal;
                }
            }
            else if (areaVal is Stacked100PercentAreaValue)
            {
                Stacked100PercentAreaValue posVal = (Stacked100PercentAreaValue)areaVal;
                if (posVal.Position == index && posVal.Value == val)
                {
                    return areaVal;
                }
            }
            else
            {
                if (areaVal.Index == index && areaVal.Value == val)
                {
                    return areaVal;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the ordered point list used for drawing. A nonzero slot maps back to its AreaValue
    /// through FindValue, so that object's own DataLabel is kept. A zero slot, including a stored
    /// value of exactly 0, gets a new AreaValue(0) bound to this series.
    /// </summary>
    internal void BuildPoints()
    {
        points = new ArrayList();

        for (int i = 0; i < valueArray.Length; i++)
        {
            if (valueArray[i] != 0)
            {
                AreaValue val = FindValue(valueArray[i], i);
                points.Add(val);
            }
            else
            {
                AreaValue val1 = new AreaValue(0);
                val1.AreaSeries = areaSeries;
                points.Add(val1);
            }
        }
    }

    /// <summary>
    /// Must run after DrawArea, because XPoint and YPoint are set while the segments are drawn.
    /// With clipping on, points outside the plot by more than the 0.001 tolerance get no label. The
    /// text is prefix, value, X axis label for the slot, series name and suffix. The separator is
    /// added only once the text is nonempty, so it also follows a nonempty prefix.
    /// </summary>
    internal void DrawAreaDataLabels(ContentWriter cos)
    {
        DataLabel labelObjToUse = null;
        if (areaSeries.DataLabel != null)
        {
            labelObjToUse = areaSeries.DataLabel;
        }
        PlotArea plotArea = areaSeries.PlotArea;
        // A point label overrides the series label for that point only.
        for (int i = 0; i < points.Count; i++)
        {
            AreaValue areaVal = (AreaValue)points[i];
            float x = areaVal.XPoint;
            float y = areaVal.YPoint;
            if (areaVal.DataLabel != null)
            {
                labelObjToUse = areaVal.DataLabel;
            }
            else
            {
                labelObjToUse = areaSeries.DataLabel;
            }
            if (labelObjToUse != null)
            {
                if (!plotArea.ClipToPlotArea || (plotArea.ClipToPlotArea && y + 0.001f >= plotArea.Y && y + 0.001f <= plotArea.Y + plotArea.Height))
                {
                    labelObjToUse.ApplyDefaults(plotArea.Chart);
                    StringBuilder labelText = new StringBuilder();
                    labelText.Append(labelObjToUse.Prefix);
                    if (labelObjToUse.ShowValue)
                    {
                        labelText.Append(areaVal.Value.ToString(areaSeries.ValueFormat));
                    }

                    if (labelObjToUse.ShowPosition)
                    {
                        if (labelText.Length > 0)
                        {
                            labelText.Append((labelObjToUse.Separator + areaSeries.base_GetXAxis.AxisLabels.GetText(i)));
                        }
                        else
                        {
                            labelText.Append(areaSeries.base_GetXAxis.AxisLabels.GetText(i));
                        }
                    }
                    if (labelObjToUse.ShowSeries)
                    {
                        if (labelText.Length > 0)
                        {
                            labelText.Append((labelObjToUse.Separator + areaSeries.Name));
                        }
                        else
                        {
                            labelText.Append(areaSeries.Name);
                        }
                    }
                    labelText.Append(labelObjToUse.Suffix);
                    labelObjToUse.DrawRotatedLabel(cos, x, y, labelText.ToString());
                }
            }
        }
    }

    internal void DrawAreaMarkers(PlotArea plotArea, ContentWriter cos)
    {
        for (int i = 0; i < points.Count; i++)
        {
            AreaValue areaVal = (AreaValue)points[i];
            float x = areaVal.XPoint;
            float y = areaVal.YPoint;
            if (areaSeries.Marker != null)
            {
                // A marker without a color takes the series color and keeps it for later calls.
                if (areaSeries.Marker.Color == null)
                {
                    areaSeries.Marker.Color = areaSeries.Color;
                }

                if ((plotArea.ClipToPlotArea && y <= plotArea.Y + plotArea.Height && y >= plotArea.Y) || !plotArea.ClipToPlotArea)
                {
                    areaSeries.Marker.Draw(cos, x, y);
                }
            }
        }
    }

    #endregion "Internal Methods"

    #region "Protected Methods"

    /// <summary>
    /// With fewer points than X axis ticks, zero points are appended until there are Tick + 1,
    /// bound to the first stored value's series. Clipped drawing walks Tick - 1 neighbouring pairs.
    /// Unclipped drawing passes every point, with the point count as the tick count. Markers are
    /// drawn last, over the fill.
    /// </summary>
    internal void DrawArea(ContentWriter cos)
    {
        AreaValue areaValue = null;
        MarkedSeries series = null;
        PlotArea plotArea = areaSeries.PlotArea;
        if (points.Count < areaSeries.base_GetXAxis.Tick)
        {
            series = ((AreaValue)(values[0])).AreaSeries;
            for (int i = points.Count; i <= areaSeries.base_GetXAxis.Tick; i++)
            {
                areaValue = new AreaValue(0);
                areaValue.AreaSeries = series;
                points.Add(areaValue);
            }
        }
        cos.SetGraphicsMode();
        cos.SetFillColor(areaSeries.Color);
        if (plotArea.ClipToPlotArea)
        {
            for (int i = 0; i < areaSeries.base_GetXAxis.Tick - 1; i++)
            {
                AreaValue areaVal = (AreaValue)points[i];
                AreaValue nextBarVal = (AreaValue)points[i + 1];
                areaVal.DrawClippedSegment(cos, i, areaSeries.base_GetXAxis.Tick, nextBarVal);
            }
        }
        else
        {
            for (int i = 0; i < points.Count; i++)
            {
                AreaValue areaVal = (AreaValue)points[i];
                areaVal.DrawUnclippedSegment(cos, i, points.Count);
            }
        }
        DrawAreaMarkers(plotArea, cos);
    }

    #endregion "Protected Methods"

    #region "Private Variables"

    private System.Collections.ArrayList values;
    private System.Collections.ArrayList points;
    private MarkedSeries areaSeries;
    private float[] valueArray;

    #endregion "Private Variables"
}
