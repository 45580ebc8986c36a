/*
 * Label node whose children are parsed at construction through LabelContents and which becomes a
 * layout label at build time. Text and box styles are both applied unconditionally. Display none
 * yields null and clears LevelAdded. Otherwise LevelAdded is set, sizes and units are resolved,
 * any background image is loaded and the children are laid out. One level of the shared stacks is
 * popped at the end when the level number is positive.
 */
using App.Html.Styling;
using Layout;
using Units;
using Core.BelleTor.PageElements.Html;

namespace HtmlElements;

internal class LabelElement : HtmlLayoutNode
{
	private LabelTag labelTag;

	private LabelContents contents;

	private bool isContainer;

	internal override ElementList Contents => contents;

	internal override HtmlTagBase HtmlTag => labelTag;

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

	internal LabelElement(LabelTag htmlLabelElement, ElementList2 ancestor, HtmlTokenizer m_Parser, StyleContext htmlBody)
		: base(null)
	{
		labelTag = htmlLabelElement;
		contents = new LabelContents(m_Parser, ancestor, htmlBody);
		contents.ParseContents();
	}

	internal override LayoutElement BuildLayoutElement(StyleContext bodyHtml, LayoutElement fixedLayoutElement)
	{
		// Qualified with Layout because the bare name resolves to this HtmlElements class.
		Layout.LabelElement label = new Layout.LabelElement();
		bodyHtml.PushElement(HtmlTag);
		bodyHtml.ApplyStyles(label);
		TextStyle textStyle = (TextStyle)label.Styles;
		label.BoxStyles.Border.TextColor = textStyle.TextColor;
		// No IsValidContent check here: box styles always apply, unlike the italic and kbd nodes.
		bodyHtml.ApplyBoxStyles(label);
		bool flag = true;
		bool isInline = false;
		DisplayKind? display = label.BoxStyles.Display;
		if (display.HasValue)
		{
			switch (display.GetValueOrDefault())
			{
			case DisplayKind.None:
				label = null;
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
			label.ParentLayoutElement = fixedLayoutElement;
			StyleResolver.AdjustFontSize(label);
			StyleResolver.UpdateLineHeight(label, bodyHtml);
			UnitResolver.ResolveAllUnits(textStyle, label.BoxStyles, isInline);
			if (label.BoxStyles.Background.ImageUrl != null)
			{
				label.BackgroundImageResource = ImageCache.LoadImage(bodyHtml, label.BoxStyles.Background.ImageUrl, bodyHtml.BaseHtmlPath);
			}
			LayoutElement(label, bodyHtml);
		}
		if (bodyHtml.StackList.LevelNumber > 0)
		{
			bodyHtml.ElementStackList.Pop(bodyHtml.StackList.LevelNumber, bodyHtml);
			bodyHtml.StackList.PopLevel(bodyHtml.StackList.LevelNumber);
			bodyHtml.StackList.LevelNumber--;
		}
		return label;
	}
}
