/*
 * Builds a FormLayout for a form tag and lays out its parsed children as a container. The
 * constructor parses contents through FormContent. BuildLayoutElement pushes the tag, applies text
 * and box styles, and returns null for display:none. Otherwise it resolves font size, line height
 * and units and lays out the children. It finally pops one StackList level from the shared
 * StyleContext.
 */
using Layout;
using App.Html.Styling;

namespace HtmlElements
{
	internal class FormElement : HtmlLayoutNode
	{
		#region Variables
		private FormTag formTag;
		private FormContent contents;
		/// <summary>
		/// Starts true, so a form lays out as a container unless a caller changes it.
		/// </summary>
		private bool isContainer = true;
		#endregion

		#region Constructor
		internal FormElement(FormTag formTag, ElementList2 parentTag, HtmlTokenizer parser, StyleContext usagePattern) : base(null)
		{
			this.formTag = formTag;
			this.contents = new FormContent(parser, parentTag, usagePattern);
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
				return formTag;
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

		#region methods
		internal override LayoutElement BuildLayoutElement(StyleContext usagePattern, LayoutElement parent)
		{
			// Unlike the font element there is no attribute level here; only the tag itself is
			// pushed before styles are applied.
			FormLayout formElement = new FormLayout();
			usagePattern.PushElement(this.HtmlTag);
			usagePattern.ApplyStyles(formElement);

			TextStyle htmlElementStyles = (TextStyle)formElement.Styles;
			formElement.BoxStyles.Border.TextColor = htmlElementStyles.TextColor;

			usagePattern.ApplyBoxStyles(formElement);
			bool renderElement = true;
			bool isInline = false;
			DisplayKind? fontDisplay = formElement.BoxStyles.Display;
			if (fontDisplay.HasValue == true)
			{
				switch (fontDisplay.GetValueOrDefault())
				{
					case DisplayKind.None:
						formElement = null;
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
				formElement.ParentLayoutElement = parent;
				StyleResolver.AdjustFontSize(formElement);
				StyleResolver.UpdateLineHeight(formElement, usagePattern);

				UnitResolver.ResolveAllUnits(htmlElementStyles, formElement.BoxStyles, isInline);
				// A background image is loaded only when the background comes from this element's
				// own style.
				if (formElement.BoxStyles.Background.IsOwnStyle == true)
				{
					if (formElement.BoxStyles.Background.ImageUrl != null)
					{
						formElement.BackgroundImageResource = ImageCache.LoadImage(usagePattern, formElement.BoxStyles.Background.ImageUrl, usagePattern.BaseHtmlPath);
					}
				}

				// Children go through LayoutContainerElement, not the LayoutElement call that the
				// font node uses.
				LayoutContainerElement(formElement, usagePattern);



			}

			// The level pop runs even when display:none has made the result null.
			if (usagePattern.StackList.LevelNumber > 0)
			{
				usagePattern.ElementStackList.Pop(usagePattern.StackList.LevelNumber, usagePattern);
				usagePattern.StackList.PopLevel(usagePattern.StackList.LevelNumber);
				usagePattern.StackList.LevelNumber = usagePattern.StackList.LevelNumber - 1;
			}
			return formElement;
		}
		#endregion
	}
}
