/*
 * Area value with a fixed integer position; whenever Stacked100PercentAreaSeries adds one, it
 * passes the position to SetPositionRange and the Value to SetValueRange.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents an area value for <see cref="Stacked100PercentAreaSeries"/>
	/// </summary>
	internal class Stacked100PercentAreaValue : AreaValue
	{
		#region Fields

		private int position;

		#endregion

		#region Methods

		public Stacked100PercentAreaValue(float value1, int position) : base(value1)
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
