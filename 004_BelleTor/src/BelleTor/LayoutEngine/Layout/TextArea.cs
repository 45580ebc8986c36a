namespace BelleTor.LayoutEngine.Layout
{
	/// <summary>
	/// The text of a report label or record field as laid out for one record: LayoutText takes
	/// the text to show (subclasses let the field prepare it first and tell it afterwards).
	/// </summary>
	internal class TextArea
	{
		private ReportElement owner;
		private LayoutContext layoutWriter;
		private string text;

		internal TextArea(LayoutElements.LabelLayoutElement owner, char[] text, LayoutContext layoutWriter)
		{
			this.owner = owner;
			this.layoutWriter = layoutWriter;
			this.text = new string(text);
		}

		internal TextArea(LayoutElements.TextArea owner, string text, LayoutContext layoutWriter)
		{
			this.owner = owner;
			this.layoutWriter = layoutWriter;
			this.text = text;
		}

		/// <summary>
		/// The label or field the text belongs to.
		/// </summary>
		internal ReportElement Owner
		{
			get { return this.owner; }
		}

		internal LayoutContext LayoutWriter
		{
			get { return this.layoutWriter; }
		}

		/// <summary>
		/// The text laid out last.
		/// </summary>
		internal string Text
		{
			get { return this.text; }
		}

		internal virtual void LayoutText(char[] text)
		{
			this.text = new string(text);
		}
	}
}
