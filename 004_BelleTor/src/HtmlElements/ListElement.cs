/*
 * List item node: the constructor parses its children through ListContents, and BuildLayoutElement
 * produces a ListItemElement laid out as a container. A marker type set on the item tag is pushed
 * first as a list-style entry, then the tag itself, before text and box styles are applied. When
 * the item has no marker type and its parent layout element has Id 2595, the marker is taken from
 * the parent or derived from nesting depth. Display none drops the item, and one stack level is
 * popped at the end when the level number is positive.
 */
using Layout;
using App.Html.Styling;
using Core.BelleTor.PageElements.Html;
using Units;

namespace HtmlElements;

internal class ListElement : HtmlLayoutNode
{
	private ListItemTag listItemTag;

	private ListContents contents;

	private bool isContainer = true;

	internal override ElementList Contents => contents;

	internal override HtmlTagBase HtmlTag => listItemTag;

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

	internal ListElement(ListTagBase mainMasterContainer, ListItemTag htmlOlElement, ElementList2 ancestor, HtmlTokenizer m_Parser, StyleContext containerHtmlBody)
		: base(null)
	{
		listItemTag = htmlOlElement;
		contents = new ListContents(mainMasterContainer, m_Parser, ancestor, containerHtmlBody);
		contents.ParseContents();
	}

	internal override LayoutElement BuildLayoutElement(StyleContext bodyHtml, LayoutElement fixedLayoutElement)
	{
		ListItemElement listItem = new ListItemElement();
		PushListStyle(bodyHtml);
		bodyHtml.PushElement(HtmlTag);
		bodyHtml.ApplyStyles(listItem);
		TextStyle textStyle = (TextStyle)listItem.Styles;
		listItem.BoxStyles.Border.TextColor = textStyle.TextColor;
		bodyHtml.ApplyBoxStyles(listItem);
		bool flag = true;
		bool isInline = false;
		DisplayKind? display = listItem.BoxStyles.Display;
		if (display.HasValue)
		{
			switch (display.GetValueOrDefault())
			{
			case DisplayKind.None:
				listItem = null;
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
			listItem.ParentLayoutElement = fixedLayoutElement;
			StyleResolver.AdjustFontSize(listItem);
			StyleResolver.UpdateLineHeight(listItem, bodyHtml);
			UnitResolver.ResolveAllUnits(textStyle, listItem.BoxStyles, isInline);
			// Applies only when the item has no marker type and the parent's Id is 2595. A parent
			// with a marker passes it on. Otherwise nesting level 1 gives Circle, 2 gives Square
			// and any other level gives Disc; e.g. NestedLevel 2 yields Square.
			if (textStyle.ListLayoutStyle.ListType == ListMarkerStyle.NotSet && fixedLayoutElement.Id == 2595)
			{
				if (((TextStyle)fixedLayoutElement.Styles).ListLayoutStyle.ListType == ListMarkerStyle.NotSet)
				{
					switch (fixedLayoutElement.NestedLevel)
					{
					case 1:
						textStyle.ListLayoutStyle.ListType = ListMarkerStyle.Circle;
						break;
					case 2:
						textStyle.ListLayoutStyle.ListType = ListMarkerStyle.Square;
						break;
					case 3:
					default:
						textStyle.ListLayoutStyle.ListType = ListMarkerStyle.Disc;
						break;
					}
				}
				else
				{
					textStyle.ListLayoutStyle.ListType = ((TextStyle)fixedLayoutElement.Styles).ListLayoutStyle.ListType;
				}
			}
			if (listItem.BoxStyles.Background.IsOwnStyle && listItem.BoxStyles.Background.ImageUrl != null)
			{
				listItem.BackgroundImageResource = ImageCache.LoadImage(bodyHtml, listItem.BoxStyles.Background.ImageUrl, bodyHtml.BaseHtmlPath);
			}
			// int.MinValue means the tag supplied no value; any other value is copied into
			// StyleCount.
			if (listItemTag.TypeValue != int.MinValue)
			{
				listItem.StyleCount = listItemTag.TypeValue;
			}
			LayoutContainerElement(listItem, bodyHtml);
		}
		if (bodyHtml.StackList.LevelNumber > 0)
		{
			bodyHtml.ElementStackList.Pop(bodyHtml.StackList.LevelNumber, bodyHtml);
			bodyHtml.StackList.PopLevel(bodyHtml.StackList.LevelNumber);
			bodyHtml.StackList.LevelNumber--;
		}
		return listItem;
	}

	/// <summary>
	/// Does nothing when the tag's Type is NotSet. Otherwise it pushes a marker with no image,
	/// outside position and the tag's type under the tag's hash, and sets LevelAdded.
	/// </summary>
	private void PushListStyle(StyleContext bodyHtml)
	{
		if (listItemTag.Type != ListMarkerStyle.NotSet)
		{
			ListMarker marker = new ListMarker();
			ListStyleImageValue paramValue = new ListStyleImageValue(null);
			ListStylePositionValue paramValue2 = new ListStylePositionValue(ListStylePositionKind.Outside);
			ListStyleTypeValue paramValue3 = new ListStyleTypeValue(ListMarkerStyle.NotSet);
			// Types with an enum value above Square are not carried over, so the marker type stays
			// NotSet.
			if (listItemTag.Type <= ListMarkerStyle.Square)
			{
				paramValue3 = new ListStyleTypeValue(listItemTag.Type);
			}
			marker.Array = new HashedStyleEntry<ListStyleBase>[3]
			{
				new HashedStyleEntry<ListStyleBase>(514326864, paramValue),
				new HashedStyleEntry<ListStyleBase>(389285250, paramValue2),
				new HashedStyleEntry<ListStyleBase>(430959576, paramValue3)
			};
			StyleEntry2 htmlAttributes = new StyleEntry2(new StyleEntry[] { new StyleEntry(6947816, marker) });
			bodyHtml.PushElement(HtmlTag.HashName, htmlAttributes);
			bodyHtml.LevelAdded = true;
		}
	}
}
