using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="LayeredLineValue"/> objects
	/// </summary>
	internal class LineSeries : LineValueCollection
	{
		#region Methods
		
		internal LineSeries(BelleTor.PageElements.Charting.Series.LineSeriesElement lineSeries) : base(lineSeries) {}

		/// <summary>
		/// Adds <see cref="LayeredLineValue"/> object to list.
		/// </summary>
		/// <param name="lineValue">A <see cref="LayeredLineValue"/> object.</param>
		public void Add(IndexedLineValue lineValue)
		{
			this.AddValue(lineValue);
			SetPositionRange(lineValue.Position);
			SetValueRange(lineValue.Value);
		}

		/// <summary>
		/// Adds <see cref="LayeredLineValue"/> object based on specified values.
		/// </summary>
		/// <param name="value1">Defines the <see cref='LayeredLineValue.Value'/> of LayeredLineValue.</param>
		public IndexedLineValueBase Add(float value1)
		{
			IndexedLineValueBase lv;
			
			lv = new IndexedLineValueBase(value1);
			this.AddValue(lv);
			SetValueRange(value1);
			UpdateMaxPosition();
			return lv;
		}
		
		/// <summary>
		/// Adds array of <see cref="LayeredLineValue"/> objects to list based on specified values
		/// </summary>
		/// <param name="value1">An array of values</param>
		public IndexedLineValueBase[] Add(float[] value1)
		{
			IndexedLineValueBase lv;
			IndexedLineValueBase[] values = new IndexedLineValueBase[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				lv = new IndexedLineValueBase(value1[count]);
				this.AddValue(lv);
				// Each array element updates the ranges as it is added, so a failure partway
				// leaves the earlier elements added and counted.
				SetValueRange(value1[count]);
				UpdateMaxPosition();
				values[count] = lv;
			}

			return values;
		}

		public IndexedLineValueBase Add(float value1, int position)
		{
			IndexedLineValue lv;
			lv = new IndexedLineValue(value1, position);
			this.AddValue(lv);
			SetPositionRange(position);
			SetValueRange(value1);
			return lv;
		}

		/// <summary>
		/// Unindexed values are placed in add order: the first at 0, then MaxPosition + 1 while the
		/// count exceeds it.
		/// </summary>
		private void UpdateMaxPosition()
		{
			BelleTor.PageElements.Charting.Series.LineSeriesBase2 series;
			series = this.Series;
			if (this.Count == 1)
			{
				this.SetPositionRange(0);
			}
			else if (this.Count > series.MaxPosition)
			{
				series.MaxPosition = series.MaxPosition + 1;
			}
		}

		/// <summary>
		/// Both setters get the same value, so the series must track the extremes itself.
		/// </summary>
		internal void SetValueRange(float value1)
		{
			BelleTor.PageElements.Charting.Series.LineSeriesBase2 series;
			series = this.Series;
			series.MaxValue = value1;
			series.MinValue = value1;
		}

		internal void SetPositionRange(int position)
		{
			BelleTor.PageElements.Charting.Series.LineSeriesBase2 series;
			series = this.Series;
			series.MaxPosition = position;
			series.MinPosition = position;
		}
		
		#endregion

	}
}
