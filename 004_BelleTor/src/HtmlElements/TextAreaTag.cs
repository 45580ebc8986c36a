using Styling = App.Html.Styling;

namespace HtmlElements
{


/// <summary>
/// Opening tag of a textarea: id, class, style, disabled, rows and cols.
/// </summary>
internal class TextAreaTag:HtmlTagBase
{

	/// <summary>
	/// whether disabled for use
	/// </summary>
	private bool disabled;
	/// <summary>
	/// cols number show in view
	/// </summary>
	private int cols = 20;
	/// <summary>
	/// rows number show in view
	/// </summary>
	private int rows = 2;
	/// <summary>
	/// init
	/// </summary>
	/// <param name="parser">parser</param>
	/// <param name="styles">layout styles</param>
	internal TextAreaTag(HtmlTokenizer parser, Styling.StyleContext styles)
	{
		while (!parser.IsTagEnd())
		{
			switch (parser.ReadAttributeName())
			{
				case 3407:
				{
					// Only the first id, class and style attribute is used; later repeats fall
					// through to ReadAttribute.
					if (ID == null)
					{
						ID = parser.ReadIdentifierValue();
					}
					continue;
				}
				case 545266181:
				{
					if (ClassRule == null)
					{
						ClassRule = parser.ReadClassList();
					}
					continue;
				}
				case 144877216:
				{
					if (InlineStyle == null)
					{
						string text = parser.ReadAttributeValueUntilQuote();
						if (text != null)
						{
							InlineStyle = new Styling.StyleEntry2(styles.ParseInline(text.ToCharArray(), 0, text.Length));
						}
					}
					continue;
				}
				case 956344229:
				{
					// Disabled is a flag attribute; its value is not read.
					disabled = true;
					continue;
				}
				case 8545886:
				{
					// Rows and cols take the parsed integer as is, with no check on range; a later
					// repeat replaces an earlier one.
					rows = parser.ReadIntegerAttribute();
					continue;
				}
				case 8554053:
				{
					cols = parser.ReadIntegerAttribute();
					continue;
				}
			}
			ReadAttribute(parser);
		}
		// Skips to the closing bracket so the tokenizer sits at the start of the contents.
		parser.SkipToTagClose();
	}

	/// <summary>
	/// hash name of text area
	/// </summary>
	internal override int HashName
	{
		get
		{
			return 23684646;
		}
	}

	/// <summary>
	/// name of text area
	/// </summary>
	internal override string Name
	{
		get
		{
			// This mixed-case name differs from the lower-case form of the HTML tag name.
			return "textArea";
		}
	}

	/// <summary>
	/// whether disabled for use
	/// </summary>
	internal bool Disabled
	{
		get
		{
			return disabled;
		}
	}

	/// <summary>
	/// cols number show in view
	/// </summary>
	internal int Cols
	{
		get
		{
			return cols;
		}
	}

	/// <summary>
	/// rows number show in view
	/// </summary>
	internal int Rows
	{
		get
		{
			return rows;
		}
	}
}
}
