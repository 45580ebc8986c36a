/*
 * Parses a q element's content with BodyContentParser at construction and later builds an inline
 * text element for it. BuildLayoutElement pushes the tag, applies text styles, and applies box
 * styles only while IsValidContent is true. Unless display is none, it resolves units, loads any
 * background image and lays out the content through LayoutElement. It then pops one style level.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class QuoteBlock : HtmlLayoutNode
	{
		private QuoteTag quoteTag;

		private BodyContentParser contents;

		/// <summary>
		/// Starts false, unlike the option, paragraph and pre nodes, which start as containers.
		/// </summary>
		private bool isContainer;

		/// <summary>
		/// When set false, BuildLayoutElement skips ApplyBoxStyles. The display and background
		/// checks then read the box styles as the new element created them.
		/// </summary>
		private bool isValidContent = true;

		internal QuoteBlock(QuoteTag tag, ElementList2 tagList, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2) null)
		{
			this.quoteTag = tag;
			this.contents = new BodyContentParser(tokenizer, tagList, context);
			this.contents.ParseContents();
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
				return this.quoteTag;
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

		internal override bool IsValidContent
		{
			get
			{
				return this.isValidContent;
			}

			set
			{
				this.isValidContent = value;
			}
		}

		internal override Layout.LayoutElement BuildLayoutElement(StyleContext context, Layout.LayoutElement parent)
		{
			Layout.InlineTextElement element = new Layout.InlineTextElement();
			context.PushElement(this.HtmlTag);
			context.ApplyStyles(element);
			Layout.TextStyle style = (Layout.TextStyle) element.Styles;
			element.BoxStyles.Border.TextColor = style.TextColor;
			if (this.isValidContent == true)
			{
				context.ApplyBoxStyles(element);
			}
			bool visible = true;
			bool isInline = false;
			Layout.BoxStyle boxStyle = element.BoxStyles;
			DisplayKind? display = boxStyle.Display;
			if (display.HasValue)
			{
				switch (display.GetValueOrDefault())
				{
				case DisplayKind.None:
					// With display none, null is returned, but the level pop below still runs.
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
				element.ParentLayoutElement = parent;
				StyleResolver.AdjustFontSize(element);
				StyleResolver.UpdateLineHeight(element, context);
				Layout.UnitResolver.ResolveAllUnits(style, boxStyle, isInline);
				if (boxStyle.Background.ImageUrl != null)
				{
					element.BackgroundImageResource = Layout.ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
				}
				this.LayoutElement(element, context);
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
}
