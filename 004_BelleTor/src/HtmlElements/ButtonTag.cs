using System.Diagnostics;

using Styling = App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Holds the attributes read from a button start tag: id, class, inline style and the disabled
	/// flag, and rereads any other attribute through the shared base reader.
	/// </summary>
	internal class ButtonTag : HtmlTagBase
	{
		private bool disabled;
	
	
		/// <summary>
		/// To initialize a new instance of Button class.
		/// </summary>
		/// <param name="tokenizer">
		/// tokenizer contains the button tag entities.
		/// </param>
		/// <param name="context">
		/// context is the StyleContext instance used to parse the inline style of the button tag.
		/// </param>
		/// <returns>
		/// Returns an instance of Button class.
		/// </returns>
		internal  ButtonTag( HtmlTokenizer tokenizer, Styling.StyleContext context )
		{
			// Reads attributes until the tag end. A repeated id, class or style is read again only
			// when the first one left its field null, so the first usable value wins.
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
							// A null style value leaves InlineStyle null, so a later style
							// attribute on the same tag can still set it.
							if(style!=null)
							{
								InlineStyle = new Styling.StyleEntry2(context.ParseInline( style.ToCharArray(),0, style.Length ));
							}
						}
						break;
	
					// The mere presence of the attribute sets the flag. Its value is never read
					// here.
					case 956344229: //read 'disabled' attribute at parsing time
						disabled = true;
						break;
	
					default:
						ReadAttribute(tokenizer);
						break;
				}
			}//end of while loop
			// Moves past the rest of the start tag so the tokenizer is left at the tag content.
			tokenizer.SkipToTagClose();

		}
		 
	
		/// <summary>
		/// Gets the associated hash name for the BUTTON tag.
		/// </summary>
		/// <value>
		/// An int value representing the associated hash name for the BUTTON 
		/// tag.
		/// </value>
		/// <returns>
		/// Returns the int value 426354867.
		/// </returns>
		internal override int HashName  
		{
			[DebuggerHidden, DebuggerStepThrough] get 
			{ return 426354867;}
		}
	
	
		/// <summary>
		/// Gets the Name property as string value.
		/// </summary>
		/// <value>
		/// The string value representing the Name property.
		/// </value>
		/// <returns>
		/// Returns the string value representing the BUTTON tag name.
		/// </returns>
		internal override string Name 
		{ 
			[DebuggerHidden, DebuggerStepThrough] get { return "button"; }
		}

		
		internal bool Disabled  
		{ 
			[DebuggerHidden, DebuggerStepThrough] get { return disabled; }
		}
	
	}
}
