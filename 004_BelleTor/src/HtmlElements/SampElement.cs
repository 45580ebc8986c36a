/*
 * Builds the layout for a samp element. The node parses its body content when it is created;
 * BuildLayoutElement then styles a SpanElement2, forces a monospace font family, lays out the
 * children and pops the style level. Display none yields null, and an inline display resolves
 * units in inline mode.
 */
using Layout;
using App.Html.Styling;

namespace HtmlElements
{
	internal class SampElement : HtmlLayoutNode
	{
		private SampTag _tag;
		private BodyContentParser _contents;
		private bool _isContainer;
		private bool _isValidContent = true;

		internal SampElement(SampTag tag, ElementList2 stack, HtmlTokenizer visitor, StyleContext styleSheet)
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
		/// Box styles are applied only while IsValidContent holds, and the method returns null when
		/// display is none.
		/// </summary>
		internal override LayoutElement BuildLayoutElement(StyleContext styleSheet, LayoutElement parentElement)
		{
			SpanElement2 containerElement = new SpanElement2();

			styleSheet.PushElement(HtmlTag);
			styleSheet.ApplyStyles(containerElement);
			TextStyle textStyle = (TextStyle)containerElement.Styles;
			containerElement.BoxStyles.Border.TextColor = textStyle.TextColor;

			if (_isValidContent)
				styleSheet.ApplyBoxStyles(containerElement);

			bool addElement = true;
			bool setInlineDisplay = false;

			BoxStyle tagStyles = containerElement.BoxStyles;
			if (tagStyles.Display != null)
			{
				switch (tagStyles.Display)
				{
					case DisplayKind.None:
						containerElement = null;
						addElement = false;
						styleSheet.LevelAdded = false;
						break;
					case DisplayKind.Inline:
						setInlineDisplay = true;
						break;
				}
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

				ResourceReference attributes = StyleResolver.GetElementProperties(containerElement);
				StyleEntry2 tokenValues = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, attributes) });
				styleSheet.PushElement(HtmlTag.HashName, tokenValues);

				// Replaces whatever family the styles set, so samp text uses monospace whenever
				// the element is laid out.
				textStyle.Font.FontNames = "monospace";

				StyleResolver.AdjustFontSize(containerElement);
				StyleResolver.UpdateLineHeight(containerElement, styleSheet);

				UnitResolver.ResolveAllUnits(textStyle, tagStyles, setInlineDisplay);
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
}
