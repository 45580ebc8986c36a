/*
 * Parses an HTML element's body content when the element is constructed, then turns it into a
 * block layout element on demand. BuildLayoutElement pushes the tag onto the style context and
 * applies styles. It applies box styles only for valid content, and honors a display of none or
 * inline. For displayed elements it resolves font size, line height, units and a background image
 * before laying out the element. Finally it pops one style stack level if any is open, whether or
 * not the element was displayed.
 */
using Layout;
using App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// An HTML element that holds parsed body content and lays it out as a block.
	/// </summary>
	internal class HtmlContainer : HtmlLayoutNode
	{
		private AbbrElement _htmlTag;
		private BodyContentParser _contents;
		private bool _isContainer;
		private bool _isValidContent = true;

		internal HtmlContainer(AbbrElement htmlTag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext styleContext) : base((ElementList2)null)
		{
			_htmlTag = htmlTag;
			_contents = new BodyContentParser(tokenizer, elements, styleContext);
			// Parsing runs in the constructor, so Contents is already filled when it is read.
			_contents.Parse();
		}

		internal override ElementList Contents
		{
			get { return _contents; }
		}

		internal override HtmlTagBase HtmlTag
		{
			get { return _htmlTag; }
		}

		internal override bool IsContainer
		{
			get { return _isContainer; }
			set { _isContainer = value; }
		}

		internal override bool IsValidContent
		{
			get { return _isValidContent; }
			set { _isValidContent = value; }
		}

		internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
		{
			BlockLayoutElement element = new BlockLayoutElement();
			context.PushElement(HtmlTag);
			context.ApplyStyles(element);
			TextStyle textStyle = (TextStyle)element.Styles;
			// The border takes its text color from the resolved text style, so a border can follow
			// the element's text color.
			element.BoxStyles.Border.TextColor = textStyle.TextColor;
			if (_isValidContent)
			{
				context.ApplyBoxStyles(element);
			}

			bool isDisplayed = true;
			bool isInline = false;
			DisplayKind? display = element.BoxStyles.Display;
			if (display.HasValue)
			{
				switch (display.Value)
				{
					case DisplayKind.None:
						// Display none returns null to the caller and clears LevelAdded on the
						// context.
						element = null;
						isDisplayed = false;
						context.LevelAdded = false;
						break;
					case DisplayKind.Inline:
						isInline = true;
						break;
				}
			}

			if (isDisplayed)
			{
				element.ParentLayoutElement = parent;
				StyleResolver.AdjustFontSize(element);
				StyleResolver.UpdateLineHeight(element, context);
				// The inline flag changes how units are resolved for inline elements.
				UnitResolver.ResolveAllUnits(textStyle, element.BoxStyles, isInline);
				if (element.BoxStyles.Background.ImageUrl != null)
				{
					element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
				}
				LayoutElement(element, context);
			}

			// This cleanup runs for hidden elements too, and it removes the current level from
			// both stack lists before lowering the level number.
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber--;
			}
			return element;
		}
	}
}
