using System.Diagnostics;

using Styling = App.Html.Styling;
	
namespace HtmlElements
{
	/// <summary>
	/// Holds the id, class and inline style attributes read from a cite start tag. The first usable
	/// value of each is kept.
	/// </summary>
	internal class CiteTag : HtmlTagBase
	{
		/// <summary>
		/// To initialize a new instance of Cite class.
		/// </summary>
		/// <param name="tokenizer">
		/// tokenizer contains the Cite tokens which are within the Start Tag &amp; End tag
		/// </param>
		/// <param name="context">
		/// context is an instance of StyleContext class
		/// </param>
		/// <returns>
		/// This function returns an instance of Cite object.
		/// </returns>
		internal  CiteTag( HtmlTokenizer tokenizer, Styling.StyleContext context ) 
		{
			while(!tokenizer.IsTagEnd())
			{
				switch(tokenizer.ReadAttributeName())
				{
					case 3407:
						if(ID == null)
						{
							ID = tokenizer.ReadIdentifierValue();
						}
						break;


					case 545266181:
						if(ClassRule == null)
						{
							ClassRule = tokenizer.ReadClassList();
						}
						break;


					case 144877216:
						if(InlineStyle == null)
						{
							string style;
							style = tokenizer.ReadAttributeValueUntilQuote();
							if(style!=null)
							{
							InlineStyle = new Styling.StyleEntry2(context.ParseInline( style.ToCharArray(),0, style.Length ));
							}
						}
						break;


					default:
						ReadAttribute(tokenizer);
						break;
				}
			}

			// Leaves the tokenizer after the start tag so the cite content can be parsed from
			// there.
			tokenizer.SkipToTagClose();			
		}


		/// <summary>
		/// Gets the associated hash name for the CITE tag.
		/// </summary>
		/// <value>
		/// An int value representing the associated hash name for the CITE tag.
		/// </value>
		/// <returns>
		/// Returns the int value 2204613.
		/// </returns>
		internal override int HashName  
		{ 
			[DebuggerHidden, DebuggerStepThrough]
			get { return 2204613; }
		}
	
	
		/// <summary>
		/// Gets the Name property as string value.
		/// </summary>
		/// <value>
		/// The string value representing the Name property.
		/// </value>
		/// <returns>
		/// Returns the string value representing the CITE tag name.
		/// </returns>
		internal override string Name 
		{ 
			[DebuggerHidden, DebuggerStepThrough]
			get { return "cite"; }
		}
	}
}
