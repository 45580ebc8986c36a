/*
 * Adds dated values to a stacked area collection and passes each date that is not
 * DateTime.MinValue to both MaxDate and MinDate of StackedAreaSeriesElement. DatedAreaValue pairs
 * a value with a date and gets its Indexed position from that date through
 * StackedBarSeriesElement.
 */
#pragma warning disable CS0109

namespace BelleTor.PageElements.Charting.Values
{
  using System;

  using System.Xml.Serialization;

  using Graphics.BelleTor;
  using Core.BelleTor.IO;
  using BelleTor.PageElements;
  using BelleTor.PageElements.Charting;
  using BelleTor.PageElements.Charting.Axes;
  using BelleTor.PageElements.Charting.Series;


  internal class StackedAreaValueCollection : StackedAreaSeriesBase
  {
    public StackedAreaValueCollection(BelleTor.PageElements.Charting.Series.StackedAreaSeries2 areaSeries)
      : base(areaSeries)
    {
    }

    /// <summary>
    /// Both Add overloads store the value first and only then report its date through MinMaxDate.
    /// </summary>
    public PositionedAreaValue Add(float value1, DateTime obj)
    {
      PositionedAreaValue areaValue = new PositionedAreaValue(value1, obj);
      AddValue(areaValue);
      MinMaxDate = obj;
      return areaValue;
    }

    public void Add(PositionedAreaValue areaValue)
    {
      AddValue(areaValue);
      MinMaxDate = areaValue.Position;
    }

    internal DateTime MinMaxDate
    {
      set
      {
        // DateTime.MinValue is ignored; any other date is given to both setters, whatever they
        // then do with it.
        if (value != DateTime.MinValue)
        {
          StackedAreaSeriesElement.MaxDate = value;
          StackedAreaSeriesElement.MinDate = value;
        }
      }
    }

  }

  /// <summary>
  /// This class represents a StackedArea Value.
  /// </summary>
  internal class DatedAreaValue : IndexedStackedBarValueBase
  {
    private DateTime position;
    public DatedAreaValue(float value1, DateTime position)
      : base(value1)
    {
      this.position = position;
    }

    public DateTime Position
    {
      get { return position; }
    }

    /// <summary>
    /// Recomputed from the stored date on each read.
    /// </summary>
    internal override int Indexed
    {
      get
      {
        return StackedBarSeriesElement.GetIndexedPosition(position);
      }
    }
  }

}
