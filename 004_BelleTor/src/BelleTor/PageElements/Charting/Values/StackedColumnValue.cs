/*
 * Stacked column value with an integer position fixed at construction; StackedColumnSeries creates
 * it in Add(value, position) and stores it with AddValue unchanged.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents a StackedColumnValue for StackedColumnSeries
	/// </summary>
	internal class StackedColumnValue : StackedColumnValueBase
	{
		#region Fields

		int position;

		#endregion

		#region Methods

		public StackedColumnValue(float value1, int position) : base(value1)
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
