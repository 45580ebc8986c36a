/*
 * Inline node paired with an InsTag that parses its body content as soon as it is constructed and
 * becomes a ParagraphElement3 during layout. BuildLayoutElement pushes the tag onto the style
 * context and applies cascaded text styles. It applies box styles only while IsValidContent holds.
 * It then either drops the element for display none, or resolves font size, line height, units and
 * any background image before laying out the children. In every outcome, one level of the shared
 * stacks is popped afterwards when the level number is positive.
 */
using App.Html.Styling;
using Layout;
using Core.BelleTor.PageElements.Html;
using Units;

namespace HtmlElements;

internal class InputElement : HtmlLayoutNode
{
	private InsTag insTag;

	private BodyContentParser contents;

	private bool isContainer;

	private bool isValidContent = true;

	internal override ElementList Contents => contents;

	internal override HtmlTagBase HtmlTag => insTag;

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

	internal InputElement(InsTag htmlInsElement, ElementList2 ancestor, HtmlTokenizer m_Parser, StyleContext containerHtmlBody)
		: base(null)
	{
		insTag = htmlInsElement;
		// Parsing happens here in the constructor, so child tokens are read from the shared
		// tokenizer while the node is created.
		contents = new BodyContentParser(m_Parser, ancestor, containerHtmlBody);
		contents.ParseContents();
	}

	internal override LayoutElement BuildLayoutElement(StyleContext bodyHtml, LayoutElement fixedLayoutElement)
	{
		ParagraphElement3 paragraph = new ParagraphElement3();
		bodyHtml.PushElement(HtmlTag);
		bodyHtml.ApplyStyles(paragraph);
		TextStyle textStyle = (TextStyle)paragraph.Styles;
		paragraph.BoxStyles.Border.TextColor = textStyle.TextColor;
		if (isValidContent)
		{
			bodyHtml.ApplyBoxStyles(paragraph);
		}
		bool flag = true;
		bool isInline = false;
		DisplayKind? display = paragraph.BoxStyles.Display;
		if (display.HasValue)
		{
			switch (display.GetValueOrDefault())
			{
			// Display none returns null and clears LevelAdded without laying anything out; the
			// stack unwind at the end still runs.
			case DisplayKind.None:
				paragraph = null;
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
			paragraph.ParentLayoutElement = fixedLayoutElement;
			StyleResolver.AdjustFontSize(paragraph);
			StyleResolver.UpdateLineHeight(paragraph, bodyHtml);
			UnitResolver.ResolveAllUnits(textStyle, paragraph.BoxStyles, isInline);
			if (paragraph.BoxStyles.Background.ImageUrl != null)
			{
				paragraph.BackgroundImageResource = ImageCache.LoadImage(bodyHtml, paragraph.BoxStyles.Background.ImageUrl, bodyHtml.BaseHtmlPath);
			}
			// Only the first decoration entry is checked. An explicit None stays None, and a
			// default None becomes Underline. Overline and LineThrough are kept, and any other
			// value is replaced by Underline.
			TextDecorationKind decoration = textStyle.TextDecoration[0];
			if (decoration == TextDecorationKind.None)
			{
				if (textStyle.IsDefaultTextDecoration)
				{
					textStyle.TextDecoration[0] = TextDecorationKind.Underline;
				}
			}
			else if (decoration != TextDecorationKind.Overline && decoration != TextDecorationKind.LineThrough)
			{
				textStyle.TextDecoration[0] = TextDecorationKind.Underline;
			}
			LayoutElement(paragraph, bodyHtml);
		}
		if (bodyHtml.StackList.LevelNumber > 0)
		{
			bodyHtml.ElementStackList.Pop(bodyHtml.StackList.LevelNumber, bodyHtml);
			bodyHtml.StackList.PopLevel(bodyHtml.StackList.LevelNumber);
			bodyHtml.StackList.LevelNumber--;
		}
		return paragraph;
	}
}
