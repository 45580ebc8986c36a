using System;

namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// Holds the layout writer and the page numbering label of a layout event.
	/// </summary>
	internal class PageNumberingLabelEventArgs : System.EventArgs
	{
		private LayoutContext layoutWriter;
		private BelleTor.PageElements.PageNumberingLabelElement pageNumberingLabel;

		/// <summary>
		/// Initializes a new instance of the PageNumberingLabelEventArgs class.
		/// </summary>
		internal PageNumberingLabelEventArgs(LayoutContext layoutWriter, BelleTor.PageElements.PageNumberingLabelElement pageNumberingLabel)
		{
			// Both values are set only here and exposed read-only, so a handler cannot replace the
			// layout writer or the label it receives.
			this.layoutWriter = layoutWriter;
			this.pageNumberingLabel = pageNumberingLabel;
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
		/// Gets the page numbering label associated with the event.
		/// </summary>
		public BelleTor.PageElements.PageNumberingLabelElement PageNumberingLabel
		{ 
			get
			{
				return this.pageNumberingLabel;
			} 
		}

	}
}
