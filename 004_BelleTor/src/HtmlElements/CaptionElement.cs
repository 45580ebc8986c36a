using System.Diagnostics;

using Styling = App.Html.Styling;


namespace HtmlElements
{
	/// <summary>
	/// Layout node for a caption. It parses its own content when it is built and produces a table
	/// element whose text is centred by default.
	/// </summary>
	internal class CaptionElement : TableElementBase
	{
		private CaptionTag captionTag;
		private CaptionContents contents;
		
		
		/// <summary>
		/// To initialize a new instance of Caption class.
		/// </summary>
		/// <param name="tag">
		/// Represents the CaptionTag instance of the entity.
		/// </param>
		/// <param name="tokenizer">
		/// tokenizer contains the caption tag tokens.
		/// </param>
		/// <param name="parentContents">
		/// parentContents contains the list of all the tags.
		/// </param>
		/// <param name="context">
		/// context is the StyleContext instance containing the style properties 
		/// of the caption tag element.
		/// </param>
		/// <returns>
		/// Returns an instance of Caption class.
		/// </returns>
		internal  CaptionElement( CaptionTag tag , HtmlTokenizer tokenizer, ElementList parentContents, Styling.StyleContext context )
			: base(null)
		{
			captionTag = tag;
			
			// The content is parsed straight away, so the tokenizer has moved past the caption
			// body before this constructor returns.
			contents = new CaptionContents(tokenizer,parentContents.TagList,context);
			contents.ParseContents();
		}
		 
		
		/// <summary>
		/// Gets the Content of caption tag as ContentParser instance
		/// </summary>
		/// <value>
		/// A ContentParser instance containing the content or inner HTML of caption tag element.
		/// </value>
		/// <returns>
		/// Returns ContentParser instance containing the contents of the 'caption' tag element.
		/// </returns>
		internal override ElementList Contents
		{ 
			[DebuggerHidden, DebuggerStepThrough] 
			get { return contents; }
		}
		
		
		/// <summary>
		/// Gets the associated HTML tag for the corresponding instance of Element i.e Caption
		/// </summary>
		/// <value>
		/// An HTMLTag instance containing the associated
		///	HTML tag information for the corresponding instance of Element class
		/// </value>
		/// <returns>
		/// Returns HtmlTag instance containing the CAPTION tag information for the
		///	corresponding instance of Caption class
		/// </returns>
		internal override HtmlTagBase HtmlTag 
		{ 
			[DebuggerHidden, DebuggerStepThrough] 
			get { return captionTag; }
		}
		
		
		/// <summary>
		/// Gets the value whether the element is container.
		/// </summary>
		/// <value>
		/// Returns a boolean value indicating whether the element contains any other element within it or not.
		/// </value>
		/// <returns>
		/// Always returns true.
		/// </returns>
		internal override bool IsContainer
		{ 
			[DebuggerHidden, DebuggerStepThrough] 
			get { return true; }
		}
		
		
		internal override HtmlContentKind ContentID
		{ 
			[DebuggerHidden, DebuggerStepThrough] 
			get { return HtmlContentKind.Caption; }
		}
		
		
		/// <summary>
		/// Aligns the contents as required.
		/// </summary>
		/// <param name="table">
		/// table represents the layout element, whose content needs to be aligned.
		/// </param>
		/// <param name="context">
		/// context represents the StyleContext instance containing the properties of the layout element.
		/// </param>
		/// <param name="isInline">
		/// isInline is a boolean value, which indicates whether the Display is set to inline or not.
		/// </param>
		/// <returns>
		/// None.
		/// </returns>
		private void ApplyCaptionStyles( Layout.TableElement table, Styling.StyleContext context, bool isInline )
		{
	
			// Centres the text only when no alignment was given, so an explicit text-align always
			// wins over the caption default.
			if (((Layout.TextStyle)table.Styles).IsDefaultTextAlign)
			{
				((Layout.TextStyle)table.Styles).TextAlign = Styling.TextAlignKind.Center;
				((Layout.TextStyle)table.Styles).IsDefaultTextAlign = false;
			}
			
			// The align attribute is used only while caption-side is still Inherit. Left, right,
			// top and an unknown value all put the caption on top, and only bottom moves it down.
			if ( table.TableStyles.CaptionSide == Styling.BoxSide.Inherit )				
			{
				switch(captionTag.Align)
				{
					case HtmlAlignKind.Left: case HtmlAlignKind.Right: case HtmlAlignKind.Top: case HtmlAlignKind.None:
						table.TableStyles.CaptionSide = Styling.BoxSide.Top;
					break;

					case HtmlAlignKind.Bottom:
						table.TableStyles.CaptionSide = Styling.BoxSide.Bottom;
					break;
				}
			}
	
			// Font size is settled before line height, which is then computed from it, and units
			// are resolved last with both values in place.
			Styling.StyleResolver.AdjustFontSize(table);
			Styling.StyleResolver.UpdateLineHeight(table,context);
	
			Layout.UnitResolver.ResolveAllUnits( (Layout.TextStyle) table.Styles, table.BoxStyles, isInline );
		}
		

		internal override Layout.LayoutElement BuildLayoutElement(Styling.StyleContext context, Layout.LayoutElement parent)
		{
			Layout.TableElement table = new Layout.TableElement();
			context.PushElement(HtmlTag);
			 
			context.ApplyStyles(table);
			
			// Gives the border the text colour before the box styles are applied, so an explicit
			// border colour in those styles overrides it.
			table.BoxStyles.Border.TextColor = ((Layout.TextStyle)table.Styles).TextColor;
		
			context.ApplyBoxStyles(table);
			
			
			bool visible = true;
			bool isInline = false;
	
			// With display none the table is set to null and nothing is laid out. The caller then
			// receives null.
			switch(table.BoxStyles.Display)
			{
				case Styling.DisplayKind.None : 
					table = null;
					visible = false;
					context.LevelAdded = false;
					break;
					
				case Styling.DisplayKind.Inline :
					isInline = true;
					break;
			}
			
			if(visible)
			{
				table.ParentLayoutElement = parent;
			
				context.ApplyTableStyles(table);
			
				ApplyCaptionStyles(table,context,isInline);
		
				// Marquee direction and sizes are copied from the parent only when the parent has
				// marquee enabled.
				table.MarqueeEnable = parent.MarqueeEnable;
		
				if(table.MarqueeEnable)
				{
					table.MarqueeDirection = parent.MarqueeDirection;
					table.MarqueeWidth = parent.MarqueeWidth;
					table.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
				}
				LayoutInlineChildren( table, context );
			}
		
			// Pops the style level pushed for this element. This runs on the hidden path too, so
			// the stack depth stays balanced.
			if(context.StackList.LevelNumber >0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);

				context.StackList.PopLevel(context.StackList.LevelNumber);

				context.StackList.LevelNumber--;
			}
			 
			return table;
		}
		
		
	}
}
