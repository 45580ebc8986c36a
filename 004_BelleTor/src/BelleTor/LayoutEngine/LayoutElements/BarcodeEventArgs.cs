namespace BelleTor.LayoutEngine.LayoutElements
{
	using Element = BelleTor.PageElements.BarCoding.BarCodeElement;

	/// <summary>
	/// Event data pairing the layout writer with a barcode element. Both are set only by the
	/// constructor and exposed read-only.
	/// </summary>
	internal class BarcodeEventArgs : System.EventArgs
	{
		private LayoutContext layoutWriter;
		private Element barcode;

		/// <summary>
		/// Initializes a new instance of the BarcodeEventArgs class.
		/// </summary>
		internal BarcodeEventArgs(LayoutContext layoutWriter, Element barcode)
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
		/// Gets the barcode associated with the event.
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
