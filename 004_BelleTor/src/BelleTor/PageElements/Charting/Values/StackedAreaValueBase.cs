/*
 * Turns stacked area values into plot-area coordinates and writes the outline of each band to a
 * ContentWriter through Write_m_ and Write_l_. A value's offset is its value times the axis
 * Partition over BaseInterval, measured up from the plot bottom less ZeroPosition partitions.
 * DrawAreaSegment draws one step between categories m and m+1, clips it against the value range
 * widened by the axis padding, and stores edge crossings in the Modified fields of this value and
 * of p. DrawStackedAreaBand draws an unclipped band point and ends the band with Write_f. When
 * closing, both walk f's values backwards and read the XPoint, YPoint and Modified fields that
 * earlier draw calls set on them.
 */
#pragma warning disable CS0109

namespace BelleTor.PageElements.Charting.Values
{
  using System;
  using System.Collections;

  using System.Xml.Serialization;

  using Graphics.BelleTor;
  using Core.BelleTor.IO;
  using BelleTor.PageElements;
  using BelleTor.PageElements.Charting;
  using BelleTor.PageElements.Charting.Axes;
  using BelleTor.PageElements.Charting.Series;
  using AreaSeriesBase = global::BelleTor.PageElements.Charting.Series.StackedAreaSeriesBase;

  /// <summary>
  /// Holds one stacked value and its screen points. XPoint and YPoint are set while drawing. The
  /// Modified pairs record where a segment crossed the top or bottom plot edge: the first crossing
  /// goes in ModifiedXPoint/ModifiedYPoint and a second in ModifiedXPoint1/ModifiedYPoint1. A zero
  /// there means no crossing has been recorded yet.
  /// </summary>
  internal class StackedAreaValueBase
  {
    private float ordinate;
    private AreaSeriesBase areaSeries;
    private DataLabel dataLabel;
    /// <summary>
    /// Distance of this value's stacked total above the zero line, stored by DrawStackedAreaBand so
    /// that a later band can drop from its own top to this one when it closes.
    /// </summary>
    private float stackDistance;
    private float x;
    private float y;
    private int index;
    private float startModifiedX;
    private float startModifiedY;
    private float endModifiedX;
    private float endModifiedY;

    internal StackedAreaValueBase(float value1)
    {
      ordinate = value1;
    }

    public DataLabel DataLabel
    {
      get { return dataLabel; }
      set { dataLabel = value; }
    }

    /// <summary>
    /// Gets or sets the StackedLine Coordinates ModifiedX Point
    /// </summary>
    /// <value>The ModifiedX Point of the current line.</value>
    internal float ModifiedXPoint
    {
      get { return startModifiedX; }
      set { startModifiedX = value; }
    }

    /// <summary>
    /// Gets or sets the StackedLine Coordinates ModifiedY Point
    /// </summary>
    /// <value>The ModifiedY Point of the current line.</value>
    internal float ModifiedYPoint
    {
      get { return startModifiedY; }
      set { startModifiedY = value; }
    }

    /// <summary>
    /// Gets or sets the StackedLine Coordinates ModifiedX Point1
    /// </summary>
    /// <value>The ModifiedX Point1 of the current line.</value>
    internal float ModifiedXPoint1
    {
      get { return endModifiedX; }
      set { endModifiedX = value; }
    }

    /// <summary>
    /// Gets or sets the StackedLine Coordinates ModifiedY Point1
    /// </summary>
    /// <value>The ModifiedY Point1 of the current line.</value>
    internal float ModifiedYPoint1
    {
      get { return endModifiedY; }
      set { endModifiedY = value; }
    }

    /// <summary>
    /// Gets or sets the StackedLine Index.
    /// </summary>
    /// <value>The StackedLine.</value>
    internal int Index
    {
      get { return index; }
      set { index = value; }
    }

    /// <summary>
    /// Gets the line value.
    /// </summary>
    /// <value>The line value.</value>
    public float Value
    {
      get { return ordinate; }
    }

    internal AreaSeriesBase StackedAreaSeries
    {
      get { return areaSeries; }
      set { areaSeries = value; }
    }

    internal float YPoint
    {
      get { return y; }
      set { y = value; }
    }

    internal float XPoint
    {
      get { return x; }
      set { x = value; }
    }


    /// <summary>
    /// Returns the x at which the line through (a, b) and (c, d) reaches height f. The incoming e
    /// is overwritten and only serves as the return slot. Example: (0, 100) to (10, 0) at f = 50
    /// gives slope -10 and x = (50 - 100) / -10 + 0 = 5.
    /// </summary>
    private float Get2Dintersection(float a, float b, float c, float d, float e, float f)
    {
      // Line through the points (a, b) and (c, d), x at y = f
      float m = (d - b) / (c - a);
      e = ((f - b) / m) + a;
      return e;
    }

    /// <summary>
    /// Draws the segment from category m to m + 1 of a band whose stacked values there are q and o.
    /// The start point is stored on this value and the end point on p. cur supplies the opening
    /// point at m == 0. f is the series the band closes back along; null closes it to the axis. nx
    /// and sum feed one extra corner at the end. The outline is finished when m is QNumber - 2, the
    /// last segment.
    /// </summary>
    internal void DrawAreaSegment(ContentWriter g, int m, int QNumber, StackedAreaValueBase p, AreaSeriesBase f, float q, float o, StackedAreaValueBase cur, StackedAreaValueBase nx, float sum)
     {
      float X1 = 0f;
      float X2 = 0f;
      int state = 0;
      PlotArea plotArea = areaSeries.PlotArea;
      CategoryAxis xAxis = areaSeries.XAxis;
      ValueAxis yAxis = areaSeries.YAxis;

      float minY = yAxis.Minimum;
      float maxY = yAxis.Maximum;
      float yInterval = yAxis.Partition;
      float xInterval = xAxis.Partition;

      // Y_hat and Y_prime widen the axis range by BaseAxisPaddingInterval partitions on each side.
      // q and o are classified against them to choose how the segment is clipped.
      float Y_hat =  minY - yAxis.BaseAxisPaddingInterval * yInterval; 
      float Y_prime = maxY + yAxis.BaseAxisPaddingInterval * yInterval;

      float Q_Distance = m * xInterval;
      float Q1_Distance = (m + 1) * xInterval;
      float Q_dist, Q1_dist;
      // With a positive minimum, distances are measured from minY. For example, q = 30, minY = 10,
      // Partition 20 and BaseInterval 10 give (30 - 10) * 20 / 10 = 40 units up.
      if (minY > 0)
      {
        Q_dist = (q - minY) * yInterval / yAxis.BaseInterval;
        Q1_dist = (o - minY) * yInterval / yAxis.BaseInterval;
      }
      else 
      {
        Q_dist = q * yInterval / yAxis.BaseInterval;
        Q1_dist = o * yInterval / yAxis.BaseInterval;

      }
      
      // Screen y grows downward: with plot Y 50, Height 200 and ZeroPosition 0, the 40 above gives
      // startY1 = 250 - 40 = 210. x advances one Partition per category after the padding.
      float startY1= plotArea.Height + plotArea.Y  - Q_dist - yInterval * yAxis.ZeroPosition;
      float startX1 = plotArea.X +  xInterval * xAxis.BaseAxisPaddingInterval + Q_Distance;
      float endY1 = plotArea.Height + plotArea.Y - Q1_dist - yInterval * yAxis.ZeroPosition;
      float endX1 = plotArea.X + xInterval * xAxis.BaseAxisPaddingInterval + Q1_Distance;     
      
      p.XPoint = endX1;
      p.YPoint = endY1;
      XPoint = startX1;
      YPoint = startY1;

      float baseY = plotArea.Height + plotArea.Y;
      float backY = plotArea.Y;
      // X2 is where the segment's line meets the plot bottom (baseY). X1, computed only in the
      // states that need it, is where it meets the top (backY).
      X2 = Get2Dintersection(startX1, startY1, endX1, endY1, X2, baseY);

      // The seven states cover each mix of start and end lying below, inside or above the widened
      // range, and the tests exclude each other. When both ends are below, or both above, state
      // stays 0 and no state branch draws anything.
      if (q < Y_hat && o >= Y_hat && o <= Y_prime) state = 1;
      if (q >= Y_hat && q <= Y_prime && o >= Y_hat && o <= Y_prime) state = 2;
      if (q >= Y_hat && q <= Y_prime && o < Y_hat) state = 3;
      if (q < Y_hat && o > Y_prime)
      {
        state = 4;
        X1 = Get2Dintersection(startX1, startY1, endX1, endY1, X1, backY);
      }
      if (q > Y_prime && o < Y_hat)
      {
        state = 7;
        X1 = Get2Dintersection(startX1, startY1, endX1, endY1, X1, backY);
      }
      if (q >= Y_hat && q <= Y_prime && o > Y_prime)
      {
        X1 = Get2Dintersection(startX1, startY1, endX1, endY1, X1, backY);
        state = 5;
      }
      if (q > Y_prime && o >= Y_hat && o <= Y_prime)
      {
        X1 = Get2Dintersection(startX1, startY1, endX1, endY1, X1, backY);
        state = 6;
      }
      // The first segment opens the outline with Write_m_ on the left side. Depending on where q
      // lies and whether f exists, it chooses between the axis line, a plot edge, and cur's point
      // or recorded crossing.
      if (m == 0)
      {
        if (q > Y_prime)
        {
          if (f == null)
          {
            if (Y_hat < 0 && Y_prime >= 0)
            {
              g.Write_m_(plotArea.X, plotArea.Y + yInterval * Math.Abs(yAxis.Maximum) / yAxis.BaseInterval);
              g.Write_l_(plotArea.X, plotArea.Y);
            }
            else if (Y_hat < 0 && Y_prime < 0)
            {
              g.Write_m_(plotArea.X, plotArea.Y);
            }
          }
          else
          {
            if (cur.ModifiedXPoint != 0 && cur.ModifiedYPoint != 0)
              g.Write_m_(cur.ModifiedXPoint, cur.ModifiedYPoint);
          else
            {
              g.Write_m_(cur.XPoint, cur.YPoint);
              g.Write_m_(plotArea.X, plotArea.Y);
            }
           
          }

        }
        else if (q <= Y_prime && q >= Y_hat)
        {
          if (f == null)
          {
            if (areaSeries.YAxis.Maximum < 0)
            {

              g.Write_m_(plotArea.X, plotArea.Y + plotArea.Height - yInterval * yAxis.ZeroPosition + areaSeries.YAxis.Partition * Math.Abs(areaSeries.YAxis.Maximum) / areaSeries.YAxis.BaseInterval);
            }
            else
            {
              g.Write_m_(plotArea.X, plotArea.Y + plotArea.Height - yInterval * yAxis.ZeroPosition);
            }
          }
          else
          {
            if (cur.ModifiedXPoint != 0 && cur.ModifiedYPoint != 0)
            {

              if (maxY < 0)
              {
                g.Write_m_(plotArea.X, plotArea.Y + plotArea.Height - yInterval * yAxis.ZeroPosition + yInterval * Math.Abs(maxY) / yAxis.BaseInterval);
              }
              else 
              {
                g.Write_m_(plotArea.X, plotArea.Y + plotArea.Height);
              }
            }
            
            else if (cur.YPoint < plotArea.Y)
            {
              g.Write_m_(plotArea.X, plotArea.Y);
            }
            else if (cur.YPoint > (plotArea.Y + plotArea.Height))

            {
              g.Write_m_(plotArea.X, plotArea.Y + plotArea.Height);
            }
            else
            {
              g.Write_m_(cur.XPoint, cur.YPoint);
            }

           }

        }
        else
        {
          // A start below the range opens on the axis line and drops to the bottom-left corner.
          g.Write_m_(plotArea.X, plotArea.Y + plotArea.Height - yInterval * yAxis.ZeroPosition);
          g.Write_l_(plotArea.X, plotArea.Y + plotArea.Height);
        }

      }

      // State 1 enters from below: it runs to the bottom crossing X2, then up to the end point
      // unless o sits exactly on Y_hat. The crossing is kept on this value, in the first pair if
      // it is unset, else in the second.
      if (state == 1)
      {
        if (o == Y_hat)
        {
          g.Write_l_(X2, baseY);  // o<min Draw Q+1 at min
        }
        else
        {
          g.Write_l_(X2, baseY);  // Q to min
          g.Write_l_(endX1, endY1);   // min to Q+1
        }
        if (ModifiedXPoint == 0)  // ModifiedX equal zero means this is the first time setting
        {
          ModifiedXPoint = X2;
          ModifiedYPoint = baseY;
        }
        else
        {
          ModifiedXPoint1 = X2;
          ModifiedYPoint1 = baseY;
        }
      }

      else if (state == 2)
      {
        
        // Only the first segment writes its start point; later segments begin where the previous
        // one ended.
        if (m == 0)
        {
          g.Write_l_(startX1, startY1);
          g.Write_l_(endX1, endY1);
        }
        else
        {
          g.Write_l_(endX1, endY1);
        }

      }

      else if (state == 3)
      {
        
        if (m == 0)
        {
          g.Write_l_(startX1, startY1);
          g.Write_l_(X2, baseY);
        }
        else
        {
          g.Write_l_(X2, baseY);
        }
        // State 3 leaves through the bottom, so the crossing belongs to the end value p, filling
        // its first pair before the second.
        if (p.ModifiedXPoint == 0)
        {
          p.ModifiedXPoint = X2;
          p.ModifiedYPoint = baseY;
        }
        else
        {
          p.ModifiedXPoint1 = X2;
          p.ModifiedYPoint1 = baseY;
        }
      }

      else if (state == 4)
      {
        // State 4 climbs through the whole plot: the bottom crossing is stored on this value and
        // the top crossing on p. State 7 mirrors it for a falling segment.
        g.Write_l_(X2, baseY);
        g.Write_l_(X1, backY);
        ModifiedXPoint = X2;
        ModifiedYPoint = baseY;
        if (p.ModifiedXPoint == 0 && p.ModifiedYPoint == 0)
        {
          p.ModifiedXPoint = X1;
          p.ModifiedYPoint = backY;
        }
        else
        {
          p.ModifiedXPoint1 = X1;
          p.ModifiedYPoint1 = backY;
        }

      }

      else if (state == 7)
      {
        g.Write_l_(X1, backY);
        g.Write_l_(X2, baseY);
        ModifiedXPoint = X1;
        ModifiedYPoint = backY;
        if (p.ModifiedXPoint == 0 && p.ModifiedYPoint == 0)
        {
          p.ModifiedXPoint = X2;
          p.ModifiedYPoint = baseY;
        }
        else
        {
          p.ModifiedXPoint1 = X2;
          p.ModifiedYPoint1 = baseY;
        }
      }
      else if (state == 5)
      {
        if (m == 0)
        {
          g.Write_l_(startX1, startY1);
          g.Write_l_(X1, backY);
        }
        else
        {
          g.Write_l_(X1, backY);
        }
        if (p.ModifiedXPoint == 0 && p.ModifiedYPoint == 0)
        {
          p.ModifiedXPoint = X1;
          p.ModifiedYPoint = backY;
        }
        else
        {
          p.ModifiedXPoint1 = X1;
          p.ModifiedYPoint1 = backY;
        }

      }

      else if (state == 6)
      {
        if (o == Y_prime)
        {
          g.Write_l_(X1, backY);    // o>max Draw Q+1 at max
        }
        else
        {
          g.Write_l_(X1, backY);    // Q to max
          g.Write_l_(endX1, endY1);     // max to Q+1
        }
        // State 6 enters from above, so the top crossing is stored on this value.
        if (ModifiedXPoint == 0 && ModifiedYPoint == 0)  // ModifiedX equal zero means this is the first time setting
        {
          ModifiedXPoint = X1;
          ModifiedYPoint = backY;
        }
        else
        {
          ModifiedXPoint1 = X1;
          ModifiedYPoint1 = backY;
        }

      }

      // With QNumber points the last segment has m = QNumber - 2. After it the outline is closed
      // along the right side and, when f is given, back across f's values.
      if (m == QNumber - 2)
      {
        if (minY < 0 && maxY <= 0 && q < Y_hat)
        {
          g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);
        }
        if (startY1 < plotArea.Y && endY1 < plotArea.Y)
        {
          g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);
        }

        // If p recorded a crossing, the right side follows the edges. Without f it runs along the
        // right edge to the axis line. With f it goes to the crossing of f's last value or to a
        // corner.
        if (p.ModifiedXPoint != 0 && p.ModifiedYPoint != 0)
          {
            if (f == null)
            {
              if (o > Y_prime)
              {
                if (Y_hat < 0 && Y_prime >= 0)
                {
                  g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);
                  g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + yInterval * Math.Abs(yAxis.Maximum) / yAxis.BaseInterval);
                }
                else if (Y_hat < 0 && Y_prime < 0)
                {
                  g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);
                }
              }
              else if (o < Y_hat)
              {
                g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);
                g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height - yInterval * yAxis.ZeroPosition);
              }
            }
            else
            {
              // Reads f's last value, so f must hold at least one value here.
              ArrayList areaValueArrayList = f.StackedAreaValues.AreaValueArrayList;
              StackedAreaValueBase lastLine = (StackedAreaValueBase)areaValueArrayList[areaValueArrayList.Count - 1];

              if (o > Y_prime)
              {
                if (lastLine.ModifiedXPoint == 0 && lastLine.ModifiedYPoint == 0)
                {
                  g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);
                }
                else
                {
                  g.Write_l_(lastLine.ModifiedXPoint, lastLine.ModifiedYPoint);
                }
              }
              else if (o < Y_hat)
              {
                g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);
              }
            }
          }
        
        else if (f == null)
        {
          if (areaSeries.YAxis.Minimum < 0 && areaSeries.YAxis.Maximum < 0)
          {
            g.Write_l_(endX1, plotArea.Y);
          }
          else
          {
            // Adding Q1_dist back to endY1 puts the point on the axis line below the end point.
            g.Write_l_(endX1, endY1 + Q1_dist);
          }

        }
        else
          {
            ArrayList areaValueArrayList = f.StackedAreaValues.AreaValueArrayList;
            StackedAreaValueBase lastLine = (StackedAreaValueBase)areaValueArrayList[areaValueArrayList.Count - 1];

            if ((o <= Y_prime) && (o >= Y_hat))
            {
              if (lastLine.ModifiedXPoint != 0 && lastLine.ModifiedYPoint != 0
                || lastLine.YPoint < plotArea.Y)
              {
                // o - p.Value is the end level without p's own value. When that lies outside the
                // range, the matching right corner is added.
                if (o - p.Value < Y_hat)
                {
                  g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);
                }
                else if (o - p.Value > Y_prime)
                {
                  g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);
                }
              }
            }
          }
       
        if (f != null)
        {
          ArrayList areaValueArrayList1 = f.StackedAreaValues.AreaValueArrayList;
          // Walks f's values from last to first, tracing them right to left as this band's lower
          // edge. A recorded crossing replaces the point, and a second crossing is written before
          // it. Points outside the plot's vertical span, compared as truncated ints, are skipped.
          for (int i = areaValueArrayList1.Count - 1; i >= 0; i--)
          {
            StackedAreaValueBase temp = (StackedAreaValueBase)areaValueArrayList1[i];

            if (temp.ModifiedXPoint == 0 && temp.ModifiedYPoint == 0)
            {
              startX1 = temp.XPoint;
              startY1 = temp.YPoint;
            }
            else
            {
              startX1 = temp.ModifiedXPoint;
              startY1 = temp.ModifiedYPoint;
            }

            if (temp.ModifiedXPoint1 != 0 && temp.ModifiedYPoint1 != 0)
            {
              g.Write_l_(temp.ModifiedXPoint1, temp.ModifiedYPoint1);
            }

            if (i == areaValueArrayList1.Count - 1 && temp.YPoint > plotArea.Y + plotArea.Height
              && o <= Y_prime && o >= Y_hat)
            {
              g.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);
            }

            if ((int)startY1 <= (int)(plotArea.Y + plotArea.Height)
              && (int)startY1 >= (int)plotArea.Y)
            {
              g.Write_l_(startX1, startY1);

              // At the first value, down = sum - nx.Value. If sum is in range, down is above it,
              // and the value has a crossing, the outline passes through the top-left corner and
              // then nx's point.
              if (i == 0)
              {
                float down = 0;
                down = (sum - nx.Value);
                if (sum < down && down > Y_prime && sum <= Y_prime && sum >= Y_hat
                  && temp.ModifiedXPoint != 0 && temp.ModifiedYPoint != 0)
                {
                  g.Write_l_(plotArea.X, plotArea.Y);
                  g.Write_l_(nx.XPoint, nx.YPoint);
                }
              }
            }
          }
        }
      
      }

    }



    /// <summary>
    /// Draws point q of a band whose stacked total there is prev, without clipping. The first point
    /// opens the outline, either on the axis line or at prevValue's point. Each point adds a line.
    /// The last point closes the band down to the axis or back over f's values, then calls Write_f.
    /// </summary>
    internal void DrawStackedAreaBand(ContentWriter g, PlotArea plotArea, int q, int QNumber, StackedAreaValueBase prevValue, AreaSeriesBase f, float prev)
    {
      float X = 0f;
      float Y = 0f;
      float Y1 = 0f;  // Distance

      CategoryAxis EAxis = areaSeries.XAxis;
      ValueAxis yAxis = areaSeries.YAxis;
      float xInterval = EAxis.Partition;
      float yInterval = yAxis.Partition;
      Y1 = prev * yInterval / yAxis.BaseInterval;
      
      // Example: Partition 20, BaseInterval 10 and prev 60 give Y1 = 120, so the point lies 120
      // units above the zero line. A positive minimum then moves it down by the minimum's own
      // distance.
      X = plotArea.X + xInterval * EAxis.BaseAxisPaddingInterval + xInterval * q;
      Y = plotArea.Height + plotArea.Y - Y1 - yInterval * yAxis.ZeroPosition;

      if (yAxis.Minimum > 0)
      {
        float addDist = yAxis.Minimum * yInterval / yAxis.BaseInterval;
        Y += addDist;
      }

      stackDistance = Y1;
      XPoint = X;
      YPoint = Y;

      if (q == 0)
      {
        if (prevValue == null)
        {
          // Y + Y1 is the zero line below this point, so a band with no prevValue starts on the
          // axis.
          g.Write_m_(plotArea.X + xInterval * EAxis.BaseAxisPaddingInterval, Y + Y1);
          g.Write_l_(X, Y);
        }
        else
        {
          g.Write_m_(prevValue.XPoint, prevValue.YPoint);
          g.Write_l_(X, Y);
        }
      }
      else
      {
        g.Write_l_(X, Y);
      }
      if (q == QNumber - 1)
      {
        if (prevValue == null)
        {
          // Without prevValue the outline drops to the axis and returns along it to the first
          // category's x, X - q * xInterval.
          g.Write_l_(X, Y + Y1);
          g.Write_l_(X - q * xInterval, Y + Y1);
        }
        else
        {
          g.Write_l_(X, Y + (Y1 - prevValue.stackDistance));
          ArrayList valueArrayList1 = f.StackedAreaValues.AreaValueArrayList;

          // Index i - 1 runs from Count - 2 down to 0, so f's last value is not visited.
          for (int i = valueArrayList1.Count - 1; i > 0; i--)
          {
            StackedAreaValueBase t = (StackedAreaValueBase)valueArrayList1[i - 1];
            X = t.XPoint;
            Y = t.YPoint;
            
            if (i != 1) {
              g.Write_l_(X, Y);
            }
            else {
              g.Write_l_(X, Y);
            }
          }
        }
        // Write_f is called once per band, after its final point.
        g.Write_f();
      }

    }

  }



}
