using System.Diagnostics;

using Styling = App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Layout node for a center element. It builds a paragraph with centred text and pushes that
	/// alignment to the descendants through the style context.
	/// </summary>
	internal class CenterElement : HtmlLayoutNode
	{
		private CenterTag centerTag;
		private CenterContents contents;
		private bool isContainer = true;
		
		
		/// <summary>
		/// To initialize a new instance of Center class.
		/// </summary>
		/// <param name="tag">
		/// Represents the CenterTag instance of entity
		/// </param>
		/// <param name="tagList">
		/// tagList contains the list of all the tags.
		/// </param>
		/// <param name="tokenizer">
		/// tokenizer contains the tag tokens.
		/// </param>
		/// <param name="context">
		/// context is the StyleContext instance containing the style properties 
		/// of Center tag element.
		/// </param>
		/// <returns>
		/// Returns an instance of Center class.
		/// </returns>
		internal  CenterElement( CenterTag tag , ElementList2 tagList , HtmlTokenizer tokenizer, Styling.StyleContext context )
			: base(null)
		{
			centerTag = tag;
			
			contents = new CenterContents(tokenizer,tagList,context);
			contents.ParseContents();
		}
		 
		
		/// <summary>
		/// Gets the Content of Center tag as ContentParser instance
		/// </summary>
		/// <value>
		/// A ContentParser instance containing the content or inner HTML of Center tag element.
		/// </value>
		/// <returns>
		/// Returns ContentParser instance containing the contents of the 'Center' tag element.
		/// </returns>
		internal override ElementList Contents
		{ 
			[DebuggerHidden, DebuggerStepThrough]
			get { return contents; }
		}
		
		
		/// <summary>
		/// Gets the associated HTML tag for the corresponding instance of Element i.e Center.
		/// </summary>
		/// <value>
		/// An HTMLTag instance containing the associated HTML tag information
		///	for the corresponding instance of Element class
		/// </value>
		/// <returns>
		/// Returns HtmlTag instance containing the Center tag information for the
		///	corresponding instance of Center class
		/// </returns>
		internal override HtmlTagBase HtmlTag
		{ 
			[DebuggerHidden, DebuggerStepThrough] 
			get { return centerTag; }
		}
		
		
		/// <summary>
		/// Gets or sets the value whether the element is container.
		/// </summary>
		/// <value>
		/// Returns a boolean value indicating whether the element contains any other element within it or not.
		/// </value>
		/// <returns>
		/// Returns true by default.
		/// </returns>
		internal override bool IsContainer
		{
			[DebuggerHidden, DebuggerStepThrough]
			get { return isContainer; }
			[DebuggerHidden, DebuggerStepThrough]
			set { isContainer = value; }
		}
				

		internal override Layout.LayoutElement BuildLayoutElement(Styling.StyleContext context, Layout.LayoutElement parent)
		{
			Layout.ParagraphElement paragraph = new Layout.ParagraphElement();
			
			context.PushElement(HtmlTag);
			
			context.ApplyStyles(paragraph);
		
			paragraph.BoxStyles.Border.TextColor = ((Layout.TextStyle)paragraph.Styles).TextColor;
		
			context.ApplyBoxStyles(paragraph);
			
			bool visible=true;
			bool isInline=false;
	
			switch(paragraph.BoxStyles.Display)
			{
				case Styling.DisplayKind.None : 
					paragraph = null;
					visible = false;
					context.LevelAdded = false;
					break;
					
				case Styling.DisplayKind.Inline :
					isInline = true;
					break;
			}
			
			if(visible)
			{
				paragraph.ParentLayoutElement = parent;

				paragraph.IsCenterAligned = true;
				 
				// When the text alignment is still the default, or the paragraph has its own
				// style, it is forced to centre. A centre text-align entry is also registered
				// under this tag's hash, so the content inherits it.
				if (((Layout.TextStyle)paragraph.Styles).IsDefaultTextAlign||paragraph.IsOwnStyle)
				{
					((Layout.TextStyle)paragraph.Styles).TextAlign = Styling.TextAlignKind.Center;

					Styling.StyleEntry[] entries = new Styling.StyleEntry[1];
					Styling.TextAlignStyle alignStyle = new Styling.TextAlignStyle();
					alignStyle.TextAlignValue = new Styling.TextAlignValue(
							Styling.TextAlignKind.Center );
					entries[0] = new Styling.StyleEntry(1982903832,alignStyle);
					
					Styling.StyleEntry2 style = new Styling.StyleEntry2( entries );
					context.PushElement(HtmlTag.HashName,style);
					// Marks that a style level was added for this element, matching the level pop
					// done below.
					context.LevelAdded = true;
				}
			
				Styling.StyleResolver.AdjustFontSize(paragraph);
				Styling.StyleResolver.UpdateLineHeight(paragraph,context);
			
				Layout.UnitResolver.ResolveAllUnits( (Layout.TextStyle)paragraph.Styles, paragraph.BoxStyles, isInline );
			
				// A background image is loaded only when a URL was given. Relative URLs use the
				// document's base path.
				if(paragraph.BoxStyles.Background.ImageUrl != null)
				{					
					paragraph.BackgroundImageResource = Layout.ImageCache.LoadImage(
					  context,paragraph.BoxStyles.Background.ImageUrl,context.BaseHtmlPath);	
				}
			
				LayoutContainerElement( paragraph, context );
			}

			if(context.StackList.LevelNumber >0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);

				context.StackList.PopLevel(context.StackList.LevelNumber);

				context.StackList.LevelNumber--;
			}
			
			return paragraph;
		}
	}
}
