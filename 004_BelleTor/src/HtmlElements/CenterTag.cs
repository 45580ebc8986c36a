using System.Diagnostics;

using Styling = App.Html.Styling;
	
namespace HtmlElements
{
	/// <summary>
	/// Holds the id, class and inline style attributes read from a center start tag.
	/// </summary>
	internal class CenterTag : HtmlTagBase
	{
		/// <summary>
		/// Initializes a new instance of Center class.
		/// </summary>
		/// <param name="tokenizer">
		/// tokenizer contains the Center tokens which are within the Start Tag &amp; End tag
		/// </param>
		/// <param name="context">
		/// context is an instance of StyleContext class
		/// </param>
		/// <returns>
		/// This function returns an instance of Center object.
		/// </returns>
		internal  CenterTag( HtmlTokenizer tokenizer, Styling.StyleContext context ) 
		{
			
			// The first usable id, class and style are kept, and later repeats are ignored.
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
			// Leaves the tokenizer after the start tag, ready for the content parser.
			tokenizer.SkipToTagClose();			
		}
		

		/// <summary>
		/// Gets the associated hash name for the CENTER tag.
		/// </summary>
		/// <value>
		/// An int value representing the associated hash name for the CENTER tag.
		/// </value>
		/// <returns>
		/// Returns the int value 141185593.
		/// </returns>
		internal override int HashName  
		{ 
			[DebuggerHidden, DebuggerStepThrough]
			get { return 141185593; }
		}
	
	
		/// <summary>
		/// Gets the Name property as string value.
		/// </summary>
		/// <value>
		/// The string value representing the Name property.
		/// </value>
		/// <returns>
		/// Returns the string value representing the CENTER tag name.
		/// </returns>
		internal override string Name 
		{ 
			[DebuggerHidden, DebuggerStepThrough]
			get { return "center"; }
		}
	}
}
