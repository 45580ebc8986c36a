/*
 * Lays out a var element: the constructor parses its children immediately, and BuildLayoutElement
 * builds a ParagraphBlockElement from the styles in the shared StyleContext. It then pushes an
 * extra style entry for descendants and renders the text in italic. Display none yields null;
 * otherwise the element is laid out after its units are resolved, and the current stack level is
 * popped before returning.
 */
using Layout;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using App.Html.Styling;
using HtmlElements;

namespace HtmlElements;

internal class VariableElementBox : HtmlLayoutNode
{
	private VariableElement htmlTag;

	private BodyContentParser contents;

	private bool isContainer;

	private bool isValidContent = true;

	internal override ElementList Contents => contents;

	internal override HtmlTagBase HtmlTag => htmlTag;

	internal override bool IsContainer
	{
		get
		{
			return isContainer;
		}
		set
		{
			isContainer = value;
		}
	}

	internal override bool IsValidContent
	{
		get
		{
			return isValidContent;
		}
		set
		{
			isValidContent = value;
		}
	}

	internal VariableElementBox(VariableElement tag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext styleContext)
		: base((ElementList2)null)
	{
		htmlTag = tag;
		contents = new BodyContentParser(tokenizer, elements, styleContext);
		contents.Parse();
	}

	internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
	{
		ParagraphBlockElement element = new ParagraphBlockElement();
		context.PushElement(HtmlTag);
		context.ApplyStyles(element);
		TextStyle textStyle = (TextStyle)element.Styles;
		element.BoxStyles.Border.TextColor = textStyle.TextColor;
		if (isValidContent)
		{
			context.ApplyBoxStyles(element);
		}
		bool flag = true;
		bool flag2 = false;
		BoxStyle boxStyles = element.BoxStyles;
		DisplayKind? display = boxStyles.Display;
		DisplayKind valueOrDefault = display.GetValueOrDefault();
		if (display.HasValue)
		{
			switch (valueOrDefault)
			{
			case DisplayKind.None:
				element = null;
				flag = false;
				context.LevelAdded = false;
				break;
			case DisplayKind.Block:
				flag2 = true;
				break;
			default:
				break;
			}
		}
		if (flag)
		{
			// Unlike the u box, LevelAdded is set here for every visible element, before the extra
			// entry is pushed.
			context.LevelAdded = true;
			element.ParentLayoutElement = parent;
			if (boxStyles.Background.ImageUrl != null)
			{
				element.BackgroundImageResource = ImageCache.LoadImage(context, boxStyles.Background.ImageUrl, context.BaseHtmlPath);
			}
			// The element's properties are wrapped in a single-entry StyleEntry2 and pushed under
			// this tag's HashName, so elements laid out while it is on the stack can use them.
			ResourceReference value = StyleResolver.GetElementProperties(element);
			StyleEntry2 value2 = new StyleEntry2(new StyleEntry[1] { new StyleEntry(6968946, value) });
			context.PushElement(HtmlTag.HashName, value2);
			// Italic is set after styles are applied, unless the element sets a font-style of its own.
			if (textStyle.Font.IsDefaultFontStyle || !element.IsOwnStyle)
			{
				textStyle.Font.Style = FontStyleKind.Italic;
			}
			// Font size, line height and units are resolved after the italic style is set and
			// before LayoutElement runs; flag2 is true only for display block.
			StyleResolver.AdjustFontSize(element);
			StyleResolver.UpdateLineHeight(element, context);
			UnitResolver.ResolveAllUnits(textStyle, boxStyles, flag2);
			LayoutElement(element, context);
		}
		// This pop runs for hidden elements as well, whenever the stack level number is above
		// zero.
		if (context.StackList.LevelNumber > 0)
		{
			context.ElementStackList.Pop(context.StackList.LevelNumber, context);
			context.StackList.PopLevel(context.StackList.LevelNumber);
			context.StackList.LevelNumber -= 1;
		}
		return element;
	}
}
