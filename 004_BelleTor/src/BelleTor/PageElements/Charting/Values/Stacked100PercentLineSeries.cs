using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="StackedLineValue"/> objects
	/// </summary>
	internal class Stacked100PercentLineSeries : Stacked100PercentLineSeriesBase
	{
		#region Methods
		
		internal Stacked100PercentLineSeries(BelleTor.PageElements.Charting.Series.PercentStackedLineSeries lineSeries) : base(lineSeries) {}

		
		/// <summary>
		/// Adds <see cref="StackedLineValue"/> object to list with defined field
		/// </summary>
		public void Add(Stacked100PercentLineValue lineValue)
		{
			AddValue(lineValue);
			SetPositionRange(lineValue.Position);
		}

		/// <summary>
		/// Adds <see cref="StackedLineValue"/> object to list based on specified values
		/// </summary>
		public Stacked100PercentLineValueBase Add(float value1)
		{
			Stacked100PercentLineValueBase lv;
			
			lv = new Stacked100PercentLineValueBase(value1);
			AddValue(lv);
			UpdateMaxPosition();
			return lv;
		}
		
		/// <summary>
		/// Adds array of <see cref="StackedLineValue"/> objects to list based on specified values
		/// </summary>
		public Stacked100PercentLineValueBase[] Add(float[] value1)
		{
			Stacked100PercentLineValueBase lv;
			Stacked100PercentLineValueBase[] values = new Stacked100PercentLineValueBase[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				lv = new Stacked100PercentLineValueBase(value1[count]);
				this.AddValue(lv);
				UpdateMaxPosition();
				values[count] = lv;
			}

			return values;
		}

		public Stacked100PercentLineValue Add(float value1, int position)
		{
			Stacked100PercentLineValue lv = new Stacked100PercentLineValue(value1, position);
			AddValue(lv);
			SetPositionRange(position);
			return lv;
		}

		/// <summary>
		/// The first value sets the range to 0, and each later add raises MaxPosition by one.
		/// ValueList.Count is assumed to match Count.
		/// </summary>
		private void UpdateMaxPosition()
		{
			if (this.Count == 1)
			{
				this.SetPositionRange(0);
			}
			else if (this.ValueList.Count > this.Stacked100PercentLineSeriesElement.MaxPosition)
			{
				Stacked100PercentLineSeriesElement.MaxPosition = Stacked100PercentLineSeriesElement.MaxPosition + 1;
			}
		}

		/// <summary>
		/// Both setters get the same position, so the series must keep the minimum and maximum
		/// itself.
		/// </summary>
		internal void SetPositionRange(int position)
		{
			Stacked100PercentLineSeriesElement.MaxPosition = position;
			Stacked100PercentLineSeriesElement.MinPosition = position;
		}
		
		#endregion

	}
}
