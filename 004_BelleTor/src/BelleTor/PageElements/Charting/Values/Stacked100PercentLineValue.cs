using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents an stacked line value for <see cref="Stacked100PercentLineSeries"/>
	/// </summary>
	internal class Stacked100PercentLineValue : Stacked100PercentLineValueBase
	{
		#region Fields

		private int position;

		#endregion

		#region Methods
		
		/// <summary>
		/// Creates an instance of <see cref="Stacked100PercentLineValue"/> class.
		/// </summary>
		/// <param name="value1">A float after keyword that represent the <see cref="StackedLineValue.Value"/> of this LineValue.</param>
		/// <param name="position">An int after keyword that represent Position of <see cref="Stacked100PercentLineValue"/> object.</param>
		public Stacked100PercentLineValue(float value1, int position) : base(value1)
		{
			this.position = position;
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// Specifies Position for current <see cref="Stacked100PercentLineValue"/> object.
		/// </summary>
		public int Position
		{
			get {return this.position;}
		}

		#endregion
	}
}
