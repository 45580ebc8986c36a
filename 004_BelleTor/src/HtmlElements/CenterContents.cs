using Styling = App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Parses center content up to the matching closing center tag, keeping count of nested center
	/// tags.
	/// </summary>
	internal class CenterContents : ElementList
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
		internal CenterContents( HtmlTokenizer tokenizer,ElementList2 tagList,Styling.StyleContext context )
			: base( tokenizer,tagList,context )
		{ }
			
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
				Parser.ReadNextToken();

				if (Parser.StartTag)
				{
					// A nested center start tag raises the depth count, and each closing center
					// tag lowers it while it is above 1.
					if(Parser.TagName == 141185593)
					{
						Parser.ParentCount++;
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
							// Any closing center tag ends this content, nested or not. The other
							// closing tags listed below end the content without being passed on.
							case 141185593: //center
							

							if(Parser.ParentCount > 1)
							{
								Parser.ParentCount--;
							}
							HandleEndTag(Parser.TagName);
							return;

							case 1977:
								
								HandleTag(Parser.TagName);
					
								continue;
							
							case 3418:
							case 11228793:
							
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
