using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents a stacked line value for <see cref="StackedLineSeries"/>
	/// </summary>
	internal class IndexedStackedLineValue : StackedLineValue
	{
		#region Fields
		
		private int position;

		#endregion

		#region Methods
		
		/// <summary>
		/// Creates an instance of <see cref="IndexedStackedLineValue"/> class.
		/// </summary>
		/// <param name="value1">A float after keyword that represent the <see cref="StackedLineValue.Value"/> of this LineValue.</param>
		/// <param name="position">An int after keyword that represent Position of <see cref="IndexedStackedLineValue"/> object.</param>
		public IndexedStackedLineValue(float value1, int position) : base(value1)
		{
			this.position = position;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the Position of this <see cref="IndexedStackedLineValue"/> instance.
		/// </summary>
		public int Position
		{
			get {return this.position;}
		}

		#endregion
	}
}
