using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="Stacked100PercentAreaValue"/> objects
	/// </summary>
	internal class Stacked100PercentAreaSeries : AreaValueCollection
	{
		#region Methods

		internal Stacked100PercentAreaSeries(AreaSeries2 areaSeries) : base(areaSeries) {}


		public Stacked100PercentAreaValue Add(float value1, int position)
		{
			Stacked100PercentAreaValue lv = new Stacked100PercentAreaValue(value1, position);
			AddValue(lv);
			SetPositionRange(position);
			SetValueRange(value1);
			return lv;
		}

		public void Add(Stacked100PercentAreaValue areaValue)
		{
			AddValue(areaValue);
			SetPositionRange(areaValue.Position);
			SetValueRange(areaValue.Value);
		}

		/// <summary>
		/// Adds <see cref="StackedAreaValue"/> object to list based on specified values.
		/// </summary>
		/// <param name="value1">A value for StackedAreaValue object.</param>
		public AreaValue Add(float value1)
		{
			AreaValue lv;

			lv = new AreaValue(value1);
			this.AddValue(lv);
			SetValueRange(value1);
			UpdateMaxPosition();
			return lv;
		}

		/// <summary>
		/// Adds array of <see cref="StackedAreaValue"/> object's based on specified array of values
		/// </summary>
		/// <param name="value1">An array of values.</param>
		public AreaValue[] Add(float[] value1)
		{
			AreaValue lv;
			AreaValue[] values = new AreaValue[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				lv = new AreaValue(value1[count]);
				this.AddValue(lv);
				UpdateMaxPosition();
				SetValueRange(value1[count]);

				values[count] = lv;
			}

			return values;
		}

		/// <summary>
		/// Unindexed values take positions in add order: the first is 0, and MaxPosition grows
		/// while the count exceeds it.
		/// </summary>
		private void UpdateMaxPosition()
		{
			BelleTor.PageElements.Charting.Series.MarkedSeries series;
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
		/// The same value goes to both setters, so the series must keep the running minimum and
		/// maximum.
		/// </summary>
		internal void SetValueRange(float value1)
		{
			BelleTor.PageElements.Charting.Series.MarkedSeries series;
			series = this.Series;
			series.MaxValue = value1;
			series.MinValue = value1;
		}

		internal void SetPositionRange(int position)
		{
			BelleTor.PageElements.Charting.Series.MarkedSeries series;
			series = this.Series;
			series.MaxPosition = position;
			series.MinPosition = position;
		}

		#endregion
	}
}
