using App.Html.Styling;
using Layout;
using Units;

namespace HtmlElements
{
	/// <summary>
	/// Layout node for an input tag, a tag without content: text, password and file fields, check
	/// boxes, radio buttons and push buttons (button, reset, submit) are drawn as boxes holding one
	/// line; hidden inputs draw nothing.
	/// </summary>
	internal class InputTagWrapper : HtmlLayoutNode
	{
		private InputTag input;

		private bool isContainer;

		internal InputTagWrapper(InputTag input, ElementList2 tagList) : base(tagList)
		{
			this.input = input;
		}

		internal override HtmlTagBase HtmlTag => input;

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
		/// The box of each input type; null for the types that are not drawn.
		/// </summary>
		private BoxLayoutElement CreateElement()
		{
			switch (input.InputElementType)
			{
			case InputKind.Text:
			case InputKind.Password:
				return new FormInputElement();
			case InputKind.Checkbox:
				return new HtmlCheckBoxElement();
			case InputKind.Radio:
				return new RadioButtonElement();
			case InputKind.File:
				return new InputFileElement();
			case InputKind.Button:
			case InputKind.Reset:
			case InputKind.Submit:
				return new HtmlInputButtonElement();
			default:
				return null;
			}
		}

		internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
		{
			if (input.InputElementType == InputKind.Image)
			{
				// An image input is its image, built as an img tag's from the input's src, alt,
				// id, class and style.
				LayoutElement image = new ImgTagWrapper(new ImgTag { Src = input.Src, Alt = input.Alt, ID = input.ID, ClassRule = input.ClassRule, InlineStyle = input.InlineStyle }).BuildLayoutElement(context, parent);
				if (image != null)
				{
					image.InputElementType = InputKind.Image;
				}
				return image;
			}
			BoxLayoutElement element = CreateElement();
			if (element == null)
			{
				return null;
			}
			context.PushElement(HtmlTag);
			context.ApplyStyles(element);
			context.ApplyBoxStyles(element);
			element.InputElementType = input.InputElementType;
			bool visible = true;
			bool isInline = false;
			DisplayKind? display = element.BoxStyles.Display;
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
				element.ParentLayoutElement = parent;
				TextStyle textStyle = (TextStyle)element.Styles;
				StyleResolver.AdjustFontSize(element);
				StyleResolver.UpdateLineHeight(element, context);
				UnitResolver.ResolveAllUnits(textStyle, element.BoxStyles, isInline);
				if (input.Disabled)
				{
					textStyle.TextColor = Graphics.BelleTor.Color2.ParseColor("#A0A0A0");
				}
				FontSet font = context.FontList.GetFont(textStyle, context);
				float fontSize = (float)Length2.ToPoints(textStyle.Font.FontSize);
				LayoutElement content;
				switch (input.InputElementType)
				{
				case InputKind.Checkbox:
				case InputKind.Radio:
					// The mark is a cross, or a dot for a radio button, a space when not checked;
					// the box is one font size square.
					content = CreateMark(input.Checked ? (input.InputElementType == InputKind.Checkbox ? '\u00D7' : '\u25CF') : ' ', element, context);
					if (!element.BoxStyles.Width.HasValue)
					{
						element.BoxStyles.Width = Length2.FromSingle(fontSize);
						element.BoxStyles.WidthMetricType = LengthUnit.Points;
					}
					if (!element.BoxStyles.Height.HasValue)
					{
						element.BoxStyles.Height = Length2.FromSingle(fontSize);
						element.BoxStyles.HeightMetricType = LengthUnit.Points;
					}
					TextAreaElement.ApplyDefaultStyles(element, input.Disabled);
					if (element is HtmlCheckBoxElement)
					{
						((HtmlCheckBoxElement)element).TextFont = font;
						((HtmlCheckBoxElement)element).IsDisabled = input.Disabled;
						((HtmlCheckBoxElement)element).Attributes = HtmlTag.Attributes;
					}
					else
					{
						((RadioButtonElement)element).TextFont = font;
						((RadioButtonElement)element).IsDisabled = input.Disabled;
						((RadioButtonElement)element).IsChecked = input.Checked;
						((RadioButtonElement)element).Attributes = HtmlTag.Attributes;
					}
					break;
				case InputKind.Text:
				case InputKind.Password:
				case InputKind.File:
					{
						string value = input.Value ?? string.Empty;
						if (input.InputElementType == InputKind.Password)
						{
							value = new string('*', value.Length);
						}
						content = CreateText(value, element, context);
						// As a textarea's cols: size times the width of an 'n'.
						if (!element.BoxStyles.Width.HasValue)
						{
							element.BoxStyles.Width = Length2.FromSingle(font.Font.GetTextWidth(new char[] { 'n' }, fontSize) * input.Size);
							element.BoxStyles.WidthMetricType = LengthUnit.Points;
							element.BoxStyles.WidthPercentage = false;
						}
						// One line high, as a one-row textarea.
						if (!element.BoxStyles.Height.HasValue)
						{
							element.BoxStyles.Height = Length2.FromSingle(font.Font.GetDefaultLeading(fontSize));
							element.BoxStyles.HeightMetricType = LengthUnit.Points;
						}
						TextAreaElement.ApplyDefaultStyles(element, input.Disabled);
						if (element is InputFileElement)
						{
							((InputFileElement)element).TextFont = font;
							((InputFileElement)element).Attributes = HtmlTag.Attributes;
							break;
						}
						FormInputElement field = (FormInputElement)element;
						field.TextFont = font;
						field.Size = input.Size;
						field.Attributes = HtmlTag.Attributes;
					}
					break;
				default:
					{
						string value = input.Value;
						if (value == null)
						{
							value = input.InputElementType == InputKind.Reset ? "Reset" : input.InputElementType == InputKind.Submit ? "Submit" : string.Empty;
						}
						content = CreateText(value, element, context);
						// The box is drawn clipped to its width and height: those of its text.
						if (!element.BoxStyles.Width.HasValue)
						{
							element.BoxStyles.Width = Length2.FromSingle(font.Font.GetTextWidth(value.ToCharArray(), fontSize));
							element.BoxStyles.WidthMetricType = LengthUnit.Points;
							element.BoxStyles.WidthPercentage = false;
						}
						if (!element.BoxStyles.Height.HasValue)
						{
							element.BoxStyles.Height = Length2.FromSingle(font.Font.GetDefaultLeading(fontSize));
							element.BoxStyles.HeightMetricType = LengthUnit.Points;
						}
						ButtonBlock.ApplyDefaultButtonStyle(element);
						HtmlInputButtonElement button = (HtmlInputButtonElement)element;
						button.TextFont = font;
						button.Attributes = HtmlTag.Attributes;
					}
					break;
				}
				if (element.BoxStyles.Background.IsOwnStyle && element.BoxStyles.Background.ImageUrl != null)
				{
					element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
				}
				element.BoxStyles.Border.TextColor = textStyle.TextColor;
				element.Lines = new LineList(new LayoutLine(content));
			}
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber--;
			}
			return element;
		}

		/// <summary>
		/// The value as the text of the box (an empty value as a placeholder, so the box keeps a line),
		/// laid out as form text, in the width of its box.
		/// </summary>
		private LayoutElement CreateText(string value, BoxLayoutElement element, StyleContext context)
		{
			if (value.Length == 0)
			{
				return new StyleContextElement().BuildLayoutElement(context, element);
			}
			TextFragment text = new TextFragment(value.ToCharArray(), 0, value.Length, TagList);
			text.IsFormTextContent = true;
			return text.BuildLayoutElement(context, element);
		}

		private LayoutElement CreateMark(char mark, BoxLayoutElement element, StyleContext context)
		{
			HtmlTextElement text = new HtmlTextElement(new char[] { mark }, 0, 1, context);
			text.ParentLayoutElement = element;
			text.Styles = element.Styles;
			return text;
		}
	}
}
