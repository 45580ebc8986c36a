using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="IndexedStackedBarValue"/> objects
	/// </summary>
	internal class IndexedStackedBarSeries : StackedBarSeriesBase
	{
		#region Methods
		
		internal IndexedStackedBarSeries(BelleTor.PageElements.Charting.Series.IndexedStackedBarSeries indexedStackedBarSeriesElement) : base(indexedStackedBarSeriesElement) {}


		/// <summary>
		/// Adds <see cref="IndexedStackedBarValue"/> object to list with defined value
		/// </summary>
		/// <param name="value1">Defined value.</param>
		public IndexedStackedBarValueBase Add(float value1)
		{
			IndexedStackedBarValueBase barValue;
			barValue = new IndexedStackedBarValueBase(value1);
			this.AddValue(barValue);
			return barValue;
		}

		/// <summary>
		/// Adds array of <see cref="IndexedStackedBarValue"/> object's with specified array of values to list.
		/// </summary>
		/// <param name="value1">An array of values.</param>
		public IndexedStackedBarValueBase[] Add(float[] value1)
		{
			IndexedStackedBarValueBase[] barValues = new IndexedStackedBarValueBase[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				barValues[count] = new IndexedStackedBarValueBase(value1[count]);
				this.AddValue(barValues[count]);
			}
			return barValues;
		}

		public IndexedStackedBarValue Add(float value1, int position)
		{
			IndexedStackedBarValue sibv = new IndexedStackedBarValue(value1, position);
			AddValue(sibv);
			return sibv;
		}

		public void Add(IndexedStackedBarValue indexedStackedBarValue)
		{
			AddValue(indexedStackedBarValue);
		}
		
		#endregion
	}
}
