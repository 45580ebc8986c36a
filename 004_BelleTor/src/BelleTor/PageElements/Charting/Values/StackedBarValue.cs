/*
 * Stacked bar value paired with a read-only integer position; StackedBarSeries builds it in
 * Add(value, position) and stores it through AddValue unchanged.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents a StackedBarValue for StackedBarSeries
	/// </summary>
	internal class StackedBarValue : IndexedStackedBarValueBase
	{	
		#region Fields

		int position;

		#endregion

		#region Methods

		public StackedBarValue(float value1, int position) : base(value1)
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
