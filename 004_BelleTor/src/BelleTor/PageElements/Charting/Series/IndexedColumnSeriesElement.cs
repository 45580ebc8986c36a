/*
 * A column series placed by index along X and by number along Y. Every constructor funnels into
 * the seven-argument one, which gives the series an IndexedColumnSeries value store. The typed
 * accessors cast the base's stored values and axes back to these types.
 */
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// A column series whose values sit at index positions along an IndexedXAxis and are measured
	/// on a NumericYAxis; the column counterpart of BarSeries3.
	/// </summary>
	internal class IndexedColumnSeriesElement : ColumnSeries
	{
		private float maxPosition = int.MinValue;

		private float minPosition = int.MaxValue;

		/// <summary>
		/// Leaves both axes, the colour, the border colour and the legend null, with a border width
		/// of 0.
		/// </summary>
		public IndexedColumnSeriesElement(string name) : this(name, null, null, null, 0, null, null)
		{
		}

		public IndexedColumnSeriesElement(string name, Color2 color) : this(name, null, null, color, 0, null, null)
		{
		}

		public IndexedColumnSeriesElement(string name, IndexedXAxis indexedXAxis, NumericYAxis numericYAxis) : this(name, indexedXAxis, numericYAxis, null, 0, null, null)
		{
		}

		public IndexedColumnSeriesElement(string name, IndexedXAxis indexedXAxis, NumericYAxis numericYAxis, Color2 color, float borderWidth, Color2 borderColor, Legend legend)
			: base(name, indexedXAxis, numericYAxis, color, borderWidth, borderColor, legend)
		{
			// The store is bound to this series; Values casts it back, so storing any other value
			// type in ColumnValues makes Values throw.
			ColumnValues = new BelleTor.PageElements.Charting.Values.IndexedColumnSeries(this);
		}

		public BelleTor.PageElements.Charting.Values.IndexedColumnSeries Values
		{
			get { return (BelleTor.PageElements.Charting.Values.IndexedColumnSeries)ColumnValues; }
		}

		public IndexedXAxis XAxis
		{
			// A null axis reads as null, but an X axis of another type makes this cast throw
			// InvalidCastException.
			get { return (IndexedXAxis)base_GetXAxis; }
		}

		public NumericYAxis YAxis
		{
			get { return (NumericYAxis)base_GetYAxis; }
		}

		/// <summary>Only widens, starting from int.MinValue.</summary>
		internal override float MaxPosition
		{
			get { return maxPosition; }
			set
			{
				if (value > maxPosition)
				{
					maxPosition = value;
				}
			}
		}

		internal override float MinPosition
		{
			// Mirrors MaxPosition from int.MaxValue: setting 5, then 2, then 4 leaves 2.
			get { return minPosition; }
			set
			{
				if (value < minPosition)
				{
					minPosition = value;
				}
			}
		}
	}
}
