using System;
using System.Diagnostics;

using Styling = App.Html.Styling;
	
namespace HtmlElements
{
	/// <summary>
	/// Holds the id, class, style and align attributes read from a caption start tag.
	/// </summary>
	internal class CaptionTag : HtmlTagBase
	{
		private HtmlAlignKind align;
		
		
		/// <summary>
		/// Initializes a new instance of Caption class.
		/// </summary>
		/// <param name="tokenizer">
		/// tokenizer contains the caption tokens which are within the Start Tag &amp; End tag
		/// </param>
		/// <param name="context">
		/// context is an instance of StyleContext class
		/// </param>
		/// <returns>
		/// This function returns an instance of Caption object.
		/// </returns>
		internal  CaptionTag( HtmlTokenizer tokenizer, Styling.StyleContext context ) 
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


					case 623704577:
						
						// Only the first align attribute is used. The comparison ignores case, and
						// any unknown value becomes Unspecify, which the caption layout places on
						// top.
						if(align == default(HtmlAlignKind))
						{
							switch(tokenizer.ReadAttributeValue()?.ToLower())
							{
								case "left":
									align = HtmlAlignKind.Left;
									break;

								case "right":
									align = HtmlAlignKind.Right;
									break;

								case "top":
									align = HtmlAlignKind.Top;
									break;

								case "bottom":
									align = HtmlAlignKind.Bottom;
									break;

								default:
									align = HtmlAlignKind.None;
									break;
							}
						}
						break;


					default:
						ReadAttribute(tokenizer);
						break;
				}
			}
			tokenizer.SkipToTagClose();			
		}
		

		/// <summary>
		/// Gets the position for Caption tag alignment
		/// </summary>
		/// <value>
		/// The alignment read from the caption tag.
		/// </value>   
		internal HtmlAlignKind Align
		{ 
			[DebuggerHidden, DebuggerStepThrough]
			get { return align; }
		}
			
			
		/// <summary>
		/// Gets the associated hash name for the CAPTION tag.
		/// </summary>
		/// <value>
		/// An int value representing the associated hash name for the CAPTION tag.
		/// </value>
		/// <returns>
		/// Returns the int value 258605815.
		/// </returns>
		internal override int HashName  
		{ 
			[DebuggerHidden, DebuggerStepThrough]
			get { return 258605815; }
		}
	
	
		/// <summary>
		/// Gets the Name property as string value.
		/// </summary>
		/// <value>
		/// The string value representing the Name property.
		/// </value>
		/// <returns>
		/// Returns the string value representing the CAPTION tag name.
		/// </returns>
		internal override string Name 
		{ 
			[DebuggerHidden, DebuggerStepThrough]
			get { return "caption"; }
		}
	}
}
