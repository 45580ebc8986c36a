namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// Event data pairing the layout writer with the placed link. Both are set only by the
	/// constructor and exposed read-only.
	/// </summary>
	internal class LinkEventArgs : System.EventArgs
	{
		private LayoutContext layoutWriter;
		private BelleTor.LayoutEngine.Layout.UrlLinkElement link;

		/// <summary>
		/// Initializes a new instance of the LinkEventArgs class.
		/// </summary>
		internal LinkEventArgs(LayoutContext layoutWriter, BelleTor.LayoutEngine.Layout.UrlLinkElement link)
		{
			this.layoutWriter = layoutWriter;
			this.link = link;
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
		/// Gets the link associated with the event.
		/// </summary>
		public BelleTor.LayoutEngine.Layout.UrlLinkElement Link
		{ 
			get
			{
				return this.link;
			} 
		}
	}
}
