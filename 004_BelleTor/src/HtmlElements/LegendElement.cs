/*
 * Legend node that parses its children at construction through LegendContents and builds a
 * BlockElement laid out as a container. Text and box styles are always applied, and display none
 * yields null with LevelAdded cleared. Otherwise the display value is cleared and sizes and units
 * are resolved. A background image is loaded only when the background style is the block's own,
 * default padding is filled in, and the children are laid out. One level of the shared stacks is
 * popped at the end when the level number is positive.
 */
using App.Html.Styling;
using Layout;
using Units;
using Core.BelleTor.PageElements.Html;

namespace HtmlElements;

internal class LegendElement : HtmlLayoutNode
{
	private LegendTag legendTag;

	private LegendContents contents;

	private bool isContainer = true;

	internal override ElementList Contents => contents;

	internal override HtmlTagBase HtmlTag => legendTag;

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

	internal LegendElement(LegendTag htmlLegendElement, ElementList2 ancestor, HtmlTokenizer m_Parser, StyleContext htmlBody)
		: base(null)
	{
		legendTag = htmlLegendElement;
		contents = new LegendContents(m_Parser, ancestor, htmlBody);
		contents.ParseContents();
	}

	internal override LayoutElement BuildLayoutElement(StyleContext bodyHtml, LayoutElement fixedLayoutElement)
	{
		BlockElement block = new BlockElement();
		bodyHtml.PushElement(HtmlTag);
		bodyHtml.ApplyStyles(block);
		TextStyle textStyle = (TextStyle)block.Styles;
		block.BoxStyles.Border.TextColor = textStyle.TextColor;
		bodyHtml.ApplyBoxStyles(block);
		bool flag = true;
		bool isInline = false;
		DisplayKind? display = block.BoxStyles.Display;
		if (display.HasValue)
		{
			switch (display.GetValueOrDefault())
			{
			case DisplayKind.None:
				block = null;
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
			block.ParentLayoutElement = fixedLayoutElement;
			// Cleared only after isInline has been captured, so unit resolution still treats an
			// inline legend as inline.
			block.BoxStyles.Display = null;
			StyleResolver.AdjustFontSize(block);
			StyleResolver.UpdateLineHeight(block, bodyHtml);
			UnitResolver.ResolveAllUnits(textStyle, block.BoxStyles, isInline);
			if (block.BoxStyles.Background.IsOwnStyle && block.BoxStyles.Background.ImageUrl != null)
			{
				block.BackgroundImageResource = ImageCache.LoadImage(bodyHtml, block.BoxStyles.Background.ImageUrl, bodyHtml.BaseHtmlPath);
			}
			ApplyDefaultPadding(block);
			LayoutContainerElement(block, bodyHtml);
		}
		if (bodyHtml.StackList.LevelNumber > 0)
		{
			bodyHtml.ElementStackList.Pop(bodyHtml.StackList.LevelNumber, bodyHtml);
			bodyHtml.StackList.PopLevel(bodyHtml.StackList.LevelNumber);
			bodyHtml.StackList.LevelNumber--;
		}
		return block;
	}

	/// <summary>
	/// With some padding given, only unset sides get fallbacks: 7.5 for left, right and bottom, and
	/// 3.75 for top. With none given, the padding is replaced by one built from
	/// CreateDefaultPadding and marked as given, so the fallback branch is used if this runs again.
	/// </summary>
	private void ApplyDefaultPadding(BlockElement legendLayoutElement)
	{
		if (legendLayoutElement.BoxStyles.PaddingGiven)
		{
			if (!legendLayoutElement.BoxStyles.Padding.LeftGiven)
			{
				legendLayoutElement.BoxStyles.Padding.Left = Length2.FromSingle(7.5f);
			}
			if (!legendLayoutElement.BoxStyles.Padding.RightGiven)
			{
				legendLayoutElement.BoxStyles.Padding.Right = Length2.FromSingle(7.5f);
			}
			if (!legendLayoutElement.BoxStyles.Padding.TopGiven)
			{
				legendLayoutElement.BoxStyles.Padding.Top = Length2.FromSingle(3.75f);
			}
			if (!legendLayoutElement.BoxStyles.Padding.BottomGiven)
			{
				legendLayoutElement.BoxStyles.Padding.Bottom = Length2.FromSingle(7.5f);
			}
		}
		else
		{
			BoxSpacing padding = new BoxSpacing();
			padding.ApplyProperties(CreateDefaultPadding().Array);
			legendLayoutElement.BoxStyles.Padding = padding;
			legendLayoutElement.BoxStyles.PaddingGiven = true;
		}
	}

	/// <summary>
	/// Four entries: the first two carry a zero length and the last two 1.5, all with metric type
	/// Auto; each pair shares one MetricLength instance.
	/// </summary>
	private PaddingArrayRule CreateDefaultPadding()
	{
		PaddingArrayRule rule = new PaddingArrayRule();
		MetricLength paramValue = new MetricLength(Length2.FromSingle(1.5f));
		MetricLength paramValue2 = new MetricLength(Length2.Zero);
		paramValue.MetricType = LengthUnit.Auto;
		paramValue2.MetricType = LengthUnit.Auto;
		rule.Array[0] = new HashedStyleEntry<MetricLength>(136794, paramValue2);
		rule.Array[1] = new HashedStyleEntry<MetricLength>(426354259, paramValue2);
		rule.Array[2] = new HashedStyleEntry<MetricLength>(7021096, paramValue);
		rule.Array[3] = new HashedStyleEntry<MetricLength>(448574430, paramValue);
		return rule;
	}
}
