/*
 * Builds a ParagraphElement6 layout block for a TeletypeElement, whose content is parsed at
 * construction with BodyContentParser on the shared tag list. BuildLayoutElement resolves the
 * tag's styles into the paragraph and pushes the paragraph's properties as an extra style level.
 * It then forces a monospace font and lays out the children, and finally pops one style level.
 */
using System.Collections.Generic;
using Layout;
using App.Html.Styling;

namespace HtmlElements
{
	internal class TableRowElement : HtmlLayoutNode
	{
		private TeletypeElement teletypeTag;
		
		private BodyContentParser contents;
		
		private bool isContainer;
		
		private bool isValidContent = true;
		
		internal TableRowElement(TeletypeElement tag, ElementList2 tagList, HtmlTokenizer parser, StyleContext context) : base(null)
		{
			teletypeTag = tag;
			contents = new BodyContentParser(parser, tagList, context);
			contents.Parse();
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
				return teletypeTag;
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
		
		internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
		{
			ParagraphElement6 paragraph = new ParagraphElement6();
			context.PushElement(HtmlTag);
			context.ApplyStyles(paragraph);
			TextStyle textStyle = (TextStyle)paragraph.Styles;
			paragraph.BoxStyles.Border.TextColor = textStyle.TextColor;
			// Box styles are applied only while the content is flagged valid, which the
			// IsValidContent setter can switch off.
			if (isValidContent)
			{
				context.ApplyBoxStyles(paragraph);
			}
			bool visible = true;
			bool isBlock = false;
			BoxStyle boxStyle = paragraph.BoxStyles;
			DisplayKind? display = boxStyle.Display;
			if (display.HasValue)
			{
				switch (display.GetValueOrDefault())
				{
					case DisplayKind.None:
						paragraph = null;
						visible = false;
						context.LevelAdded = false;
						break;
					case DisplayKind.Block:
						isBlock = true;
						break;
				}
			}
			if (visible)
			{
				context.LevelAdded = true;
				paragraph.ParentLayoutElement = parent;
				// Unlike the table elements, any background URL loads an image, not just one the
				// element declares itself.
				if (boxStyle.Background.ImageUrl != null)
				{
					paragraph.BackgroundImageResource = ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
				}
				ResourceReference properties = StyleResolver.GetElementProperties(paragraph);
				StyleEntry2 styleEntry = new StyleEntry2(new StyleEntry[]
				{
					new StyleEntry(6968946, properties)
				});
				context.PushElement(HtmlTag.HashName, styleEntry);
				// Assigned after styles are resolved, so monospace replaces any family resolved
				// for the element before font size and line height are computed.
				textStyle.Font.FontNames = "monospace";
				StyleResolver.AdjustFontSize(paragraph);
				StyleResolver.UpdateLineHeight(paragraph, context);
				UnitResolver.ResolveAllUnits(textStyle, boxStyle, isBlock);
				LayoutElement(paragraph, context);
			}
			// Pops one level whether the paragraph is visible or not.
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber -= 1;
			}
			return paragraph;
		}
	}
}
