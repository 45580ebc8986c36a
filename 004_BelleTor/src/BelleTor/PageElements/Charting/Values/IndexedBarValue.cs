/*
 * Adds a read-only integer position to a bar value; IndexedBarSeries creates it in Add(value,
 * position), and the position never changes after construction.
 */
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents an IndexedBarValue for IndexedBarSeries
	/// </summary>
	internal class IndexedBarValue : BarValue
	{
		#region Fields

		private int position;

		#endregion

		#region Methods

		public IndexedBarValue(float value1, int position) : base(value1)
		{
			this.position = position;
		}


		#endregion

		#region Properties

		public int Position
		{
			get {return this.position;}
		}

		#endregion
	}
}
