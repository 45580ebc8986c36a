using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="StackedAreaValue"/> objects
	/// </summary>
	internal class StackedAreaSeries2 : StackedAreaSeriesBase
	{
		#region Methods
		
		internal StackedAreaSeries2(StackedAreaSeries3 areaSeries) : base(areaSeries)	{}


		/// <summary>
		/// Adds <see cref="StackedAreaValue"/> object to list with defined values
		/// </summary>
		/// <param name="areaValue"><see cref="StackedAreaValue"/> object</param>
		public void Add(IndexedAreaValue areaValue)
		{
			AddValue(areaValue);
			SetPositionRange(areaValue.Position);
		}

		/// <summary>
		/// Adds <see cref="StackedAreaValue"/> object to list based on specified values
		/// </summary>
		public AreaValue2 Add(float val)
		{
			AreaValue2 lv;
			lv = new AreaValue2(val);
			this.AddValue(lv);
			UpdateMaxPosition();
			return lv;
		}
		
		/// <summary>
		/// Adds array of <see cref="StackedAreaValue"/> object's based on specified array of values
		/// </summary>
		public AreaValue2[] Add(float[] value1)
		{
			AreaValue2 lv;
			AreaValue2[] values = new AreaValue2[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				lv = new AreaValue2(value1[count]);
				this.AddValue(lv);
				UpdateMaxPosition();
				values[count] = lv;
			}

			return values;
		}

		public IndexedAreaValue Add(float value1, int position)
		{
			IndexedAreaValue lv = new IndexedAreaValue(value1, position);
			AddValue(lv);
			SetPositionRange(position);
			return lv;
		}

		/// <summary>
		/// The first value sets the range to position 0, and each later unindexed add raises
		/// MaxPosition by one while the count exceeds it.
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
	
		/// <summary>
		/// The same position is passed to both setters, so the series element must keep a running
		/// extreme rather than overwrite.
		/// </summary>
		internal void SetPositionRange(int position)
		{
			StackedAreaSeriesElement.MaxPosition = position;
			StackedAreaSeriesElement.MinPosition = position;
		}
	}
}
