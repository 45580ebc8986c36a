namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// Event data pairing the layout writer with a line element. Both are set only by the
	/// constructor and exposed read-only.
	/// </summary>
	internal class LineEventArgs : System.EventArgs
	{
		private LayoutContext layoutWriter;
		private BelleTor.PageElements.LineElement line;

		/// <summary>
		/// Initializes a new instance of the LineEventArgs class.
		/// </summary>
		internal LineEventArgs(LayoutContext layoutWriter, BelleTor.PageElements.LineElement line)
		{
			this.layoutWriter = layoutWriter;
			this.line = line;
		}

		/// <summary>
		/// Gets the parent layout writer.
		/// </summary>
		public LayoutContext LayoutWriter
		{ 
			get
			{
				return this.layoutWriter;
			} 
		}

		/// <summary>
		/// Gets the line associated with the event.
		/// </summary>
		public BelleTor.PageElements.LineElement Line
		{ 
			get
			{
				return this.line;
			} 
		}
	}
}
