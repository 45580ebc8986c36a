/*
 * Builds the tag object for an abbr element by reading attributes from the tokenizer until the tag
 * ends, then skipping to the tag close. Three attribute hashes fill ID, ClassRule and InlineStyle,
 * and a repeat of any of them is not read again here. Every other attribute goes through the
 * shared ReadAttribute store.
 */
using System;

using App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Object Model representing the &lt;ABBR&gt; and &lt;/ABBR&gt; tags.
	/// </summary>
	class AbbrElement : HtmlTagBase
	{
		internal AbbrElement(HtmlTokenizer xmlParser,StyleContext layout)
		{
			while(xmlParser.IsTagEnd()==false)
			{
				switch(xmlParser.ReadAttributeName())
				{
					case 3407:	
						if(this.ID==null)
							this.ID=xmlParser.ReadIdentifierValue(); 
						break;
					case 545266181:
						if(this.ClassRule==null)
							this.ClassRule=xmlParser.ReadClassList(); 
						break;
					case 144877216:
						if(this.InlineStyle==null)
						{
							string styleVal=xmlParser.ReadAttributeValueUntilQuote();
							if(styleVal!=null)
							{
								this.InlineStyle=new StyleEntry2(layout.ParseInline(styleVal.ToCharArray(),0,styleVal.Length));
							}
						}
						break;
					default:
						ReadAttribute(xmlParser);
						break;
				}
			}
			xmlParser.SkipToTagClose();
		}

		internal override string Name
		{
			get{return("abbr");}
		}

		internal override int HashName{get{return(8101441);}}
	}//End of Class AbbrElement
}
