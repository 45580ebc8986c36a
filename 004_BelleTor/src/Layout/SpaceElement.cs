/*
 * Layout element for a single space character: it measures its own width from the resolved font,
 * copies the font's ascender and descender onto its parent, and draws nothing. Split must run
 * before Arrange, because Arrange copies the Width that Split measured into both cached widths,
 * and GetMaxNonBreakableContentWidth only returns that cache.
 */
namespace Layout
{
	internal class SpaceElement : LayoutElement
	{
		private char[] text;

	  internal char[] Text
	  {
		get
		{
		  return text;
		}
		set
		{
		  text = value;
		}
	  }
	  private TextStyle style = new TextStyle();
	  internal SpaceElement()
	  {
		Text = new char[]{
		  ' '
		}

		;
		Length = 1;
	  }

	  private FontSet textFont;

	  internal FontSet TextFont
	  {
		set
		{
		  textFont = value;
		}
	  }

	  internal Units.Length2 FontSize
	  {
		get
		{
		  // Reads the private style field rather than Styles; a zero size is replaced by 12 and
		  // written back, so later reads also get 12.
		  Units.Length2 size = style.Font.FontSize;

		  if (size == Units.Length2.Zero) {
			style.Font.FontSize = (Units.Length2)12f;
			size = (Units.Length2)12f;
		  }

		  return size;
		}
	  }

	  private App.Html.Styling.StyleContext styleSheet;

	  internal FontSet ResolveFont()
	  {
		// Lookup order: an explicit font, then the style sheet's font list, then Times Roman.
		if (textFont == null) {
		  if (styleSheet != null) {
			return styleSheet.FontList.GetFont(style, styleSheet);
		  }
		  return FontSet.TimesRoman;
		}

		return textFont;
	  }

	  internal override StyleBase Styles
	  {
		get
		{
			// Styles always come from the parent and the setter discards any value, so
			// ParentLayoutElement must be set before styles are read.
			return ParentLayoutElement.Styles;
		}
		set
		{
		}
	  }

	  internal App.Html.Styling.StyleContext StyleSheet
	  {
		set
		{
		  styleSheet = value;
		}
	  }

	  internal override void Arrange()
	  {
		MaxNonBreakableContentWidth = MaximumContentWidth = Width;
	  }

	  internal override Units.Length2 GetMaxNonBreakableContentWidth()
	  {
		return MaxNonBreakableContentWidth;
	  }

	  internal override int Id
	  {
		get
		{
		  return 102;
		}
	  }

	  internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
	  {
	  }

	  internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight)
	  {
		// The resolved font is stored, so later calls skip the lookup.
		textFont = ResolveFont();
		float fontSize = (float)FontSize;
		Ascender = (Units.Length2)textFont.Font.GetAscender(fontSize);
		Descender = -(Units.Length2)textFont.Font.GetDescender(fontSize);
		// The parent's ascender and descender are overwritten with this space's values.
		ParentLayoutElement.Ascender = Ascender;
		ParentLayoutElement.Descender = Descender;

		Height = TextLayoutHelper.GetDefaultLineHeight(textFont.Font);
		Width = TextLayoutHelper.MeasureFirstCharWidth(Text, textFont.Font, FontSize);
		// A space never yields a remainder.
		return null;
	  }

	  internal override LayoutElement Clone()
	  {
		SpaceElement clone = new SpaceElement();
		clone.ParentLayoutElement = ParentLayoutElement;
		clone.Styles = Styles.Clone();
		clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
		// Font and Text are assigned rather than cloned, so both elements share the same char
		// array.
		clone.TextFont = textFont;
		clone.Text = Text;
		return clone;
	  }
	}
}
