namespace BelleTor.PageElements.Forms
{
	/// <summary>
	/// Defines a form field that offers a list of items.
	/// </summary>
	internal abstract class ChoiceField : FormFieldElement
	{
		/// <summary>
		/// No default font is set and nulls are accepted, unlike ButtonField.
		/// </summary>
		private Graphics.BelleTor.PdfFont nFont;
		private float nFontSize;
		private bool nNoExport;
		/// <summary>
		/// Created with the field and has no setter, so every caller adds to the same list.
		/// </summary>
		private ChoiceItemCollection nItemsCollection = new ChoiceItemCollection();

		/// <summary>
		/// Initializes a new instance of the ChoiceField class with the specified name,
		/// x-offset, y-offset, width and height.
		/// </summary>
		protected ChoiceField(string name, float x, float y, float width, float height) : base(name, x , y, width, height) {
		}

		/// <summary>
		/// Gets and sets the label font.
		/// </summary>
		public Graphics.BelleTor.PdfFont Font {
			get {
				return nFont;
			}
			set {	
				nFont = value;
			}
		}
	
		/// <summary>
		/// Gets and sets the label font size.
		/// </summary>
		public float FontSize {
			get {
				return nFontSize;
			}
			set {	
				nFontSize = value;
			}
		}

		/// <summary>
		/// Gets and sets whether to export the items of the combo box.
		/// </summary>
		public bool NoExport
		{
			get 
			{
				return nNoExport;
			}
			set 
			{
				nNoExport = value;
			}
		}

		/// <summary>
		/// Gets the collection that stores the items for the combo or list box.
		/// </summary>
		public ChoiceItemCollection Items
		{
			get 
			{
				return nItemsCollection;
			}
		}
	}
}
