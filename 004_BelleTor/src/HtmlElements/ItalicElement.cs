/*
 * Inline node for the i tag that parses its body content in the constructor and becomes a
 * TextBlockElement at layout time. BuildLayoutElement pushes the tag and applies text styles, plus
 * box styles while IsValidContent holds; display none yields null with LevelAdded cleared.
 * Otherwise it marks a level as added and pushes a second context entry holding the block's
 * element properties. It then resolves font size, line height and units, loads any background
 * image and lays out the children. One level of the shared stacks is popped at the end when the
 * level number is positive.
 */
using App.Html.Styling;
using Layout;
using Core.BelleTor.PageElements.Html;
using Units;

namespace HtmlElements;

internal class ItalicElement : HtmlLayoutNode
{
	private ItalicTag italicTag;

	private BodyContentParser contents;

	private bool isContainer;

	private bool isValidContent = true;

	internal override ElementList Contents => contents;

	internal override HtmlTagBase HtmlTag => italicTag;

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

	internal ItalicElement(ItalicTag htmlITagElement, ElementList2 ancestor, HtmlTokenizer m_Parser, StyleContext containerHtmlBody)
		: base(null)
	{
		italicTag = htmlITagElement;
		contents = new BodyContentParser(m_Parser, ancestor, containerHtmlBody);
		contents.ParseContents();
	}

	internal override LayoutElement BuildLayoutElement(StyleContext bodyHtml, LayoutElement fixedLayoutElement)
	{
		TextBlockElement textBlock = new TextBlockElement();
		bodyHtml.PushElement(HtmlTag);
		bodyHtml.ApplyStyles(textBlock);
		TextStyle textStyle = (TextStyle)textBlock.Styles;
		textBlock.BoxStyles.Border.TextColor = textStyle.TextColor;
		if (isValidContent)
		{
			bodyHtml.ApplyBoxStyles(textBlock);
		}
		bool flag = true;
		bool isInline = false;
		DisplayKind? display = textBlock.BoxStyles.Display;
		if (display.HasValue)
		{
			switch (display.GetValueOrDefault())
			{
			case DisplayKind.None:
				textBlock = null;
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
			textBlock.ParentLayoutElement = fixedLayoutElement;
			// The resolved element properties are wrapped in a one-entry StyleEntry2 and pushed
			// under the tag's hash, in addition to the PushElement of the tag done first.
			ResourceReference resource = StyleResolver.GetElementProperties(textBlock);
			StyleEntry2 htmlAttributes = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, resource) });
			bodyHtml.PushElement(HtmlTag.HashName, htmlAttributes);
			StyleResolver.AdjustFontSize(textBlock);
			StyleResolver.UpdateLineHeight(textBlock, bodyHtml);
			UnitResolver.ResolveAllUnits(textStyle, textBlock.BoxStyles, isInline);
			if (textBlock.BoxStyles.Background.ImageUrl != null)
			{
				textBlock.BackgroundImageResource = ImageCache.LoadImage(bodyHtml, textBlock.BoxStyles.Background.ImageUrl, bodyHtml.BaseHtmlPath);
			}
			// The font is forced to italic only when the block has no own style and the font style
			// is still the default.
			if (!textBlock.IsOwnStyle && textStyle.Font.IsDefaultFontStyle)
			{
				textStyle.Font.Style = FontStyleKind.Italic;
			}
			LayoutElement(textBlock, bodyHtml);
		}
		// Runs in every outcome, including display none, and removes exactly one level.
		if (bodyHtml.StackList.LevelNumber > 0)
		{
			bodyHtml.ElementStackList.Pop(bodyHtml.StackList.LevelNumber, bodyHtml);
			bodyHtml.StackList.PopLevel(bodyHtml.StackList.LevelNumber);
			bodyHtml.StackList.LevelNumber--;
		}
		return textBlock;
	}
}
