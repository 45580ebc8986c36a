using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="IndexedColumnValue"/> objects
	/// </summary>
	internal class IndexedColumnSeries : ColumnValueCollection
	{
		#region Methods

        internal IndexedColumnSeries(BelleTor.PageElements.Charting.Series.IndexedColumnSeriesElement indexedColumnSeries) : base(indexedColumnSeries) {}


		/// <summary>
		/// Adds <see cref="IndexedColumnValue"/> object to list with defined value
		/// </summary>
		/// <param name="value1">Defined value.</param>
		public ColumnValue Add(float value1)
		{
			ColumnValue ciecsv;
			ciecsv = new ColumnValue(value1);
			this.Add2(ciecsv);
			return ciecsv;
		}

		/// <summary>
		/// Adds array of <see cref="IndexedColumnValue"/> object's with specified array of values to list.
		/// </summary>
		/// <param name="value1">An array of values.</param>
		public ColumnValue[] Add(float[] value1)
		{
			ColumnValue[] ciecsvs = new ColumnValue[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				ciecsvs[count] = new ColumnValue(value1[count]);
				this.Add2(ciecsvs[count]);
			}
			return ciecsvs;
		}

		public IndexedColumnValue Add(float value1, int position)
		{
			IndexedColumnValue icv = new IndexedColumnValue(value1, position);
			Add2(icv);
			return icv;
		}

		public void Add(IndexedColumnValue indexedColumnValue)
		{
			Add2(indexedColumnValue);
		}

		#endregion
	}
}
