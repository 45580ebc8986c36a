/*
 * Lays out a u element: the constructor parses its child content right away, and
 * BuildLayoutElement turns it into a paragraph-style layout element whose text is underlined.
 * Styles come from the shared StyleContext, and display none drops the element. When no decoration
 * has been set, an underline entry is pushed onto the context for the elements laid out beneath
 * it. Each call ends by popping the context's current stack level if the level number is above
 * zero.
 */
using Layout;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using App.Html.Styling;
using HtmlElements;

namespace HtmlElements;

internal class UnderlineElementBox : HtmlLayoutNode
{
	private UnderlineElement htmlTag;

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

	internal UnderlineElementBox(UnderlineElement tag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext styleContext)
		: base((ElementList2)null)
	{
		htmlTag = tag;
		// The children are parsed in the constructor, consuming them from the tokenizer before any
		// layout runs.
		contents = new BodyContentParser(tokenizer, elements, styleContext);
		contents.Parse();
	}

	internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
	{
		ParagraphElement7 element = new ParagraphElement7();
		context.PushElement(HtmlTag);
		context.ApplyStyles(element);
		TextStyle textStyle = (TextStyle)element.Styles;
		element.BoxStyles.Border.TextColor = textStyle.TextColor;
		// Box styles are applied only while IsValidContent is true; text styles are applied
		// regardless.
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
			// With display none the method returns null and clears LevelAdded, but the stack pop
			// at the end still runs.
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
			element.ParentLayoutElement = parent;
			if (boxStyles.Background.ImageUrl != null)
			{
				element.BackgroundImageResource = ImageCache.LoadImage(context, boxStyles.Background.ImageUrl, context.BaseHtmlPath);
			}
			// The pushed entry carries an underline decoration under this tag's HashName, so
			// elements laid out while it is on the stack pick it up.
			if (textStyle.IsDefaultTextDecoration)
			{
				context.LevelAdded = true;
				TextDecorationProperty decoration = new TextDecorationProperty();
				decoration.DecorationValue = new TextDecorationValue[1] { new TextDecorationValue(TextDecorationKind.Underline) };
				StyleEntry2 entry = new StyleEntry2(new StyleEntry[1] { new StyleEntry(633671921, decoration) });
				context.PushElement(HtmlTag.HashName, entry);
			}
			StyleResolver.AdjustFontSize(element);
			StyleResolver.UpdateLineHeight(element, context);
			UnitResolver.ResolveAllUnits(textStyle, boxStyles, flag2);
			TextDecorationKind decorationKind = textStyle.TextDecoration[0];
			// Example: a default None becomes Underline, an explicitly set None is kept, Overline
			// and LineThrough are kept, and any other value, Underline included, is written as
			// Underline.
			switch (decorationKind)
			{
			case TextDecorationKind.None:
				if (textStyle.IsDefaultTextDecoration)
				{
					textStyle.TextDecoration[0] = TextDecorationKind.Underline;
				}
				break;
			case TextDecorationKind.Overline:
			case TextDecorationKind.LineThrough:
				break;
			default:
				textStyle.TextDecoration[0] = TextDecorationKind.Underline;
				break;
			}
			LayoutElement(element, context);
		}
		if (context.StackList.LevelNumber > 0)
		{
			context.ElementStackList.Pop(context.StackList.LevelNumber, context);
			context.StackList.PopLevel(context.StackList.LevelNumber);
			context.StackList.LevelNumber -= 1;
		}
		return element;
	}
}
