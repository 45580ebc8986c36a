/*
 * Parses a paragraph's content into ParagraphContents at construction and later builds a paragraph
 * layout element from it. BuildLayoutElement first pushes an align style level when the tag has an
 * align value, then pushes the tag itself and applies styles. Unless display is none, it sets
 * default margins for block display, resolves units and lays out the children through
 * LayoutContainerElement. It finishes by popping one level. ParagraphContents stops at a start tag
 * that ends the paragraph, at the paragraph's own close, or at a closing tag that ends it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class ParagraphBlock : HtmlLayoutNode
	{
		private ParagraphTag paragraphTag;

		private ParagraphContents contents;

		private bool isContainer = true;

		internal ParagraphBlock(ParagraphTag tag, ElementList2 tagList, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2) null)
		{
			this.paragraphTag = tag;
			this.contents = new ParagraphContents(tokenizer, tagList, context);
			this.contents.ParseContents();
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
				return this.paragraphTag;
			}
		}

		/// <summary>
		/// Maps the tag's align to a text-align style entry and pushes it as a level of its own
		/// before the tag, so the paragraph's styles see it. With align None nothing is pushed. For
		/// example, align="center" pushes a Center text-align entry keyed by the paragraph's
		/// HashName 33.
		/// </summary>
		private void ApplyParagraphAlign(StyleContext context)
		{
			if (this.paragraphTag.ParagraphAlign != HtmlAlignKind.None)
			{
				TextAlignStyle alignStyle = new TextAlignStyle();
				switch (this.paragraphTag.ParagraphAlign)
				{
				case HtmlAlignKind.Center:
					alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Center);
					break;
				case HtmlAlignKind.Justify:
					alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Justify);
					break;
				case HtmlAlignKind.Right:
					alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Right);
					break;
				case HtmlAlignKind.Left:
					alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Left);
					break;
				}
				StyleEntry[] entries = new StyleEntry[1];
				if (alignStyle != null)
				{
					entries[0] = new StyleEntry(1982903832, alignStyle);
				}
				StyleEntry2 entry = new StyleEntry2(entries);
				context.PushElement(this.HtmlTag.HashName, entry);
				context.LevelAdded = true;
			}
		}

		internal override Layout.LayoutElement BuildLayoutElement(StyleContext context, Layout.LayoutElement parent)
		{
			Layout.ParagraphElement4 element = new Layout.ParagraphElement4();
			this.ApplyParagraphAlign(context);
			context.PushElement(this.HtmlTag);
			context.ApplyStyles(element);
			Layout.TextStyle style = (Layout.TextStyle) element.Styles;
			element.BoxStyles.Border.TextColor = style.TextColor;
			context.ApplyBoxStyles(element);
			bool visible = true;
			bool isInline = false;
			Layout.BoxStyle boxStyle = element.BoxStyles;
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
				if (!isInline)
				{
					// Only block paragraphs get default margins for their element Id; inline ones
					// keep their margins.
					boxStyle.Margin.ApplyHeadingDefaults(new int?(element.Id));
				}
				element.ParentLayoutElement = parent;
				StyleResolver.AdjustFontSize(element);
				StyleResolver.UpdateLineHeight(element, context);
				Layout.UnitResolver.ResolveAllUnits(style, boxStyle, isInline);
				if (boxStyle.Background.ImageUrl != null)
				{
					element.BackgroundImageResource = Layout.ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
				}
				this.LayoutContainerElement(element, context);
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

	internal class ParagraphContents : ElementList
	{
		internal ParagraphContents(HtmlTokenizer tokenizer, ElementList2 tagList, StyleContext context) : base(tokenizer, tagList, context)
		{
		}

		/// <summary>
		/// A start tag that ends the paragraph stops reading; other start tags are handled and
		/// added as children. For closing tags, 1977 is handled like a start tag, and 33 (the
		/// paragraph's HashName) is handled and ends the parse. A tag held in TagList is handled
		/// and skipped. One that ends the paragraph returns without being handled, and any other is
		/// handled as an end tag while reading continues.
		/// </summary>
		protected internal override void ParseContents()
		{
			while (!this.Parser.IsEmpty)
			{
				int position = this.Parser.Position;
				this.Parser.ReadNextToken();
				if (this.Parser.StartTag)
				{
					if (this.IsEndingTag(this.Parser.TagName, position))
					{
						break;
					}
					this.HandleTag(this.Parser.TagName);
					this.AddChildElement(this.Parser.TagName);
				}
				else if (this.Parser.TagClosed)
				{
					switch (this.Parser.TagName)
					{
					case 1977:
						this.HandleTag(this.Parser.TagName);
						continue;
					case 33:
						this.HandleEndTag(33);
						return;
					case 3418:
					case 11228793:
						break;
					default:
						if (this.TagList.ContainsHash(this.Parser.TagName))
						{
							this.HandleEndTag(this.Parser.TagName);
							continue;
						}
						if (this.IsEndingTag(this.Parser.TagName, position))
						{
							return;
						}
						this.HandleEndTag(this.Parser.TagName);
						continue;
					}
					// This is reached only from cases 3418 and 11228793. It leaves the while loop
					// and ends the parse without handling the tag.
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
