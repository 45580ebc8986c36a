/*
 * Column value carrying an integer position fixed in the constructor; IndexedColumnSeries builds
 * one in Add(value, position) and hands it to Add2 unchanged.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents an IndexedColumnValue for IndexedColumnSeries
	/// </summary>
	internal class IndexedColumnValue : ColumnValue
	{
		#region Fields

		int position;

		#endregion

		#region Methods

		public IndexedColumnValue(float value1, int position) : base(value1)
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
