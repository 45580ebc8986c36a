/*
 * Stacked column value that also records an integer position fixed at construction;
 * IndexedStackedColumnSeries adds it through AddValue without changing any position range.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents an IndexedStackedColumnValue for IndexedStackedColumnSeries
	/// </summary>
	internal class IndexedStackedColumnValue : IndexedStackedColumnValueBase
	{
		#region Fields

		int position;

		#endregion

		#region Methods

		public IndexedStackedColumnValue(float value1, int position) : base(value1)
		{
			this.position = position;
		}

		#endregion

		#region Properties

		public int Position
		{
			get{ return this.position; }
		}

		#endregion
	}

}
