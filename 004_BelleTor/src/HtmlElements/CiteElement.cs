using System.Diagnostics;

using Core.BelleTor.PageElements.Html;
using Styling = App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Layout node for cite. It builds an inline span in italics and records the span's resolved
	/// properties so descendants inherit them.
	/// </summary>
	internal class CiteElement : HtmlLayoutNode
	{
		private CiteTag citeTag;
		private BodyContentParser contents;
		private bool isContainer;
		private bool isValidContent = true;
		
		
		/// <summary>
		/// To initialize a new instance of Cite class.
		/// </summary>
		/// <param name="tag">
		/// Represents the CiteTag instance of entity
		/// </param>
		/// <param name="tagList">
		/// tagList contains the list of all the tags.
		/// </param>
		/// <param name="tokenizer">
		/// tokenizer contains the tag tokens.
		/// </param>
		/// <param name="context">
		/// context is the StyleContext instance containing the style properties 
		///	of Cite tag element.
		/// </param>
		/// <returns>
		/// Returns an instance of Cite class.
		/// </returns>
		internal  CiteElement( CiteTag tag, ElementList2 tagList , HtmlTokenizer tokenizer, Styling.StyleContext context )
			: base( null )
		{
			citeTag = tag;
			contents = new BodyContentParser(tokenizer,tagList,context);
			contents.ParseContents();
		}
		
		
		/// <summary>
		/// Gets the Content of Cite tag as ContentParser instance
		/// </summary>
		/// <value>
		/// A ContentParser instance containing the content or inner HTML of Cite tag element.
		/// </value>
		internal override ElementList Contents {
			[DebuggerHidden, DebuggerStepThrough] get { return contents; }
		}
		
		
		/// <summary>
		/// Gets the associated HTML tag for the corresponding instance of Element i.e Cite.
		/// </summary>
		/// <value>
		/// An HTMLTag instance containing the Cite tag information for the corresponding 
		///	instance of Cite class
		/// </value>
		internal override HtmlTagBase HtmlTag {
			[DebuggerHidden, DebuggerStepThrough] get { return citeTag; }
		}
		
		
		/// <summary>
		/// Gets or sets the value whether the element is container.
		/// </summary>
		/// <value>
		/// A boolean value indicating whether the element contains any other element within it or not;
		/// false by default.
		/// </value>
		internal override bool IsContainer {
			get { return isContainer; }
			[DebuggerHidden, DebuggerStepThrough] set { isContainer = value; }
		}
		
		
		/// <summary>
		/// Gets the value whether the cite tag can contain inline content.
		/// </summary>
		/// <value>
		/// Always true.
		/// </value>
		internal override bool IsInlineContent {
			[DebuggerHidden, DebuggerStepThrough] get { return true; }
		}
		
		
		/// <summary>
		/// Gets or sets the value whether the Cite tag can contain any html content.
		/// </summary>
		/// <value>
		/// True by default.
		/// </value>
		internal override bool IsValidContent {
			get { return isValidContent; }
			[DebuggerHidden, DebuggerStepThrough] set { isValidContent = value; }
		}
		
		
		/// <summary>
		/// To set the Layout element properties for the cite tag.
		/// </summary>
		/// <param name="context">
		/// Represents the style context of the layout element tag.
		/// </param>
		/// <param name="parent">
		/// Represents the parent layout element.
		/// </param>
		/// <returns>
		/// Returns the span element whose properties are set, or null when it is not displayed.
		/// </returns>
		internal override Layout.LayoutElement BuildLayoutElement(Styling.StyleContext context, Layout.LayoutElement parent)
		{
			Layout.SpanElement span = new Layout.SpanElement();
			
			context.PushElement(HtmlTag);
			
			context.ApplyStyles(span);
		
			span.BoxStyles.Border.TextColor = ((Layout.TextStyle)span.Styles).TextColor;
			// Box styles are applied only when the content is valid. Otherwise the span keeps only
			// its text styles.
			if(isValidContent==true)
			{
				context.ApplyBoxStyles( span );
			}
			
			bool visible=true;
			bool isInline=false;
	
			// With display none the caller receives null, but the style level is still popped
			// below.
			switch(span.BoxStyles.Display)
			{
				case Styling.DisplayKind.None : 
					span = null;
					visible = false;
					context.LevelAdded = false;
					break;
					
				case Styling.DisplayKind.Inline :
					isInline = true;
					break;
			}
			
			if(visible)
			{
				context.LevelAdded = true;
				
				span.ParentLayoutElement = parent;
			
				// Records the span's current properties under this tag's hash, so nested elements
				// inherit the span's resolved styles.
				Styling.ResourceReference properties = Styling.StyleResolver.GetElementProperties(span);
				Styling.StyleEntry2 entries = new Styling.StyleEntry2(new Styling.StyleEntry[]{
					new Styling.StyleEntry(6968946,properties)});
		
				context.PushElement(HtmlTag.HashName,entries);
			
				Layout.TextStyle textStyle = (Layout.TextStyle) span.Styles;
			
				// Italic is set after the inherited styles are recorded, unless the span sets a
				// font-style of its own.
				if(textStyle.Font.IsDefaultFontStyle || !span.IsOwnStyle)
				{
					textStyle.Font.Style = FontStyleKind.Italic;
				}
				Styling.StyleResolver.AdjustFontSize(span);
				Styling.StyleResolver.UpdateLineHeight(span,context);
			
				Layout.UnitResolver.ResolveAllUnits( textStyle, span.BoxStyles, isInline );
		
				if(span.BoxStyles.Background.ImageUrl != null)
				{					
					span.BackgroundImageResource = Layout.ImageCache.LoadImage(
							  context,span.BoxStyles.Background.ImageUrl,
				  			context.BaseHtmlPath);
				}
				
				LayoutElement( span, context );
			}

			// Pops the level pushed for this element, the same way on both the visible and the
			// hidden path.
			if(context.StackList.LevelNumber >0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);

				context.StackList.PopLevel(context.StackList.LevelNumber);

				context.StackList.LevelNumber--;
			}
			
			return span;
		}
	}
}
