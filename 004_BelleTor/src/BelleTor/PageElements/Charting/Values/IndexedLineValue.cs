using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents a line value for <see cref="LayeredLineSeries"/>. 
	/// </summary>
	internal class IndexedLineValue : IndexedLineValueBase
	{
		#region Fields

		private int position;

		#endregion

		#region Methods
		
		/// <summary>
		/// Creates an instance of <see cref="LayeredLineValue"/> class.
		/// </summary>
		/// <param name="value1">A float after keyword that represent the <see cref="LayeredLineValue.Value"/> of this LineValue.</param>
		/// <param name="position">An int after keyword that represent Position of <see cref="LayeredLineValue"/> object.</param>
		public IndexedLineValue(float value1, int position) : base(value1)
		{
			this.position = position;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the position of this <see cref="LayeredLineValue"/>.
		/// </summary>		
		public int Position
		{
			get {return this.position;}
		}

		#endregion
	}
}
