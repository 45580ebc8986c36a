/*
 * Pairs an area value with an integer position fixed at construction; StackedAreaSeries2 reads
 * Position when adding it to set the series position range.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents an area value for <see cref="StackedAreaSeries"/>
	/// </summary>
	internal class IndexedAreaValue : AreaValue2
	{
		#region Fields

		int position;

		#endregion

		#region Methods

		public IndexedAreaValue(float value1, int position) : base(value1)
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
