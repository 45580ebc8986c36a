namespace BelleTor.LayoutEngine.LayoutElements
{
	using Element = BelleTor.PageElements.BarCoding.Pdf417Barcode;

	/// <summary>
	/// Event data pairing the layout writer with a PDF417 barcode. Both are set only by the
	/// constructor and exposed read-only.
	/// </summary>
	internal class Pdf417BarcodeEventArgs : System.EventArgs
	{
		private LayoutContext layoutWriter;
		private Element barcode;

		/// <summary>
		/// Initializes a new instance of the Pdf417BarcodeEventArgs class.
		/// </summary>
		internal Pdf417BarcodeEventArgs(LayoutContext layoutWriter, Element barcode)
		{
			this.layoutWriter = layoutWriter;
			this.barcode = barcode;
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
		/// Gets the PDF417 barcode associated with the event.
		/// </summary>
		public Element Barcode
		{ 
			get
			{
				return this.barcode;
			} 
		}
	}
}
