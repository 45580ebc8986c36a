/*
 * Parses a pre element with the tokenizer in pre-text mode and lays its content out line by line.
 * The constructor turns pre-text mode on only while PreContents reads, then marks the node as
 * pre-text content. BuildLayoutElement pushes the tag and applies styles. Unless display is none,
 * it uses LayoutLines for absolute, floated or non-inline display and LayoutChildren for inline
 * display. It ends by popping one style level. LayoutLines passes the pre-text flag to each child
 * and groups built children into lines, closing a line at Id 1977 children, block children and
 * hard returns.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class PreBlock : HtmlLayoutNode
	{
		private PreTag preTag;

		private PreContents contents;

		private bool isContainer = true;

		internal PreBlock(PreTag tag, ElementList2 tagList, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2) null)
		{
			this.preTag = tag;
			this.contents = new PreContents(tokenizer, tagList, context);
			// The tokenizer keeps spaces and line ends while the pre's content is read; its line
			// count starts again, so a line end just after <pre> is dropped in every pre.
			tokenizer.IsPreText = true;
			tokenizer.PreTextLineCount = 0;
			this.contents.ParseContents();
			// Switched off after parsing so tokens after the pre are read without pre-text
			// handling.
			tokenizer.IsPreText = false;
			this.IsPreTextContent = true;
		}

		internal override ElementList Contents
		{
			get
			{
				return this.contents;
			}
		}

		internal override HtmlTagBase HtmlTag
		{
			get
			{
				return this.preTag;
			}
		}

		internal override bool IsContainer
		{
			get
			{
				return this.isContainer;
			}

			set
			{
				this.isContainer = value;
			}
		}

		/// <summary>
		/// Builds the element's LineList. Inline children gather on the open line, and a line is
		/// appended when it is closed or at the end. When there are no contents, element.Lines is
		/// left untouched.
		/// </summary>
		private void LayoutLines(Layout.BlockContainerElement2 element, StyleContext context)
		{
			Layout.LineList lines = null;
			Layout.LayoutLine line = null;
			bool endsWithHardReturn = false;
			Layout.LayoutElement child = null;
			bool afterFloat = false;
			if (this.Contents != null && this.Contents.Count > 0)
			{
				// The flag is passed before building so the child builds with pre-text handling.
				this.Contents[0].IsPreTextContent = this.IsPreTextContent;
				child = this.Contents[0].BuildLayoutElement(context, element);
				endsWithHardReturn = this.Contents[0].IsEndsWithHardReturn;
				// The first child may build no element, for example when it is not displayed.
				if (child != null)
				{
					child.ParentLayoutElement = element;
					line = new Layout.LayoutLine(child);
					// Only a container or hard-return first child is treated as a block. A
					// non-absolute, non-floated one is closed into its own line at once, so later
					// children start a new line, while a floated or absolute one stays open.
					if (this.Contents[0].IsContainer | endsWithHardReturn)
					{
						line.IsContainBlockElement = true;
						if (child.BoxStyles.Position != PositionKind.Absolute && child.BoxStyles.Float == FloatKind.None)
						{
							lines = new Layout.LineList(line);
							line = null;
						}
						afterFloat = HtmlLayoutNode.IsFloatingElement(child);
					}
				}
				// Holds a clear value taken from an Id 1977 child. It is passed by reference to
				// ApplyClearStyle with each later child of another Id.
				ClearKind? clear;
				clear = default(ClearKind?);
				for (int index = 1; index < this.Contents.Count; index++)
				{
					this.Contents[index].IsPreTextContent = this.IsPreTextContent;
					child = this.Contents[index].BuildLayoutElement(context, element);
					endsWithHardReturn = this.Contents[index].IsEndsWithHardReturn;
					if (child != null)
					{
						child.ParentLayoutElement = element;
					}
					if (child != null)
					{
						// An Id 1977 child ends the current line. An open line is appended without
						// the child itself. With no open line, the child starts a line of its own,
						// so two in a row give a line holding only the second.
						if (child.Id == 1977)
						{
							if (line != null)
							{
								if (child.BoxStyles.Clear.HasValue)
								{
									if (child.BoxStyles.Clear.Value != ClearKind.None)
									{
										clear = child.BoxStyles.Clear;
									}
								}
								if (lines == null)
								{
									lines = new Layout.LineList(line);
								}
								else
								{
									lines.AppendLine(line);
								}
							}
							else
							{
								line = new Layout.LayoutLine(child);
								if (lines == null)
								{
									lines = new Layout.LineList(line);
								}
								else
								{
									lines.AppendLine(line);
								}
							}
							line = null;
							afterFloat = false;
						}
						else
						{
							this.ApplyClearStyle(child, ref clear);
							// Non-containers and absolute or floated children join the open line
							// or start one.
							if (!this.Contents[index].IsContainer || child.BoxStyles.Position == PositionKind.Absolute || child.BoxStyles.Float != FloatKind.None)
							{
								if (line != null)
								{
									// When TryAppendContent returns true, index is advanced so
									// this loop skips the next entry. The child is still appended
									// afterwards.
									if (this.IsLineBreakingTag(index) && child.Id != 34721 && this.TryAppendContent(index, line, element, context))
									{
										index++;
									}
									line.Elements.Append(child);
								}
								else
								{
									line = new Layout.LayoutLine(child);
								}
								afterFloat = HtmlLayoutNode.IsFloatingElement(child);
								// A container or a hard return closes the line right after this
								// child.
								if (this.Contents[index].IsContainer | endsWithHardReturn)
								{
									if (lines == null)
									{
										lines = new Layout.LineList(line);
									}
									else
									{
										lines.AppendLine(line);
									}
									line = null;
								}
							}
							else
							{
								// A block child that follows a float shares the open line with it.
								// Otherwise the open line is closed first and the block starts a
								// new one. In both cases the block's line is closed at once.
								if (afterFloat)
								{
									if (line != null)
									{
										line.Elements.Append(child);
									}
									else
									{
										line = new Layout.LayoutLine(child);
									}
								}
								else
								{
									if (line != null)
									{
										if (lines == null)
										{
											lines = new Layout.LineList(line);
										}
										else
										{
											lines.AppendLine(line);
										}
										line = null;
									}
									line = new Layout.LayoutLine(child);
								}
								// Every block line is marked as holding a block element, except
								// when the child's Id is 1967.
								if (child.Id != 1967)
								{
									line.IsContainBlockElement = true;
								}
								if (lines == null)
								{
									lines = new Layout.LineList(line);
								}
								else
								{
									lines.AppendLine(line);
								}
								line = null;
								afterFloat = false;
							}
						}
					}
					else if (endsWithHardReturn && line != null)
					{
						if (lines == null)
						{
							lines = new Layout.LineList(line);
						}
						else
						{
							lines.AppendLine(line);
						}
						line = null;
					}
				}
				// Whatever line is still open after the loop becomes the last line.
				if (line != null)
				{
					if (lines == null)
					{
						lines = new Layout.LineList(line);
					}
					else
					{
						lines.AppendLine(line);
					}
				}
				element.Lines = lines;
			}
		}

		internal override Layout.LayoutElement BuildLayoutElement(StyleContext context, Layout.LayoutElement parent)
		{
			Layout.BlockContainerElement2 element = new Layout.BlockContainerElement2();
			context.PushElement(this.HtmlTag);
			context.ApplyStyles(element);
			Layout.TextStyle style = (Layout.TextStyle) element.Styles;
			element.BoxStyles.Border.TextColor = style.TextColor;
			context.ApplyBoxStyles(element);
			Layout.BoxStyle boxStyle = element.BoxStyles;
			bool visible = true;
			bool isInline = false;
			DisplayKind? display = boxStyle.Display;
			if (display.HasValue)
			{
				switch (display.GetValueOrDefault())
				{
				case DisplayKind.None:
					element = null;
					visible = false;
					context.LevelAdded = false;
					break;
				case DisplayKind.Inline:
					isInline = true;
					break;
				}
			}
			if (visible)
			{
				// Set on the visible path before styles are resolved further, after the
				// display-none path has cleared it.
				context.LevelAdded = true;
				element.ParentLayoutElement = parent;
				if (!isInline)
				{
					boxStyle.Margin.ApplyHeadingDefaults(new int?(element.Id));
				}
				// When GetElementProperties returns a resource, it is pushed as an extra style
				// level keyed by the pre's HashName.
				ResourceReference resource = StyleResolver.GetElementProperties(element);
				if (resource != null)
				{
					StyleEntry2 entry = new StyleEntry2(new StyleEntry[]{new StyleEntry(6968946, resource)});
					context.PushElement(this.HtmlTag.HashName, entry);
				}
				StyleResolver.AdjustFontSize(element);
				StyleResolver.UpdateLineHeight(element, context);
				if (boxStyle.Display != DisplayKind.Inline)
				{
					boxStyle.Margin.ApplyHeadingDefaults(new int?(element.Id));
				}
				Layout.UnitResolver.ResolveAllUnits(style, boxStyle, isInline);
				if (boxStyle.Background.ImageUrl != null)
				{
					element.BackgroundImageResource = Layout.ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
				}
				// Marquee state is inherited from the parent. Direction, width and default height
				// are copied only when marquee is enabled.
				element.MarqueeEnable = parent.MarqueeEnable;
				if (element.MarqueeEnable)
				{
					element.MarqueeDirection = parent.MarqueeDirection;
					element.MarqueeWidth = parent.MarqueeWidth;
					element.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
				}
				// Absolute, left or right floated, and any non-inline display all use LayoutLines.
				// Only inline display lays out children directly, with zero top and bottom
				// margins, and marks the element as non-block.
				if (boxStyle.Position == PositionKind.Absolute)
				{
					this.LayoutLines(element, context);
				}
				else
				{
					FloatKind floatValue = boxStyle.Float;
					if (floatValue == FloatKind.Left || floatValue == FloatKind.Right)
					{
						this.LayoutLines(element, context);
					}
					else if (boxStyle.Display == DisplayKind.Inline)
					{
						boxStyle.Margin.Top = Length2.Zero;
						boxStyle.Margin.Bottom = Length2.Zero;
						this.LayoutChildren(this.IsPreTextContent, element, context);
						element.IsBlockElement = false;
					}
					else
					{
						this.LayoutLines(element, context);
					}
				}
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

	internal class PreContents : ElementList
	{
		internal PreContents(HtmlTokenizer tokenizer, ElementList2 tagList, StyleContext context) : base(tokenizer, tagList, context)
		{
		}

		/// <summary>
		/// Start tags are handled with no ending check, and a nested pre start raises ParentCount.
		/// The first closing pre tag read always ends this parse after being handled, lowering
		/// ParentCount first when it is above 1. For example, a count of 2 after a nested pre
		/// becomes 1 and the parse returns. Closing tags 3418 and 11228793 stop the loop unhandled,
		/// and any other closing tag is handled while reading continues.
		/// </summary>
		protected internal override void ParseContents()
		{
			while (!this.Parser.IsEmpty)
			{
				this.Parser.ReadNextToken();
				if (this.Parser.StartTag)
				{
					if (this.Parser.TagName == 34721)
					{
						this.Parser.ParentCount += 1;
					}
					this.HandleStartTag(this.Parser.TagName);
				}
				else if (this.Parser.TagClosed)
				{
					switch (this.Parser.TagName)
					{
					case 34721:
						if (this.Parser.ParentCount > 1)
						{
							this.Parser.ParentCount -= 1;
						}
						this.HandleEndTag(this.Parser.TagName);
						return;
					case 1977:
						this.HandleStartTag(this.Parser.TagName);
						continue;
					case 3418:
					case 11228793:
						break;
					default:
						this.HandleEndTag(this.Parser.TagName);
						continue;
					}
					break;
				}
				else if (this.Parser.TextContent)
				{
					this.HandleText();
				}
			}
		}
	}
}
