using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="StackedColumnValue"/> objects
	/// </summary>
	internal class StackedColumnSeries : StackedColumnSeriesBase
	{
		#region Methods
		
		internal StackedColumnSeries(BelleTor.PageElements.Charting.Series.StackedColumnSeriesElement indexedStackedColumnSeriesElement) : base(indexedStackedColumnSeriesElement){}


		/// <summary>
		/// Adds <see cref="StackedColumnValue"/> object to list with defined value
		/// </summary>
		/// <param name="value1">Defined value.</param>
		public StackedColumnValueBase Add(float value1)
		{
			StackedColumnValueBase indexedStackedColumnValue;
			indexedStackedColumnValue = new StackedColumnValueBase(value1);
			this.AddValue(indexedStackedColumnValue);
			return indexedStackedColumnValue;
		}

		/// <summary>
		/// Adds array of <see cref="StackedColumnValue"/> object's with specified array of values to list.
		/// </summary>
		/// <param name="value1">An array of values.</param>
		public StackedColumnValueBase[] Add(float[] value1)
		{
			StackedColumnValueBase[] indexedStackedColumnValues = new StackedColumnValueBase[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				indexedStackedColumnValues[count] = new StackedColumnValueBase(value1[count]);
				this.AddValue(indexedStackedColumnValues[count]);
			}
			return indexedStackedColumnValues;
		}

		public StackedColumnValue Add(float value1, int position)
		{
			StackedColumnValue sicv = new StackedColumnValue(value1, position);
			AddValue(sicv);
			return sicv;
		}


		public void Add(StackedColumnValue indexedStackedColumnValue)
		{
			AddValue(indexedStackedColumnValue);
		}
	
		#endregion 
	}
}
