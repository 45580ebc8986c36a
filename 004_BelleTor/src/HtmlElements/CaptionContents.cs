using Styling = App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Parses caption content up to the closing caption tag. It stops earlier, with the tokenizer
	/// rewound, when a table structure tag appears.
	/// </summary>
	internal  class CaptionContents : ElementList
	{
		/// <summary>
		/// Initializes a new instance of ContentParser class.
		/// </summary>
		/// <param name="tokenizer">
		///	An instance of HtmlTokenizer class containing html content.
		/// </param>
		/// <param name="tagList">
		/// An instance of tag list class containing the html elements.
		/// </param>
		/// <param name="context">
		/// The StyleContext instance used while parsing.
		/// </param>
		/// <returns>
		/// Returns an instance of ContentParser class.
		/// </returns>
		internal  CaptionContents( HtmlTokenizer tokenizer, ElementList2 tagList, Styling.StyleContext context ) : base( tokenizer, tagList, context ) 
		{}


		/// <summary>
		/// Rewinds to the tag start before returning true, so the enclosing table parser reads that
		/// tag again.
		/// </summary>
		private bool RewindOnTableTag(int tagName, int position)
		{
			switch( tagName )
			{
				case 1946:
				case 3034:
				case 3418:
				case 165445:
				case 506116087:
				case 889490394:
				case 718642778:
				case 442866842:

					Parser.SetPosition(position);
					return true;

				default:
					return false;
			}			
		}
		

		/// <summary>
		/// To parse associated HTML data as entities and create subsequent layout elements.
		/// </summary>
		/// <returns>
		/// None.
		/// </returns>
		protected internal override void ParseContents()
		{
			while (!Parser.IsEmpty)
			{
				int position = Parser.Position;

				Parser.ReadNextToken();

				if (Parser.StartTag)
				{
					if( RewindOnTableTag(Parser.TagName, position))
					{
						return;
					}

					HandleTag(Parser.TagName);

					AddChildElement(Parser.TagName);
				}
				else
				{
					if (Parser.TagClosed)
					{
						switch (Parser.TagName)
						{
							// This closing tag is also rewound and left for the parent. Two other
							// closing tags, plus the caption's own, end the caption and are
							// consumed here.
							case 144937050:
							
								Parser.SetPosition(position);
								return;
							case 1977:
								HandleTag(Parser.TagName);
								continue;
							
							case 3418:
							case 11228793:
							case 258605815: //caption
							
								return;
							
							default:	
								HandleEndTag(Parser.TagName);
								continue;
						}
					}
				
					if (Parser.TextContent)
					{
						HandleText();
						continue;
					}
				}
			}
		}
	}
}
