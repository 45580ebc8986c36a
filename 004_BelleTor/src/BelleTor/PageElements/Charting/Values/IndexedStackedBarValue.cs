/*
 * Stacked bar value with an integer position set once in the constructor and exposed read-only;
 * IndexedStackedBarSeries creates and adds it without touching any position range.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents an IndexedStackedBarValue for IndexedStackedBarSeries
	/// </summary>
	internal class IndexedStackedBarValue : IndexedStackedBarValueBase
	{
		#region Fields

		int position;

		#endregion

		#region Methods

		public IndexedStackedBarValue(float value1, int position) : base(value1)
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
