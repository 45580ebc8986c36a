using System.Diagnostics;

using Styling = App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Layout node for code. It builds an inline container using a monospace font and records the
	/// container's resolved properties for its descendants.
	/// </summary>
	internal class CodeElement : HtmlLayoutNode
	{
		private CodeTag codeTag;
		private BodyContentParser contents;
		private bool isContainer;
		private bool isValidContent = true;
		
		
		/// <summary>
		/// To initialize a new instance of Code class.
		/// </summary>
		/// <param name="tag">
		/// Represents the CodeTag instance of entity
		/// </param>
		/// <param name="tagList">
		/// tagList contains the list of all the tags.
		/// </param>
		/// <param name="tokenizer">
		/// tokenizer contains the tag tokens.
		/// </param>
		/// <param name="context">
		/// context is the StyleContext instance containing the style properties 
		///	of Code tag element.
		/// </param>
		/// <returns>
		/// Returns an instance of Code class.
		/// </returns>
		internal  CodeElement( CodeTag tag, ElementList2 tagList , HtmlTokenizer tokenizer, Styling.StyleContext context )
			: base( null )
		{
			
			codeTag = tag;
			contents = new BodyContentParser(tokenizer,tagList,context);
			contents.ParseContents();
		}
		
		
		/// <summary>
		/// Gets the Content of Code tag as ContentParser instance
		/// </summary>
		/// <value>
		/// A ContentParser instance containing the content or inner HTML of Code tag element.
		/// </value>
		/// <returns>
		/// Returns ContentParser instance containing the contents of the 'Code' tag element.
		/// </returns>
		internal override ElementList Contents {
			[DebuggerHidden, DebuggerStepThrough] get { return contents; }
		}
		
		
		/// <summary>
		/// Gets the associated HTML tag for the corresponding instance of Element i.e Code.
		/// </summary>
		/// <value>
		/// An HTMLTag instance containing the associated HTML tag information
		///	for the corresponding instance of Element class
		/// </value>
		/// <returns>
		/// Returns HtmlTag instance containing the Code tag information for the corresponding 
		///	instance of Code class
		/// </returns>
		internal override HtmlTagBase HtmlTag {
			[DebuggerHidden, DebuggerStepThrough] get { return codeTag; }
		}
		
		
		/// <summary>
		/// Gets or sets the value whether the element is container.
		/// </summary>
		/// <value>
		/// Returns a boolean value indicating whether the element contains any other element within it or not.
		/// </value>
		/// <returns>
		/// Returns false by default.
		/// </returns>
		internal override bool IsContainer {
			get { return isContainer; }
			[DebuggerHidden, DebuggerStepThrough] set { isContainer = value; }
		}
		
		
		/// <summary>
		/// Gets the value whether the code tag can contain inline content.
		/// </summary>
		/// <value>
		/// True.
		/// </value>
		/// <returns>
		/// Returns True always.
		/// </returns>
		internal override bool IsInlineContent {
			[DebuggerHidden, DebuggerStepThrough] get { return true; }
		}
		
		
		/// <summary>
		/// Gets or sets the value whether the Code tag can contain any html content.
		/// </summary>
		/// <value>
		/// True by default.
		/// </value>
		/// <returns>
		/// Returns True or false according to the actual value.
		/// </returns>
		internal override bool IsValidContent {
			get { return isValidContent; }
			[DebuggerHidden, DebuggerStepThrough] set { isValidContent = value; }
		}
		
		
		/// <summary>
		/// To set the Layout element properties for the code tag.
		/// </summary>
		/// <param name="context">
		/// Represents the style context of the layout element tag.
		/// </param>
		/// <param name="parent">
		/// Represents the parent layout element.
		/// </param>
		/// <returns>
		/// Returns an instance of Element class where the properties are set.
		/// </returns>
		internal override Layout.LayoutElement BuildLayoutElement(Styling.StyleContext context, Layout.LayoutElement parent)
		{
			// ContainerElement2 is used here, unlike the span built for cite. The parsing and
			// styling steps are otherwise the same.
			Layout.ContainerElement2 microcode = new Layout.ContainerElement2();
			
			context.PushElement(HtmlTag);
			
			context.ApplyStyles(microcode);
		
			microcode.BoxStyles.Border.TextColor = ((Layout.TextStyle)microcode.Styles).TextColor;
			// Box styles are applied only to valid content, which leaves invalid content without
			// borders, padding or display settings from CSS.
			if(isValidContent==true)
			{
				context.ApplyBoxStyles( microcode );
			}
			
			bool visible=true;
			bool isInline=false;
	
			// With display none the element is null and no layout takes place, but the level pop
			// below still runs.
			switch(microcode.BoxStyles.Display)
			{
				case Styling.DisplayKind.None : 
					microcode = null;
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
				
				microcode.ParentLayoutElement = parent;
			
				// The properties are recorded before the font change, so descendants inherit the
				// resolved styles without the monospace override.
				Styling.ResourceReference properties = Styling.StyleResolver.GetElementProperties(microcode);
				Styling.StyleEntry2 entries = new Styling.StyleEntry2(new Styling.StyleEntry[]{
					new Styling.StyleEntry(6968946,properties)});
		
				context.PushElement(HtmlTag.HashName,entries);
			
				Layout.TextStyle textStyle = (Layout.TextStyle) microcode.Styles;
			
				// The monospace font replaces any font family from CSS. Size and line height are
				// then computed for that font.
				textStyle.Font.FontNames = "monospace";
				Styling.StyleResolver.AdjustFontSize(microcode);
				Styling.StyleResolver.UpdateLineHeight(microcode,context);
			
				Layout.UnitResolver.ResolveAllUnits( (Layout.TextStyle)microcode.Styles, microcode.BoxStyles, isInline );
		
				if(microcode.BoxStyles.Background.ImageUrl != null)
				{					
					
					microcode.BackgroundImageResource = Layout.ImageCache.LoadImage(
							  context,microcode.BoxStyles.Background.ImageUrl,
				  			context.BaseHtmlPath);
				}
				
				LayoutElement( microcode, context );
			}

			// Pops the level pushed for this element, keeping the style stack depth balanced
			// across sibling elements.
			if(context.StackList.LevelNumber >0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);

				context.StackList.PopLevel(context.StackList.LevelNumber);

				context.StackList.LevelNumber--;
			}
			
			return microcode;
		}
	}
}
