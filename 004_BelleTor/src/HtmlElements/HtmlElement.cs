/*
 * Defines the small element's node and tag, plus a node that becomes a space layout element.
 * SmallElement parses its body content as soon as it is created. Later, BuildLayoutElement pushes
 * its tag onto the style context, builds a container layout element, lays out the children under
 * it and pops the style level. SmallTag reads id, class and style attributes, and
 * StyleContextElement makes a SpaceElement with a copy of its parent's styles.
 */
using Layout;
using App.Html.Styling;

namespace HtmlElements
{
	internal class SmallElement : HtmlLayoutNode
	{
		private SmallTag _tag;
		private BodyContentParser _contents;
		private bool _isContainer;
		private bool _isValidContent = true;

		internal SmallElement(SmallTag tag, ElementList2 stack, HtmlTokenizer visitor, StyleContext styleSheet)
			: base((ElementList2)null)
		{
			_tag = tag;
			_contents = new BodyContentParser(visitor, stack, styleSheet);
			_contents.Parse();
		}

		internal override ElementList Contents
		{
			get { return _contents; }
		}

		internal override HtmlTagBase HtmlTag
		{
			get { return _tag; }
		}

		internal override bool IsContainer
		{
			get { return _isContainer; }
			set { _isContainer = value; }
		}

		internal override bool IsInlineContent
		{
			get { return true; }
		}

		internal override bool IsValidContent
		{
			get { return _isValidContent; }
			set { _isValidContent = value; }
		}

		/// <summary>
		/// Returns null when display is none; box styles are applied only while IsValidContent
		/// holds.
		/// </summary>
		internal override LayoutElement BuildLayoutElement(StyleContext styleSheet, LayoutElement parentElement)
		{
			ContainerElement3 containerElement = new ContainerElement3();

			styleSheet.PushElement(HtmlTag);
			styleSheet.ApplyStyles(containerElement);
			TextStyle textStyle = (TextStyle)containerElement.Styles;
			containerElement.BoxStyles.Border.TextColor = textStyle.TextColor;

			if (_isValidContent)
				styleSheet.ApplyBoxStyles(containerElement);

			bool addElement = true;

			BoxStyle tagStyles = containerElement.BoxStyles;
			// Display none drops the element; an inline display resolves units as inline.
			if (tagStyles.Display == DisplayKind.None)
			{
				containerElement = null;
				addElement = false;
				styleSheet.LevelAdded = false;
			}

			if (addElement)
			{
				styleSheet.LevelAdded = true;
				containerElement.ParentLayoutElement = parentElement;

				if (tagStyles.Background.ImageUrl != null)
				{
					containerElement.BackgroundImageResource = ImageCache.LoadImage(styleSheet,
						tagStyles.Background.ImageUrl, styleSheet.BaseHtmlPath);
				}

				// A second push adds the element's own properties as a style entry under the tag's
				// hash, before the children are laid out.
				ResourceReference attributes = StyleResolver.GetElementProperties(containerElement);
				StyleEntry2 tokenValues = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, attributes) });
				styleSheet.PushElement(HtmlTag.HashName, tokenValues);

				StyleResolver.AdjustFontSize(containerElement);
				StyleResolver.UpdateLineHeight(containerElement, styleSheet);

				// IsInlineContent is always true here, so the inline flag depends only on Display
				// being Inline.
				UnitResolver.ResolveAllUnits(textStyle, tagStyles,
					IsInlineContent && tagStyles.Display == DisplayKind.Inline);
				LayoutElement(containerElement, styleSheet);
			}

			// Runs whether or not the element was dropped, and closes the open style level.
			if (styleSheet.StackList.LevelNumber > 0)
			{
				styleSheet.ElementStackList.Pop(styleSheet.StackList.LevelNumber, styleSheet);
				styleSheet.StackList.PopLevel(styleSheet.StackList.LevelNumber);
				styleSheet.StackList.LevelNumber--;
			}

			return containerElement;
		}
	}

	/// <summary>
	/// Represents the small element.
	/// </summary>
	internal class SmallTag : HtmlTagBase
	{
		/// <summary>
		/// The first id, class and style win; other attributes go to ReadAttribute, and the rest of
		/// the tag is skipped.
		/// </summary>
		internal SmallTag(HtmlTokenizer scanner, StyleContext styleSheet)
		{
			while (!scanner.IsTagEnd())
			{
				switch (scanner.ReadAttributeName())
				{
					case 3407: // id
						if (ID == null)
							ID = scanner.ReadIdentifierValue();
						break;
					case 545266181: // class
						if (ClassRule == null)
							ClassRule = scanner.ReadClassList();
						break;
					case 144877216: // style
						if (InlineStyle == null)
						{
							string styleValue = scanner.ReadAttributeValueUntilQuote();
							if (styleValue != null)
								InlineStyle = new StyleEntry2(styleSheet.ParseInline(styleValue.ToCharArray(), 0, styleValue.Length));
						}
						break;
					default:
						ReadAttribute(scanner);
						break;
				}
			}
			scanner.SkipToTagClose();
		}

		internal override int HashName
		{
			get { return 681579872; }
		}

		internal override string Name
		{
			get { return "small"; }
		}
	}

	/// <summary>
	/// Reports LineBreak content and builds a SpaceElement instead of a box.
	/// </summary>
	internal class StyleContextElement : HtmlLayoutNode
	{
		internal override HtmlContentKind ContentID
		{
			get { return HtmlContentKind.LineBreak; }
		}

		/// <summary>
		/// parentElement must be non-null because its styles are cloned; no style level is pushed
		/// here, so none is popped.
		/// </summary>
		internal override LayoutElement BuildLayoutElement(StyleContext styleSheet, LayoutElement parentElement)
		{
			SpaceElement layout = new SpaceElement();
			layout.StyleSheet = styleSheet;
			layout.Styles = parentElement.Styles.Clone();
			layout.ParentLayoutElement = parentElement;
			return layout;
		}
	}
}
