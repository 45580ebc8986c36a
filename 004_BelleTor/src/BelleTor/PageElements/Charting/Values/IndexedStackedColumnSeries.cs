using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="IndexedStackedColumnValue"/> objects
	/// </summary>
	internal class IndexedStackedColumnSeries : IndexedStackedColumnSeriesBase
	{
		#region Methods
		
		internal IndexedStackedColumnSeries(BelleTor.PageElements.Charting.Series.IndexedStackedColumnSeries indexedStackedColumnSeriesElement) : base(indexedStackedColumnSeriesElement){}


		/// <summary>
		/// Adds <see cref="IndexedStackedColumnValue"/> object to list with defined value
		/// </summary>
		/// <param name="value1">Defined value.</param>
		public IndexedStackedColumnValueBase Add(float value1)
		{
			IndexedStackedColumnValueBase indexedStackedColumnValue;
			indexedStackedColumnValue = new IndexedStackedColumnValueBase(value1);
			this.AddValue(indexedStackedColumnValue);
			return indexedStackedColumnValue;
		}

		/// <summary>
		/// Adds array of <see cref="IndexedStackedColumnValue"/> object's with specified array of values to list.
		/// </summary>
		/// <param name="value1">An array of values.</param>
		public IndexedStackedColumnValueBase[] Add(float[] value1)
		{
			IndexedStackedColumnValueBase[] indexedStackedColumnValues = new IndexedStackedColumnValueBase[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				indexedStackedColumnValues[count] = new IndexedStackedColumnValueBase(value1[count]);
				this.AddValue(indexedStackedColumnValues[count]);
			}
			return indexedStackedColumnValues;
		}

		public IndexedStackedColumnValue Add(float value1, int position)
		{
			IndexedStackedColumnValue sicv = new IndexedStackedColumnValue(value1, position);
			AddValue(sicv);
			return sicv;
		}

		public void Add(IndexedStackedColumnValue indexedStackedColumnValue)
		{
			AddValue(indexedStackedColumnValue);
		}
	
		#endregion
	}
}
