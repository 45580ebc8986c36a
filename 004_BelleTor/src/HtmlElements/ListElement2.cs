/*
 * Turns parsed list and marquee markup into layout elements. ListElement2 owns a ListContentParser
 * that, inside its constructor, reads tokens up to the list's own closing tag and collects item
 * nodes. BuildLayoutElement later pushes a synthetic list-style rule and the tag onto the
 * StyleContext, resolves styles, chooses the list kind and marker, and then LayoutListItems groups
 * each child's layout element into LayoutLine objects chained in a LineList. MarqueeElement
 * follows the same push, style, layout and pop order, using a style rule built from MarqueeTag
 * attributes. The tag classes that take attributes read them straight from the tokenizer in their
 * constructors, and TagNode is a doubly linked node over tags.
 */
using System;
using System.Collections.Generic;
using Layout;
using Units;
using App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Layout node for a list tag. The tokenizer is consumed up to the list's closing tag before
	/// the constructor returns, so the node holds its full item list from the start.
	/// </summary>
	internal class ListElement2 : HtmlLayoutNode
	{
		private ListTagBase listTag;
		private ListContentParser contents;
		/// <summary>
		/// Defaults to true and, unlike the other properties here, can be overwritten through
		/// IsContainer.
		/// </summary>
		private bool isContainer = true;
		internal ListElement2(ListTagBase tag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context) : base(null)
		{
			listTag = tag;
			contents = new ListContentParser(tag, tokenizer, elements, context);
			// Parsing happens here, not lazily, so later reads of Contents see every item.
			contents.ParseContents();
		}
		internal override ElementList Contents
		{
			get
			{
				return contents;
			}
		}
		internal override HtmlTagBase HtmlTag
		{
			get
			{
				return listTag;
			}
		}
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
		/// <summary>
		/// Groups the built children of the list into lines and stores them in list.Lines.
		/// currentLine is the open line that still accepts inline or floating content, and lines is
		/// the chain of closed lines. lastWasFloating and lastWasInFlow describe the previous child
		/// and decide whether a container joins an open float line or starts its own. The first
		/// child is handled apart from the loop so that it can collapse the list's top margin, and
		/// the last index collapses the bottom margin.
		/// </summary>
		private void LayoutListItems(Layout.ListElement list, StyleContext context, bool hideMarker, ListMarkerElement marker, string imageUrl)
		{
			LayoutLine currentLine = null;
			LineList lines = null;
			LayoutElement element = null;
			bool lastWasFloating = false;
			int count = Contents.Count;
			bool lastWasInFlow = false;
			bool canMerge = false;
			bool firstIsFloating = false;
			BoxStyle childBoxStyle = null;
			// Read before layout and applied only to the head line once all lines exist.
			Length2? textIndent = ((TextStyle) list.Styles).TextIndent;
			// Prepares list.ExtractedLines, which receives absolutely positioned children and
			// placeholder holders instead of normal flow.
			InitExtractedLines(list);
			// Lists other than definition lists get a default left padding of 30 when none was
			// given. The marker later copies this padding as its PaddingValue.
			if (list.ListType != HtmlListKind.Definition)
			{
				if (!list.BoxStyles.PaddingGiven || !list.BoxStyles.Padding.LeftGiven)
				{
					list.BoxStyles.Padding.Left = Length2.FromSingle(30f);
					list.BoxStyles.PaddingGiven = true;
					list.BoxStyles.Padding.LeftGiven = true;
				}
			}
			// With no contents, list.Lines is left as it was.
			if (Contents != null && Contents.Count > 0)
			{
				element = Contents[0].BuildLayoutElement(context, list);
				if (element != null)
				{
					currentLine = new LayoutLine(element);
					// A static, non-floating container child closes its line at once: lines starts
					// with it and currentLine becomes null, so the next child opens a new line.
					if (Contents[0].IsContainer)
					{
						currentLine.IsContainBlockElement = true;
						if (element.BoxStyles.Position != PositionKind.Absolute && element.BoxStyles.Position != PositionKind.Relative && element.BoxStyles.Float == FloatKind.None)
						{
							lines = new LineList(currentLine);
							currentLine = null;
						}
						else
						{
							if (element.BoxStyles.Position == PositionKind.Absolute)
							{
								// An absolute child with only horizontal or vertical offsets
								// leaves normal flow and goes to the extracted lines.
								if (element.BoxStyles.PositionOffset == PositionedOffsets.Horizontal || element.BoxStyles.PositionOffset == PositionedOffsets.Vertical)
								{
									list.ExtractedLines.Current.Line.Elements.Append(element);
									currentLine = null;
								}
								else
								{
									AddFirstPositionedElement(list, ref currentLine, ref lines, element);
								}
							}
							else if (element.BoxStyles.Position == PositionKind.Relative)
							{
								AddFirstPositionedElement(list, ref currentLine, ref lines, element);
							}
						}
					}
					// firstIsFloating records a floating first child so that the first in-flow
					// container can collapse the bottom margin later.
					if (!HtmlLayoutNode.IsFloatingElement(element))
					{
						lastWasInFlow = true;
					}
					else
					{
						firstIsFloating = true;
					}
					childBoxStyle = element.BoxStyles;
					// When the list has exactly one child, both margins collapse with it here.
					// Otherwise only the top collapses now, and the bottom is left for the last
					// index of the loop.
					canMerge = list.BoxStyles.CanMergeWith(childBoxStyle);
					if (count == 1)
					{
						if (canMerge)
						{
							list.BoxStyles.CollapseMargin(MarginCollapseKind.Both, childBoxStyle);
						}
					}
					else
					{
						if (canMerge)
						{
							list.BoxStyles.CollapseMargin(MarginCollapseKind.Top, childBoxStyle);
						}
					}
					element.BoxStyles = childBoxStyle;
					// Reset so the loop recomputes mergeability itself instead of reusing the
					// first child's result.
					canMerge = false;
					childBoxStyle = element.BoxStyles;
					element.ParentLayoutElement = list;
					// A child with hash 1000 (the ListItemTag hash) gets the marker styled from
					// the item. If both the item and the list still use the default font size, the
					// marker is set to size 12 and a fixed font name.
					if (!hideMarker && element.Id == 1000)
					{
						marker.Styles = element.Styles;
						marker.PaddingValue = list.BoxStyles.Padding.Left;
						if (((TextStyle) element.Styles).Font.IsDefaultFontSize && ((TextStyle) list.Styles).Font.IsDefaultFontSize)
						{
							((TextStyle) marker.Styles).Font.FontSize = Length2.FromSingle(12f);
							((TextStyle) marker.Styles).Font.FontNames = "LiberationSans";
						}
						marker.BoxStyles = element.BoxStyles;
						// The marker is attached as StyleElement only on block items without an
						// explicit display value.
						if (element.IsBlockElement && !element.BoxStyles.DisplayGiven)
						{
							((ListItemElement) element).StyleElement = marker;
						}
					}
				}
				// Carries a non-None clear value from a hash-1977 element over to the next
				// element, which receives it through ApplyClearStyle.
				ClearKind? clearValue = null;
				for (int index = 1; index < count; ++index)
				{
					// Whitespace after an element is skipped when no line is open or the previous
					// element is absolute: the index is advanced, and if that passes the end,
					// element becomes null below. After a floating element, continue drops the
					// whitespace and also skips the last-index margin check for that step.
					if (Contents[index].ContentID == HtmlContentKind.WhiteSpace && element != null)
					{
						if (currentLine == null || element.BoxStyles.Position == PositionKind.Absolute)
						{
							++index;
						}
						else if (element.BoxStyles.Float != FloatKind.None)
						{
							continue;
						}
					}
					if (index < count)
					{
						element = Contents[index].BuildLayoutElement(context, list);
					}
					else
					{
						element = null;
					}
					if (element != null)
					{
						// A block child marks the open line as ending with a break before anything
						// else is added.
						if (element.IsBlockElement && currentLine != null)
						{
							currentLine.IsLineEndWithBreak = true;
						}
						// A hash-1977 element closes the open line. After a float it is appended
						// to that line first. With no open line it becomes a line of its own.
						// Either way the line goes into lines and currentLine becomes null.
						if (element.Id == 1977)
						{
							if (currentLine != null)
							{
								ClearKind? clear = element.BoxStyles.Clear;
								if (clear.HasValue)
								{
									ClearKind? clear2 = element.BoxStyles.Clear;
									if (clear2.Value != ClearKind.None)
									{
										clearValue = element.BoxStyles.Clear;
									}
								}
								if (lastWasFloating)
								{
									currentLine.Elements.Append(element);
								}
								if (lines == null)
								{
									lines = new LineList(currentLine);
								}
								else
								{
									lines.AppendLine(currentLine);
								}
							}
							else
							{
								currentLine = new LayoutLine(element);
								if (lines == null)
								{
									lines = new LineList(currentLine);
								}
								else
								{
									lines.AppendLine(currentLine);
								}
							}
							currentLine = null;
							lastWasFloating = false;
						}
						else
						{
							ClearKind? clear3 = element.BoxStyles.Clear;
							ClearKind clearBoth = ClearKind.Both;
							// Clear both ends the float context, so the next container will not
							// join a float line.
							if (clear3.GetValueOrDefault() == clearBoth & clear3.HasValue)
							{
								lastWasFloating = false;
							}
							ApplyClearStyle(element, ref clearValue);
							if (element.IsBlockElement)
							{
								// Each block child gets a fresh marker. IsNotLiTag is set for
								// children whose tag hash is one of the two that
								// BuildLayoutElement treats as ordered or unordered lists.
								marker = new ListMarkerElement(context);
								if (imageUrl != null)
								{
									marker.ImageUrl = imageUrl;
									marker.BaseHref = context.BaseHtmlPath;
								}
								if (Contents[index].HtmlTag.HashName == 2585 || Contents[index].HtmlTag.HashName == 2595)
								{
									marker.IsNotLiTag = true;
								}
								else
								{
									marker.IsNotLiTag = false;
								}
								if (!hideMarker && element.Id == 1000)
								{
									marker.Styles = element.Styles;
									marker.PaddingValue = list.BoxStyles.Padding.Left;
									if (((TextStyle) element.Styles).Font.IsDefaultFontSize && ((TextStyle) list.Styles).Font.IsDefaultFontSize)
									{
										((TextStyle) marker.Styles).Font.FontSize = Length2.FromSingle(12f);
										((TextStyle) marker.Styles).Font.FontNames = "LiberationSans";
									}
									marker.BoxStyles = element.BoxStyles;
									if (!element.BoxStyles.DisplayGiven)
									{
										((ListItemElement) element).StyleElement = marker;
									}
								}
							}
							// Non-containers, positioned children and floats take the inline path.
							// In-flow containers go to the else branch, which always gives them a
							// closed line of their own.
							if (!Contents[index].IsContainer || element.BoxStyles.Position == PositionKind.Absolute || element.BoxStyles.Position == PositionKind.Relative || element.BoxStyles.Float != FloatKind.None)
							{
								if (currentLine != null)
								{
									// A positioned child that follows in-flow content is routed
									// through AddPositionedElement, which may close the current
									// line.
									if ((element.BoxStyles.Position == PositionKind.Absolute || element.BoxStyles.Position == PositionKind.Relative) & lastWasInFlow)
									{
										AddPositionedElement(list, ref currentLine, ref lines, element);
									}
									else
									{
										bool handled = false;
										// When TryAppendContent reports success, index and count
										// both grow by one, so the distance to the end of the list
										// stays the same.
										if (IsLineBreakingTag(index) && element.Id != 34721)
										{
											if (element.BoxStyles.Position == PositionKind.Relative)
											{
												AddPositionedElement(list, ref currentLine, ref lines, element);
												handled = true;
											}
											else if (TryAppendContent(index, currentLine, list, context))
											{
												++index;
												++count;
											}
										}
										// The element is appended unless a relative element was
										// already placed, or the current content is whitespace
										// directly followed by a line-breaking tag.
										if ((Contents[index].ContentID != HtmlContentKind.WhiteSpace || index + 1 >= count || !IsLineBreakingTag(index + 1)) && !handled)
										{
											currentLine.Elements.Append(element);
										}
									}
								}
								else if (element.IsBlockElement || (element.Id == 46415 && element.BoxStyles.Position != PositionKind.Static))
								{
									// With no open line, a block child, or a non-static hash-46415
									// child, goes through AddPositionedElement. For positions
									// other than absolute and relative, that call only opens a new
									// line with the element.
									AddPositionedElement(list, ref currentLine, ref lines, element);
								}
								else
								{
									currentLine = new LayoutLine(element);
								}
								lastWasFloating = HtmlLayoutNode.IsFloatingElement(element);
								if (currentLine != null)
								{
									if (lastWasFloating)
									{
										currentLine.HasFloatElement = lastWasFloating;
									}
									// Every element other than hash 1967 marks its line as
									// containing a block element.
									if (element.Id != 1967)
									{
										currentLine.IsContainBlockElement = true;
									}
								}
								if (!lastWasFloating)
								{
									lastWasInFlow = true;
								}
								else
								{
									lastWasInFlow = false;
								}
							}
							else
							{
								// An in-flow container joins the open line only when the previous
								// child floated and nothing in flow has come since. Otherwise the
								// open line is flushed and the container starts a new one. In both
								// cases that line is closed straight away.
								if (lastWasFloating && !lastWasInFlow)
								{
									if (currentLine != null)
									{
										currentLine.Elements.Append(element);
									}
									else
									{
										currentLine = new LayoutLine(element);
									}
									currentLine.HasFloatElement = true;
								}
								else
								{
									if (currentLine != null)
									{
										if (lines == null)
										{
											lines = new LineList(currentLine);
										}
										else
										{
											lines.AppendLine(currentLine);
										}
										currentLine = null;
									}
									currentLine = new LayoutLine(element);
								}
								if (element.Id != 1967)
								{
									currentLine.IsContainBlockElement = true;
								}
								if (lines == null)
								{
									lines = new LineList(currentLine);
								}
								else
								{
									lines.AppendLine(currentLine);
								}
								currentLine = null;
								// Runs once, for the first container after a floating first child.
								// The merge test uses the style held from an earlier child, and
								// the collapse uses this container's style.
								if (firstIsFloating)
								{
									CollapseBottomMargin(list, ref canMerge, element, ref childBoxStyle);
									firstIsFloating = false;
								}
								lastWasFloating = false;
								lastWasInFlow = false;
								// Whitespace right after a container is removed from Contents
								// itself and count shrinks to match, so the parsed contents are
								// changed by layout.
								if (index + 1 < count)
								{
									if (Contents[index + 1].ContentID == HtmlContentKind.WhiteSpace)
									{
										Contents.RemoveAt(index + 1);
										--count;
									}
								}
							}
						}
					}
					// At the last index, which reflects any removals above, the list's bottom
					// margin collapses with the final element when the two can merge.
					if (index == count - 1)
					{
						if (element != null)
						{
							childBoxStyle = element.BoxStyles;
							canMerge = list.BoxStyles.CanMergeWith(childBoxStyle);
							if (canMerge)
							{
								list.BoxStyles.CollapseMargin(MarginCollapseKind.Bottom, childBoxStyle);
								element.BoxStyles = childBoxStyle;
							}
						}
						canMerge = false;
					}
				}
				// Flushes an open inline line so that no trailing content is lost.
				if (currentLine != null)
				{
					if (lines == null)
					{
						lines = new LineList(currentLine);
					}
					else
					{
						lines.AppendLine(currentLine);
					}
				}
				if (lines != null && textIndent.HasValue)
				{
					lines.Head.Line.Indent = textIndent.Value;
				}
				list.Lines = lines;
			}
		}
		/// <summary>
		/// Updates the caller's canMerge and childBoxStyle through ref. The merge test runs on the
		/// old childBoxStyle before it is replaced by the child's current style.
		/// </summary>
		private void CollapseBottomMargin(BoxLayoutElement parent, ref bool canMerge, LayoutElement child, ref BoxStyle childBoxStyle)
		{
			canMerge = parent.BoxStyles.CanMergeWith(childBoxStyle);
			childBoxStyle = child.BoxStyles;
			if (canMerge)
			{
				parent.BoxStyles.CollapseMargin(MarginCollapseKind.Bottom, childBoxStyle);
				child.BoxStyles = childBoxStyle;
			}
		}
		/// <summary>
		/// Puts an empty DivisionElement holder into the extracted lines in place of the first
		/// child. The holder shares the child's BoxStyles and both are flagged. The child stays in
		/// normal flow, because its line from the caller becomes the head of lines.
		/// </summary>
		private void AddFirstPositionedElement(BoxLayoutElement parent, ref LayoutLine currentLine, ref LineList lines, LayoutElement element)
		{
			DivisionElement holder = new DivisionElement();
			holder.IsInFlowElementHolder = (element.IsInFlowElement = true);
			holder.BoxStyles = element.BoxStyles;
			holder.Lines = null;
			parent.ExtractedLines.Current.Line.Elements.Append(holder);
			lines = new LineList(currentLine);
			currentLine = null;
		}
		/// <summary>
		/// Routes a positioned element. Absolute elements with only horizontal or vertical offsets
		/// go to the extracted lines in every branch. Other absolute elements and relative elements
		/// get a holder in the extracted lines plus a closed line in flow. Any other position just
		/// opens a new current line.
		/// </summary>
		private void AddPositionedElement(BoxLayoutElement parent, ref LayoutLine currentLine, ref LineList lines, LayoutElement element)
		{
			bool needsHolder = false;
			if (element.BoxStyles.Position == PositionKind.Absolute)
			{
				if (element.BoxStyles.PositionOffset == PositionedOffsets.Horizontal || element.BoxStyles.PositionOffset == PositionedOffsets.Vertical)
				{
					if (element.BoxStyles.IsStackingChild && parent.BoxStyles.IsStackingParent)
					{
						parent.ExtractedLines.Current.Line.Elements.Append(element);
					}
					else if (parent.BoxStyles.Position == PositionKind.Static)
					{
						parent.ExtractedLines.Current.Line.Elements.Append(element);
					}
					else
					{
						parent.ExtractedLines.Current.Line.Elements.Append(element);
					}
				}
				else
				{
					needsHolder = true;
				}
			}
			else if (element.BoxStyles.Position == PositionKind.Relative)
			{
				needsHolder = true;
			}
			else
			{
				currentLine = new LayoutLine(element);
			}
			if (needsHolder)
			{
				DivisionElement holder = new DivisionElement();
				holder.IsInFlowElementHolder = (element.IsInFlowElement = true);
				holder.BoxStyles = element.BoxStyles;
				holder.Lines = null;
				parent.ExtractedLines.Current.Line.Elements.Append(holder);
				// A block element, or the case with no open line, flushes any open line and starts
				// a new one. An inline element joins the open line instead. The resulting line is
				// then appended and closed.
				if (currentLine == null || element.IsBlockElement)
				{
					if (currentLine != null)
					{
						if (lines == null)
						{
							lines = new LineList(currentLine);
						}
						else
						{
							lines.AppendLine(currentLine);
						}
					}
					currentLine = new LayoutLine(element);
				}
				else
				{
					currentLine.Elements.Append(element);
				}
				currentLine.IsContainBlockElement = true;
				if (lines != null)
				{
					lines.AppendLine(currentLine);
				}
				else
				{
					lines = new LineList(currentLine);
				}
				currentLine = null;
			}
		}
		/// <summary>
		/// When the tag's style type is not None, pushes a rule keyed by the tag hash with a null
		/// image, an outside position and a type value. Only types in the enum range from
		/// UpperAlpha up to but not including NotSet are copied; others become NotSet. Setting
		/// LevelAdded lets the caller's pop at the end of BuildLayoutElement remove this level.
		/// </summary>
		private void AddListStyleRule(StyleContext context)
		{
			if (listTag.StyleType != ListMarkerStyle.None)
			{
				ListMarker listMarker = new ListMarker();
				ListStyleImageValue imageValue = new ListStyleImageValue(null);
				ListStylePositionValue positionValue = new ListStylePositionValue(ListStylePositionKind.Outside);
				ListStyleTypeValue typeValue = new ListStyleTypeValue(ListMarkerStyle.NotSet);
				ListMarkerStyle styleType = listTag.StyleType;
				if (styleType >= ListMarkerStyle.UpperAlpha && styleType < ListMarkerStyle.NotSet && styleType != ListMarkerStyle.None)
				{
					typeValue = new ListStyleTypeValue(listTag.StyleType);
				}
				listMarker.Array = new HashedStyleEntry<ListStyleBase>[]
				{
				new HashedStyleEntry<ListStyleBase>(514326864, imageValue),
				new HashedStyleEntry<ListStyleBase>(389285250, positionValue),
                new HashedStyleEntry<ListStyleBase>(430959576, typeValue) };
				StyleEntry2 entry = new StyleEntry2(new StyleEntry[]
				{ new StyleEntry(6947816, listMarker) });
				// Pushed before the tag itself is pushed in BuildLayoutElement, so the tag's own
				// styles are applied after this rule.
				context.PushElement(HtmlTag.HashName, entry);
				context.LevelAdded = true;
			}
		}
		/// <summary>
		/// Order matters: the synthetic rule is pushed, then the tag, then text and box styles are
		/// applied. Display none returns null and clears LevelAdded, but the level pop at the end
		/// still runs. Inline display makes the list in-flow and lays out its children without line
		/// grouping.
		/// </summary>
		internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
		{
			Layout.ListElement listElement = new Layout.ListElement(HtmlTag.HashName);
			AddListStyleRule(context);
			context.PushElement(HtmlTag);
			context.ApplyStyles(listElement);
			TextStyle styles = (TextStyle) listElement.Styles;
			// Copies the resolved text color into the border before box styles are applied.
			listElement.BoxStyles.Border.TextColor = styles.TextColor;
			context.ApplyBoxStyles(listElement);
			BoxStyle boxStyles = listElement.BoxStyles;
			// Holds the margin object so the inline branch can zero its top and bottom later.
			BoxMetrics margin = boxStyles.Margin;
			bool isVisible = true;
			bool isInFlowElement = false;
			DisplayKind? display = boxStyles.Display;
			if (display.HasValue)
			{
				switch (display.GetValueOrDefault())
				{
				case DisplayKind.None:
					listElement = null;
					isVisible = false;
					context.LevelAdded = false;
					break;
				case DisplayKind.Inline:
					isInFlowElement = true;
					break;
				}
			}
			if (isVisible)
			{
				listElement.ParentLayoutElement = parent;
				ListMarkerElement marker = new ListMarkerElement(context);
				marker.Styles = styles;
				bool hideMarker = false;
				string imageUrl = null;
				// Branches on the tag hash: 2613 gives a definition list with no marker, 2585 an
				// ordered list, 2595 an unordered list. Any other hash leaves ListType as it is.
				int hashName = listTag.HashName;
				if (hashName != 2595)
				{
					if (hashName != 2585)
					{
						if (hashName == 2613)
						{
							listElement.ListType = HtmlListKind.Definition;
							hideMarker = true;
						}
					}
					else
					{
						listElement.ListType = HtmlListKind.Ordered;
						// A start of int.MinValue means none was given, and the count then begins
						// at 1. For example, a start of 5 gives StyleListCount 5.
						int start = ((OlTag) listTag).Start;
						// A tag type of NotSet or Decimal gives way to a list type from styles, or
						// falls back to Decimal. The result is written back onto listTag, so it
						// remains there after this call.
						if (listTag.StyleType == ListMarkerStyle.NotSet || listTag.StyleType == ListMarkerStyle.Decimal)
						{
							if (styles.ListLayoutStyle.ListType != ListMarkerStyle.NotSet)
							{
								listTag.StyleType = styles.ListLayoutStyle.ListType;
							}
							else
							{
								listTag.StyleType = ListMarkerStyle.Decimal;
							}
						}
						listElement.ListStyleType = listTag.StyleType;
						listElement.StyleListCount = ((start != int.MinValue) ? start : 1);
					}
				}
				else
				{
					// Under a parent with id 2595, the nesting level continues from the parent.
					// Then the level is raised, so a top-level list gets 1 and Disc, a list one
					// level down gets 2 and Circle, and deeper lists get Square.
					if (listElement.ParentLayoutElement.Id == 2595)
					{
						listElement.NestedLevel = listElement.ParentLayoutElement.NestedLevel;
					}
					listElement.NestedLevel++;
					listElement.ListType = HtmlListKind.Unordered;
					if (styles.ListLayoutStyle.ImageUrl == null)
					{
						if (styles.ListLayoutStyle.ListType != ListMarkerStyle.NotSet)
						{
							marker.ListStyleType = styles.ListLayoutStyle.ListType;
						}
						else
						{
							switch (listElement.NestedLevel)
							{
							case 1:
								marker.ListStyleType = ListMarkerStyle.Disc;
								break;
							case 2:
								marker.ListStyleType = ListMarkerStyle.Circle;
								break;
							case 3:
								marker.ListStyleType = ListMarkerStyle.Square;
								break;
							default:
								marker.ListStyleType = ListMarkerStyle.Square;
								break;
							}
							// The chosen default is stored back into the list style, so the hide
							// check below and later children see it.
							styles.ListLayoutStyle.ListType = marker.ListStyleType;
						}
						// A style type of None or NotSet hides the marker.
						if (styles.ListLayoutStyle.ListType == ListMarkerStyle.None || styles.ListLayoutStyle.ListType == ListMarkerStyle.NotSet)
						{
							hideMarker = true;
						}
					}
					else
					{
						// An image URL takes the place of the marker type and is resolved against
						// the document's base path.
						imageUrl = styles.ListLayoutStyle.ImageUrl;
						marker.ImageUrl = imageUrl;
						marker.BaseHref = context.BaseHtmlPath;
					}
				}
				// Heading-default margins apply only when the parent id is not 1000, 2585 or 2595
				// and the list is not inline.
				hashName = listElement.ParentLayoutElement.Id;
				if (hashName != 1000)
				{
					if (hashName != 2585)
					{
						if (hashName != 2595)
						{
							if (!isInFlowElement)
							{
								boxStyles.Margin.ApplyHeadingDefaults(new int?(listElement.Id));
							}
						}
					}
				}
				// Font size is fixed first so that line height and unit resolution use the
				// adjusted size.
				StyleResolver.AdjustFontSize(listElement);
				StyleResolver.UpdateLineHeight(listElement, context);
				UnitResolver.ResolveAllUnits(styles, listElement.BoxStyles, isInFlowElement);
				if (listElement.BoxStyles.Background.ImageUrl != null)
				{
					listElement.BackgroundImageResource = ImageCache.LoadImage(context, listElement.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
				}
				// Marquee settings come from the parent, so a list inside a marquee moves with it.
				listElement.MarqueeEnable = parent.MarqueeEnable;
				if (listElement.MarqueeEnable)
				{
					listElement.MarqueeDirection = parent.MarqueeDirection;
					listElement.MarqueeWidth = parent.MarqueeWidth;
					listElement.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
				}
				// Absolute, floating and non-inline lists all go through LayoutListItems. Only an
				// inline list that is neither floating nor absolute zeroes its vertical margins
				// and uses LayoutChildren.
				if (boxStyles.Position == PositionKind.Absolute)
				{
					LayoutListItems(listElement, context, hideMarker, marker, imageUrl);
				}
				else
				{
					switch (boxStyles.Float)
					{
					case FloatKind.Left:
						LayoutListItems(listElement, context, hideMarker, marker, imageUrl);
						break;
					case FloatKind.Right:
						LayoutListItems(listElement, context, hideMarker, marker, imageUrl);
						break;
					default:
						{
							DisplayKind? display2 = boxStyles.Display;
							if (display2.HasValue && display2.GetValueOrDefault() == DisplayKind.Inline)
							{
								margin.Top = Length2.Zero;
								margin.Bottom = Length2.Zero;
								LayoutChildren(IsPreTextContent, listElement, context);
								listElement.IsBlockElement = false;
							}
							else
							{
								LayoutListItems(listElement, context, hideMarker, marker, imageUrl);
							}
							break;
						}
					}
				}
			}
			// Pops the style level pushed for this element; this also happens when display was
			// none. For nested lists deeper than three under a parent with id 2595, the level is
			// lowered again.
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber--;
				int hashName2 = listTag.HashName;
				if (hashName2 == 2595)
				{
					if (listElement != null && listElement.ParentLayoutElement.Id == 2595 && listElement.NestedLevel > 3)
					{
						listElement.NestedLevel--;
					}
				}
			}
			return listElement;
		}
	}
	/// <summary>
	/// Collects the items of one list, creating item nodes for the tags it recognizes and passing
	/// all other tags to the base ElementList.
	/// </summary>
	internal class ListContentParser : ElementList
	{
		private ListTagBase listTag;
		private StyleContext styleContext;
		internal ListContentParser(ListTagBase tag, HtmlTokenizer tokenizer, ElementList2 elements, StyleContext context) : base(tokenizer, elements, context)
		{
			listTag = tag;
			styleContext = context;
		}
		/// <summary>
		/// An item of the list: li, or dt and dd in a definition list. Each node reads its own
		/// content.
		/// </summary>
		private void AddListItem(ListTagBase list, ListItemTag tag)
		{
			Add(new ListElement(list, tag, TagList, Parser, styleContext));
		}
		private void AddDefinitionTerm(ListTagBase list, DefinitionTermElement tag)
		{
			Add(new DefinitionTermContainer(list, tag, TagList, Parser, styleContext));
		}
		private void AddDefinitionDescription(ListTagBase list, DdTag tag)
		{
			Add(new DdElement(list, tag, TagList, Parser, styleContext));
		}
		/// <summary>
		/// Reads until the tokenizer is empty or a closing tag with the list's own hash appears.
		/// That tag is consumed and parsing stops. A closing hash-1977 tag is treated as a start
		/// tag and then also as an end tag.
		/// </summary>
		protected internal override void ParseContents()
		{
			while (!Parser.IsEmpty)
			{
				Parser.ReadNextToken();
				if (Parser.StartTag)
				{
					HandleStartTag(Parser.TagName);
					AddChildElement(Parser.TagName);
				}
				else if (Parser.TagClosed)
				{
					if (Parser.TagName == listTag.HashName)
					{
						Parser.SkipToTagClose();
						break;
					}
					if (Parser.TagName == 1977)
					{
						HandleStartTag(Parser.TagName);
					}
					HandleEndTag(Parser.TagName);
				}
				else if (Parser.TextContent)
				{
					HandleText();
				}
			}
		}
		/// <summary>
		/// Hash 1000 adds a list item, 1717 a definition term and 3445 a definition description.
		/// Every other tag goes to the base handler.
		/// </summary>
		protected internal override void HandleStartTag(int tagName)
		{
			if (tagName != 1000)
			{
				if (tagName == 1717)
				{
					AddDefinitionTerm(listTag, new DefinitionTermElement(Parser, styleContext));
				}
				else if (tagName == 3445)
				{
					AddDefinitionDescription(listTag, new DdTag(Parser, styleContext));
				}
				else
				{
					base.HandleStartTag(tagName);
				}
			}
			else
			{
				AddListItem(listTag, new ListItemTag(Parser, styleContext));
			}
		}
	}
	/// <summary>
	/// Reads its attributes in the constructor until the tag ends. NotSet and int.MinValue mark
	/// values that have not been read, and for most attributes only the first occurrence counts.
	/// </summary>
	internal class ListItemTag : HtmlTagBase
	{
		private ListMarkerStyle listType = ListMarkerStyle.NotSet;
		private int typeValue = int.MinValue;
		internal ListItemTag(HtmlTokenizer tokenizer, StyleContext context)
		{
			while (!tokenizer.IsTagEnd())
			{
				switch (tokenizer.ReadAttributeName())
				{
				case 3407:
					if (ID == null)
					{
						ID = tokenizer.ReadIdentifierValue();
					}
					break;
				case 545266181:
					if (ClassRule == null)
					{
						ClassRule = tokenizer.ReadClassList();
					}
					break;
				case 144877216:
					if (InlineStyle == null)
					{
						string text = tokenizer.ReadAttributeValueUntilQuote();
						if (text != null)
						{
							InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
						}
					}
					break;
				case 2235034:
					// Mapping is case-sensitive: "A" and "a" differ, as do "I" and "i". Any other
					// text, or a null value, becomes Disc.
					if (listType == ListMarkerStyle.NotSet)
					{
						string text = tokenizer.ReadAttributeValue();
						
						switch(text)
						{
						case "A":
							listType = ListMarkerStyle.UpperAlpha;
							break;
						case "a":
							listType = ListMarkerStyle.LowerAlpha;
							break;
						case "I":
							listType = ListMarkerStyle.UpperRoman;
							break;
						case "i":
							listType = ListMarkerStyle.LowerRoman;
							break;
						case "1":
							listType = ListMarkerStyle.Decimal;
							break;
						case "disc":
							listType = ListMarkerStyle.Disc;
							break;
						case "square":
							listType = ListMarkerStyle.Square;
							break;
						case "circle":
							listType = ListMarkerStyle.Circle;
							break;
						default:
							listType = ListMarkerStyle.Disc;
							break;
						}
					}
					break;
				// The integer value is read only once. A read result of int.MaxValue is replaced
				// by 1.
				case 143556695:
					if (typeValue == int.MinValue)
					{
						typeValue = tokenizer.ReadIntegerAttribute();
					}
					if (typeValue == int.MaxValue)
					{
						typeValue = 1;
					}
					break;
				default:
					// Attributes this tag does not use still go through ReadAttribute so the
					// tokenizer moves past them.
					ReadAttribute(tokenizer);
					break;
				}
			}
			tokenizer.SkipToTagClose();
		}
		internal ListMarkerStyle Type
		{
			get
			{
				return listType;
			}
		}
		internal int TypeValue
		{
			get
			{
				return typeValue;
			}
		}
		internal override int HashName
		{
			get
			{
				return 1000;
			}
		}
		internal override string Name
		{
			get
			{
				return "li";
			}
		}
	}
	/// <summary>
	/// Layout node for a marquee tag. Its contents are parsed in the constructor, and its layout
	/// turns the tag's size, spacing, color and direction attributes into style and box values.
	/// </summary>
	internal class MarqueeElement : HtmlLayoutNode
	{
		private MarqueeTag marqueeTag;
		private MarqueeContentParser contents;
		internal MarqueeElement(MarqueeTag tag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context) : base(null)
		{
			marqueeTag = tag;
			contents = new MarqueeContentParser(tokenizer, elements, context);
			contents.ParseContents();
		}
		internal override ElementList Contents
		{
			get
			{
				return contents;
			}
		}
		internal override HtmlTagBase HtmlTag
		{
			get
			{
				return marqueeTag;
			}
		}
		internal override bool IsContainer
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Counts the rules that were given, then fills an array of exactly that size in a fixed
		/// order: width, height, background. A zero value means the attribute was absent. For
		/// example, a width of 50% plus a color gives two entries, with width first and its
		/// percentage flag set.
		/// </summary>
		private void AddMarqueeStyleRule(StyleContext context)
		{
			ColumnWidth columnWidth = null;
			BackgroundRule background = null;
			HeightRule heightRule = null;
			int count = 0;
			if (marqueeTag.Width.Value.PropertyValue != 0f)
			{
				columnWidth = new ColumnWidth();
				columnWidth.WidthValue = new LengthWithAuto(UnitResolver.GetValueInPoints(marqueeTag.Width));
				if (marqueeTag.Width.Value.PropertyUnit == LengthUnit.Percent)
				{
					columnWidth.WidthValue.Percentage = true;
				}
				count++;
			}
			if (marqueeTag.Height.Value.PropertyValue != 0f)
			{
				LengthWithAuto heightValue = new LengthWithAuto(UnitResolver.GetValueInPoints(marqueeTag.Height));
				if (marqueeTag.Height.Value.PropertyUnit == LengthUnit.Percent)
				{
					heightValue.Percentage = true;
				}
				heightRule = new HeightRule();
				heightRule.HeightValue = heightValue;
				count++;
			}
			if (marqueeTag.BgColor != null)
			{
				// The background array has five slots, and only the first one is filled.
				HashedStyleEntry<BackgroundValueBase>[] backgroundArray = new HashedStyleEntry<BackgroundValueBase>[5];
				backgroundArray[0] = new HashedStyleEntry<BackgroundValueBase>(510035525, new BackgroundColorValue(marqueeTag.BgColor));
				background = new BackgroundRule();
				background.BackgroundArray = backgroundArray;
				count++;
			}
			StyleEntry[] entries = new StyleEntry[count];
			count = 0;
			if (columnWidth != null)
			{
				entries[count] = new StyleEntry(795562982, columnWidth);
				count++;
			}
			if (heightRule != null)
			{
				entries[count] = new StyleEntry(791474715, heightRule);
				count++;
			}
			if (background != null)
			{
				entries[count] = new StyleEntry(1617181893, background);
				count++;
			}
			StyleEntry2 entry = new StyleEntry2(entries);
			context.PushElement(HtmlTag.HashName, entry);
			context.LevelAdded = true;
		}
		/// <summary>
		/// Same order as the list: rule, tag, text styles, box styles. Vspace sets top and bottom
		/// margins with min and max equal to the value, and hspace sets left and right, both before
		/// units are resolved.
		/// </summary>
		internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
		{
			BlockElement2 blockElement = new BlockElement2();
			AddMarqueeStyleRule(context);
			context.PushElement(HtmlTag);
			context.ApplyStyles(blockElement);
			TextStyle styles = (TextStyle) blockElement.Styles;
			blockElement.BoxStyles.Border.TextColor = styles.TextColor;
			context.ApplyBoxStyles(blockElement);
			bool isVisible = true;
			bool isInFlowElement = false;
			DisplayKind? display = blockElement.BoxStyles.Display;
			if (display.HasValue)
			{
				switch (display.GetValueOrDefault())
				{
				case DisplayKind.None:
					blockElement = null;
					isVisible = false;
					context.LevelAdded = false;
					break;
				case DisplayKind.Inline:
					isInFlowElement = true;
					break;
				}
			}
			if (isVisible)
			{
				blockElement.ParentLayoutElement = parent;
				StyleResolver.AdjustFontSize(blockElement);
				StyleResolver.UpdateLineHeight(blockElement, context);
				if (marqueeTag.Vspace.Value.PropertyValue != 0f)
				{
					BoxMetrics margin = blockElement.BoxStyles.Margin;
					Length2 length;
					blockElement.BoxStyles.Margin.MaxTop = (length = Length2.FromSingle(marqueeTag.Vspace.Value.PropertyValue));
					blockElement.BoxStyles.Margin.MinTop = length;
					margin.Top = length;
					BoxMetrics margin2 = blockElement.BoxStyles.Margin;
					blockElement.BoxStyles.Margin.MaxBottom = (length = Length2.FromSingle(marqueeTag.Vspace.Value.PropertyValue));
					blockElement.BoxStyles.Margin.MinBottom = length;
					margin2.Bottom = length;
				}
				if (marqueeTag.Hspace.Value.PropertyValue != 0f)
				{
					blockElement.BoxStyles.Margin.Left = Length2.FromSingle(marqueeTag.Hspace.Value.PropertyValue);
					blockElement.BoxStyles.Margin.Right = Length2.FromSingle(marqueeTag.Hspace.Value.PropertyValue);
				}
				UnitResolver.ResolveAllUnits(styles, blockElement.BoxStyles, isInFlowElement);
				// Unlike the list, the background image loads only when the background is the
				// element's own style.
				if (blockElement.BoxStyles.Background.IsOwnStyle && blockElement.BoxStyles.Background.ImageUrl != null)
				{
					blockElement.BackgroundImageResource = ImageCache.LoadImage(context, blockElement.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
				}
				// A vertical marquee that is not inside another marquee gets a default height of
				// 150 points when none was set. Its marquee height and default height both take
				// that value.
				if (parent.Id != 594666565)
				{
					if (marqueeTag.MarqueeDirection == MarqueeDirectionKind.Up || marqueeTag.MarqueeDirection == MarqueeDirectionKind.Down)
					{
						if (!blockElement.BoxStyles.Height.HasValue)
						{
							blockElement.BoxStyles.Height = new Length2?(Length2.FromSingle(150f));
							blockElement.BoxStyles.HeightMetricType = LengthUnit.Points;
						}
						blockElement.MarqueeHeight = blockElement.BoxStyles.Height.Value;
						blockElement.MarqueeDirection = true;
						blockElement.MarqueeDefaultHeight = blockElement.BoxStyles.Height.Value;
					}
				}
				LayoutContainerElement(blockElement, context);
			}
			// Removes the style level that AddMarqueeStyleRule pushed.
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber--;
			}
			return blockElement;
		}
	}
	/// <summary>
	/// Reads marquee contents. ParentCount tracks nested marquee start tags. A closing marquee tag
	/// lowers the count when it is above one, is handled, and ends this parser.
	/// </summary>
	internal class MarqueeContentParser : ElementList
	{
		internal MarqueeContentParser(HtmlTokenizer tokenizer, ElementList2 elements, StyleContext context) : base(tokenizer, elements, context)
		{
		}
		protected internal override void ParseContents()
		{
			while (!Parser.IsEmpty)
			{
				Parser.ReadNextToken();
				if (Parser.StartTag)
				{
					if (Parser.TagName == 594666565)
					{
						Parser.ParentCount++;
					}
					HandleStartTag(Parser.TagName);
					AddChildElement(Parser.TagName);
				}
				else if (Parser.TagClosed)
				{
					if (Parser.TagName == 594666565)
					{
						if (Parser.ParentCount > 1)
						{
							Parser.ParentCount--;
						}
						HandleEndTag(Parser.TagName);
						break;
					}
					// A closing hash-1977 tag is treated as a start tag. Closing tags with hash
					// 3418 or 11228793 stop parsing without being handled.
					if (Parser.TagName == 1977)
					{
						HandleStartTag(Parser.TagName);
					}
					else if (Parser.TagName == 3418 || Parser.TagName == 11228793)
					{
						break;
					}
					else
					{
						HandleEndTag(Parser.TagName);
					}
				}
				else if (Parser.TextContent)
				{
					HandleText();
				}
			}
		}
	}
	/// <summary>
	/// Size and spacing holders start as Auto with a value of 0, and a value of 0 counts as not
	/// given. Because of this, an attribute that parses to zero can be overridden by a later
	/// repeat.
	/// </summary>
	internal class MarqueeTag : HtmlTagBase
	{
		private string bgColor;
		private StyleValueHolder width = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));
		private StyleValueHolder height = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));
		private StyleValueHolder hspace = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));
		private StyleValueHolder vspace = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));
		private MarqueeDirectionKind direction = MarqueeDirectionKind.NotSet;
		internal MarqueeTag(HtmlTokenizer tokenizer, StyleContext context)
		{
			while (!tokenizer.IsTagEnd())
			{
				switch (tokenizer.ReadAttributeName())
				{
				case 3407:
					if (ID == null)
					{
						ID = tokenizer.ReadIdentifierValue();
					}
					break;
				case 545266181:
					if (ClassRule == null)
					{
						ClassRule = tokenizer.ReadClassList();
					}
					break;
				case 144877216:
					if (InlineStyle == null)
					{
						string text = tokenizer.ReadAttributeValueUntilQuote();
						if (text != null)
						{
							InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
						}
					}
					break;
				// Width is lowercased and parsed. Units other than pixel or percent keep their
				// number but are relabeled as pixels.
				case 795562982:
					if (width.Value.PropertyValue == 0f)
					{
						string text = tokenizer.ReadAttributeValue();
						if (text != null && text.Length > 0)
						{
							width = new StyleValueHolder(context.Parser.ParseLength(text.ToLower()));
							if (width.Value.PropertyUnit != LengthUnit.Pixel)
							{
								if (width.Value.PropertyUnit != LengthUnit.Percent)
								{
									width = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, width.Value.PropertyValue));
								}
							}
						}
					}
					break;
				// Any unit other than pixel, percent included, is relabeled as pixels with the
				// same number.
				case 791474715:
					if (height.Value.PropertyValue == 0f)
					{
						string text = tokenizer.ReadAttributeValue();
						if (text != null && text.Length > 0)
						{
							height = new StyleValueHolder(context.Parser.ParseLength(text.ToLower()));
							if (height.Value.PropertyUnit != LengthUnit.Pixel)
							{
								height = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, height.Value.PropertyValue));
							}
						}
					}
					break;
				// Hspace and vspace are parsed as given, with no lowercasing and no unit change.
				case 84285503:
					if (hspace.Value.PropertyValue == 0f)
					{
						string text = tokenizer.ReadAttributeValue();
						if (text != null && text.Length > 0)
						{
							hspace = new StyleValueHolder(context.Parser.ParseLength(text));
						}
					}
					break;
				case 84285447:
					if (vspace.Value.PropertyValue == 0f)
					{
						string text = tokenizer.ReadAttributeValue();
						if (text != null && text.Length > 0)
						{
							vspace = new StyleValueHolder(context.Parser.ParseLength(text));
						}
					}
					break;
				case 677666251:
					if (bgColor == null)
					{
						bgColor = tokenizer.ReadAttributeValue();
					}
					break;
				// Matched without regard to case. An unknown or missing value leaves the direction
				// NotSet, so a later direction attribute can still set it.
				case 67814465:
					if (direction == MarqueeDirectionKind.NotSet)
					{
						switch (tokenizer.ReadAttributeValue()?.ToLower())
						{
						case "left":
							direction = MarqueeDirectionKind.Left;
							break;
						case "right":
							direction = MarqueeDirectionKind.Right;
							break;
						case "up":
							direction = MarqueeDirectionKind.Up;
							break;
						case "down":
							direction = MarqueeDirectionKind.Down;
							break;
						}
					}
					break;
				// Unused attributes are skipped so the next attribute name is read cleanly.
				default:
					tokenizer.SkipAttributeValue();
					break;
				}
			}
			tokenizer.SkipToTagClose();
		}
		internal StyleValueHolder Width
		{
			get
			{
				return width;
			}
		}
		internal StyleValueHolder Height
		{
			get
			{
				return height;
			}
		}
		internal StyleValueHolder Hspace
		{
			get
			{
				return hspace;
			}
		}
		internal StyleValueHolder Vspace
		{
			get
			{
				return vspace;
			}
		}
		internal string BgColor
		{
			get
			{
				return bgColor;
			}
		}
		internal MarqueeDirectionKind MarqueeDirection
		{
			get
			{
				return direction;
			}
		}
		internal override int HashName
		{
			get
			{
				return 594666565;
			}
		}
		internal override string Name
		{
			get
			{
				return "marquee";
			}
		}
	}
	/// <summary>
	/// A UlTag with its own hash and name. Its attributes are read by the UlTag constructor.
	/// </summary>
	internal class MenuTag : UlTag
	{
		internal MenuTag(HtmlTokenizer tokenizer, StyleContext context) : base(tokenizer, context)
		{
		}
		internal override int HashName
		{
			get
			{
				return 9327125;
			}
		}
		internal override string Name
		{
			get
			{
				return "menu";
			}
		}
	}
	/// <summary>
	/// Reads no attributes and skips straight to the end of the tag.
	/// </summary>
	internal class NobrTag : HtmlTagBase
	{
		internal NobrTag(HtmlTokenizer tokenizer)
		{
			tokenizer.SkipToTagClose();
		}
		internal override int HashName
		{
			get
			{
				return 8099429;
			}
		}
		internal override string Name
		{
			get
			{
				return "nobr";
			}
		}
	}
	/// <summary>
	/// Node of a doubly linked list of tags. The tag it holds is fixed once built, while both links
	/// can be changed.
	/// </summary>
	internal class TagNode
	{
		private HtmlTagBase currentNode;
		private TagNode nextNode;
		private TagNode previousNode;
		internal TagNode(HtmlTagBase current, TagNode next, TagNode previous)
		{
			currentNode = current;
			nextNode = next;
			previousNode = previous;
		}
		internal HtmlTagBase CurrentNode
		{
			get
			{
				return currentNode;
			}
		}
		internal TagNode NextNode
		{
			get
			{
				return nextNode;
			}
			set
			{
				nextNode = value;
			}
		}
		internal TagNode PreviousNode
		{
			get
			{
				return previousNode;
			}
			set
			{
				previousNode = value;
			}
		}
	}
}
