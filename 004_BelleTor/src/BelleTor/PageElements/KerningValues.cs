namespace BelleTor.PageElements
{
	/// <summary>
	/// A text with the kerning of each pair of adjacent characters: entry i holds the font's kern
	/// value (thousandths of an em) between characters i and i + 1.
	/// </summary>
	internal class KerningValues
	{
		private readonly char[] text;
		private readonly short[] values;

		internal KerningValues(char[] text, short[] values)
		{
			this.text = text;
			this.values = values;
		}

		public char[] Text
		{
			get { return text; }
		}

		public short[] Values
		{
			get { return values; }
		}
	}
}
