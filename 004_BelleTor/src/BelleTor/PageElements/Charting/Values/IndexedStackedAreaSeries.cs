using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="StackedAreaValue"/> objects
	/// </summary>
	internal class IndexedStackedAreaSeries : StackedAreaSeriesBase
	{
		#region Methods
		
		internal IndexedStackedAreaSeries(IndexedStackedAreaSeriesElement areaSeries) : base(areaSeries) {}

		/// <summary>
		/// Adds <see cref="StackedAreaValue"/> object to list with defined values
		/// </summary>
		/// <param name="areaValue"><see cref="StackedAreaValue"/> object</param>
		public void Add(IndexedStackedAreaValue areaValue)
		{
			AddValue(areaValue);
			SetPositionRange(areaValue.Position);
		}

		/// <summary>
		/// Adds <see cref="StackedAreaValue"/> object to list based on specified values
		/// </summary>
		/// <returns><see cref="StackedAreaValue"/> object</returns>
		/// <param name="value1">A value for StackedAreaValue</param>
		public StackedAreaValueBase Add(float value1)
		{
			StackedAreaValueBase lv;
			lv = new StackedAreaValueBase(value1);
			this.AddValue(lv);
			UpdateMaxPosition();
			return lv;
		}
		
		/// <summary>
		/// Adds array of <see cref="StackedAreaValue"/> object's based on specified array of values
		/// </summary>
		/// <returns><see cref="StackedAreaValue"/> objects</returns>
		/// <param name="value1">An array of values.</param>
		public StackedAreaValueBase[] Add(float[] value1)
		{
			StackedAreaValueBase lv;
			StackedAreaValueBase[] values = new StackedAreaValueBase[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				lv = new StackedAreaValueBase(value1[count]);
				this.AddValue(lv);
				UpdateMaxPosition();
				values[count] = lv;
			}

			return values;
		}

		public StackedAreaValueBase Add(float value1, int position)
		{
			IndexedStackedAreaValue lv = new IndexedStackedAreaValue(value1, position);
			AddValue(lv);
			SetPositionRange(position);
			return lv;
		}

		/// <summary>
		/// The first value sets the range to 0, and each later unindexed add increments MaxPosition
		/// while the count exceeds it.
		/// </summary>
		private void UpdateMaxPosition()
		{			
			if (this.Count == 1)
			{
				SetPositionRange(0);
			}
			else if (this.Count > this.StackedAreaSeriesElement.MaxPosition)
			{
				StackedAreaSeriesElement.MaxPosition = StackedAreaSeriesElement.MaxPosition + 1;
			}
		}
	
		#endregion 
	
		internal void SetPositionRange(int position)
		{
			StackedAreaSeriesElement.MaxPosition = position;
			StackedAreaSeriesElement.MinPosition = position;
		}
	}
}
