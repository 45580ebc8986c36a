using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="StackedBarValue"/> objects
	/// </summary>
	internal class StackedBarSeries : StackedBarSeriesBase
	{
		#region Methods
		
		internal StackedBarSeries(BelleTor.PageElements.Charting.Series.StackedBarSeriesElement indexedStackedBarSeriesElement) : base(indexedStackedBarSeriesElement){}


		/// <summary>
		/// Adds <see cref="StackedBarValue"/> object to list with defined value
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
		/// Adds array of <see cref="StackedBarValue"/> object's with specified array of values to list.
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

		public StackedBarValue Add(float value1, int position)
		{
			StackedBarValue sibv = new StackedBarValue(value1, position);
			AddValue(sibv);
			return sibv;
		}

		public void Add(StackedBarValue indexedStackedBarValue)
		{
			AddValue(indexedStackedBarValue);
		}

		#endregion
	}
}
