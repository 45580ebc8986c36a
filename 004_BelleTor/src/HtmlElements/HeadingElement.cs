/*
 * Builds a block container for an h1 to h6 heading. The constructor parses the content with
 * HeadingContent. BuildLayoutElement pushes an align level if the tag has an align attribute,
 * pushes the tag and applies styles. For a rendered heading it then pushes a font level, applies
 * heading margin defaults, resolves sizes and units, and lays out the children. One StackList
 * level is popped at the end.
 */
using Layout;
using App.Html.Styling;

namespace HtmlElements
{
	internal class HeadingElement : HtmlLayoutNode
	{
		#region Variables
		private HeadingTag headingTag;
		private HeadingContent contents;
		private bool isContainer = true;
		#endregion

		#region Constructor
		internal HeadingElement(HeadingTag hTag, ElementList2 parentTag, HtmlTokenizer parser, StyleContext usagePattern) : base(null)
		{
			headingTag = hTag;
			contents = new HeadingContent(hTag, parser, parentTag, usagePattern);
			contents.ParseContents();
		}
		#endregion

		#region Properties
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
				return headingTag;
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
		#endregion

		#region Methods
		/// <summary>
		/// Only an explicit align adds a level, holding one TextAlignStyle entry keyed by the
		/// heading's hash. Left and any other value that is not Center, Justify or Right map to
		/// left alignment.
		/// </summary>
		private void ApplyAlignAttribute(StyleContext usagePattern)
		{
			if (headingTag.Align != HtmlAlignKind.None)
			{
				TextAlignStyle textAlignProperty = new TextAlignStyle();
				switch (headingTag.Align)
				{
					case HtmlAlignKind.Center:
						textAlignProperty.TextAlignValue = new TextAlignValue(TextAlignKind.Center);
						break;
					case HtmlAlignKind.Justify:
						textAlignProperty.TextAlignValue = new TextAlignValue(TextAlignKind.Justify);
						break;
					case HtmlAlignKind.Right:
						textAlignProperty.TextAlignValue = new TextAlignValue(TextAlignKind.Right);
						break;
					default:
						textAlignProperty.TextAlignValue = new TextAlignValue(TextAlignKind.Left);
						break;
				}

				StyleEntry[] prop = new StyleEntry[1];
				if (textAlignProperty != null)
				{
					prop[0] = new StyleEntry(1982903832, textAlignProperty);
				}
				StyleEntry2 instances = new StyleEntry2(prop);
				usagePattern.PushElement(HtmlTag.HashName, instances);
				usagePattern.LevelAdded = true;
			}

		}
		/// <summary>
		/// Sets LevelAdded and pushes a level with a single entry: the font data StyleResolver
		/// derives from the box, under the same key that the font tag uses.
		/// </summary>
		private void ApplyHeadingFont(BlockContainerElement boxElement, StyleContext usagePattern)
		{
			usagePattern.LevelAdded = true;
			ResourceReference headingFont = StyleResolver.GetElementProperties(boxElement);
			StyleEntry2 instances = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, headingFont) });
			usagePattern.PushElement(HtmlTag.HashName, instances);
		}
		internal override LayoutElement BuildLayoutElement(StyleContext usagePattern, LayoutElement parent)
		{

			BlockContainerElement heading = new BlockContainerElement(HtmlTag.HashName);
			ApplyAlignAttribute(usagePattern);

			usagePattern.PushElement(HtmlTag);

			usagePattern.ApplyStyles(heading);

			TextStyle htmlElementStyles = (TextStyle)heading.Styles;
			heading.BoxStyles.Border.TextColor = htmlElementStyles.TextColor;

			// Kept so that heading margin defaults can be applied to these box styles later in the
			// method.
			BoxStyle boxStyle = heading.BoxStyles;

			usagePattern.ApplyBoxStyles(heading);
			bool renderElement = true;
			bool isInline = false;
			DisplayKind? fontDisplay = heading.BoxStyles.Display;
			if (fontDisplay.HasValue == true)
			{
				switch (fontDisplay.GetValueOrDefault())
				{
					case DisplayKind.None:
						heading = null;
						renderElement = false;
						usagePattern.LevelAdded = false;
						break;
					case DisplayKind.Inline:
						isInline = true;
						break;
				}
			}
			if (renderElement)
			{
				heading.ParentLayoutElement = parent;
				// The font level is pushed after this box's ApplyStyles call, so it does not feed
				// into that call.
				ApplyHeadingFont(heading, usagePattern);
				// Margin defaults are applied before font size, line height and units are
				// resolved.
				boxStyle.Margin.ApplyHeadingDefaults(heading.Id);
				StyleResolver.AdjustFontSize(heading);
				StyleResolver.UpdateLineHeight(heading, usagePattern);
				UnitResolver.ResolveAllUnits(htmlElementStyles, heading.BoxStyles, isInline);
				if (heading.BoxStyles.Background.ImageUrl != null)
				{
					heading.BackgroundImageResource = ImageCache.LoadImage(usagePattern, heading.BoxStyles.Background.ImageUrl, usagePattern.BaseHtmlPath);
				}

				LayoutContainerElement(heading, usagePattern);


			}
			// Runs whether or not the heading was rendered.
			if (usagePattern.StackList.LevelNumber > 0)
			{
				usagePattern.ElementStackList.Pop(usagePattern.StackList.LevelNumber, usagePattern);
				usagePattern.StackList.PopLevel(usagePattern.StackList.LevelNumber);
				usagePattern.StackList.LevelNumber = usagePattern.StackList.LevelNumber - 1;
			}

			return heading;
		}
		#endregion
	}
}
