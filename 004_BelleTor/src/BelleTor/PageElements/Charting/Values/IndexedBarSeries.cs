using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="IndexedBarValue"/> objects
	/// </summary>
	internal class IndexedBarSeries : BarValueCollection
	{
		#region Methods

		internal IndexedBarSeries(BelleTor.PageElements.Charting.Series.BarSeries3 indexeBarSeries) : base(indexeBarSeries)	{}


		/// <summary>
		/// Adds <see cref="IndexedBarValue"/> object to list with defined value
		/// </summary>
		/// <param name="value1">Defined value.</param>
		public BarValue Add(float value1)
		{
			BarValue barValue;
			barValue = new BarValue(value1);
			this.AddValue(barValue);
			return barValue;
		}

		/// <summary>
		/// Adds array of <see cref="IndexedBarValue"/> object's with specified array of values to list.
		/// </summary>
		/// <param name="value1">An array of values.</param>
		public BarValue[] Add(float[] value1)
		{
			BarValue[] barValues = new BarValue[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				barValues[count] = new BarValue(value1[count]);
				this.AddValue(barValues[count]);
			}
			return barValues;
		}

		public IndexedBarValue Add(float value1, int position)
		{
			IndexedBarValue ibv = new IndexedBarValue(value1, position);
			AddValue(ibv);
			return ibv;
		}

		public void Add(IndexedBarValue indexedBarValue)
		{
			this.AddValue(indexedBarValue);
		}
		
		#endregion
	}
}
