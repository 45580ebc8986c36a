/*
 * Inline node for the kbd tag: the constructor parses its body content right away, and
 * BuildLayoutElement turns it into a WrapperElement. The build applies text styles, applies box
 * styles while IsValidContent holds, and drops the element on display none. Otherwise it records
 * an added level and pushes the element's properties as an extra context entry under the tag's
 * hash. It then forces a monospace font, resolves sizes and units, loads any background image and
 * lays out the children. Finally it pops one stack level when the level number is positive.
 */
using Core.BelleTor.PageElements.Html;
using App.Html.Styling;
using Layout;
using Units;

namespace HtmlElements;

internal class KbdElement : HtmlLayoutNode
{
	private KbdTag kbdTag;

	private BodyContentParser contents;

	private bool isContainer;

	private bool isValidContent = true;

	internal override ElementList Contents => contents;

	internal override HtmlTagBase HtmlTag => kbdTag;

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

	internal override bool IsInlineContent => true;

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

	internal KbdElement(KbdTag htmlKbdElement, ElementList2 ancestor, HtmlTokenizer m_Parser, StyleContext containerHtmlBody)
		: base(null)
	{
		kbdTag = htmlKbdElement;
		contents = new BodyContentParser(m_Parser, ancestor, containerHtmlBody);
		contents.ParseContents();
	}

	internal override LayoutElement BuildLayoutElement(StyleContext bodyHtml, LayoutElement fixedLayoutElement)
	{
		WrapperElement wrapper = new WrapperElement();
		bodyHtml.PushElement(HtmlTag);
		bodyHtml.ApplyStyles(wrapper);
		TextStyle textStyle = (TextStyle)wrapper.Styles;
		wrapper.BoxStyles.Border.TextColor = textStyle.TextColor;
		if (isValidContent)
		{
			bodyHtml.ApplyBoxStyles(wrapper);
		}
		bool flag = true;
		bool isInline = false;
		DisplayKind? display = wrapper.BoxStyles.Display;
		if (display.HasValue)
		{
			switch (display.GetValueOrDefault())
			{
			case DisplayKind.None:
				wrapper = null;
				flag = false;
				bodyHtml.LevelAdded = false;
				break;
			case DisplayKind.Inline:
				isInline = true;
				break;
			}
		}
		if (flag)
		{
			bodyHtml.LevelAdded = true;
			wrapper.ParentLayoutElement = fixedLayoutElement;
			// The wrapper's resolved properties become a single style entry pushed after the tag
			// entry.
			ResourceReference resource = StyleResolver.GetElementProperties(wrapper);
			StyleEntry2 htmlAttributes = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, resource) });
			bodyHtml.PushElement(HtmlTag.HashName, htmlAttributes);
			// Assigned unconditionally, replacing any font family the cascade set, and before font
			// size and line height are resolved.
			textStyle.Font.FontNames = "monospace";
			StyleResolver.AdjustFontSize(wrapper);
			StyleResolver.UpdateLineHeight(wrapper, bodyHtml);
			UnitResolver.ResolveAllUnits(textStyle, wrapper.BoxStyles, isInline);
			if (wrapper.BoxStyles.Background.ImageUrl != null)
			{
				wrapper.BackgroundImageResource = ImageCache.LoadImage(bodyHtml, wrapper.BoxStyles.Background.ImageUrl, bodyHtml.BaseHtmlPath);
			}
			LayoutElement(wrapper, bodyHtml);
		}
		if (bodyHtml.StackList.LevelNumber > 0)
		{
			bodyHtml.ElementStackList.Pop(bodyHtml.StackList.LevelNumber, bodyHtml);
			bodyHtml.StackList.PopLevel(bodyHtml.StackList.LevelNumber);
			bodyHtml.StackList.LevelNumber--;
		}
		return wrapper;
	}
}
