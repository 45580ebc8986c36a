/*
 * Turns an option element into a selectable layout element. The constructor parses the option's
 * content tokens into OptionContents at once, using the shared tokenizer. Later,
 * BuildLayoutElement pushes the option tag on the style context and applies styles. Unless display
 * is none, it resolves units, overrides the box styles for a list entry, and lays all content on
 * one line. It then copies the selected and disabled state and greys the text under a disabled
 * parent. It always ends by popping one style level. The owner sets MultipleValue and Size before
 * building, and these decide whether a selected option gets a highlight background.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class OptionBlock : HtmlLayoutNode
	{
		private OptionTag optionTag;

		private OptionContents contents;

		/// <summary>
		/// Set through MultipleValue. When true, a selected option gets the highlight background
		/// even if size is 1.
		/// </summary>
		private bool isMultiple = false;

		private bool isContainer = true;

		/// <summary>
		/// Set through Size. A value above 1 enables the highlight for a selected option even when
		/// isMultiple is false.
		/// </summary>
		private int size = 1;

		/// <summary>
		/// The content is parsed here and consumes tokens from the shared tokenizer, so the
		/// tokenizer sits past the option's content when this returns.
		/// </summary>
		internal OptionBlock(OptionTag tag, ElementList2 tagList, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2) null)
		{
			this.optionTag = tag;
			this.contents = new OptionContents(tokenizer, tagList, context);
			this.contents.ParseContents();
		}

		/// <summary>
		/// Builds an option with a tag that has no attributes and a single StyleContextElement as
		/// content, without any tokenizer.
		/// </summary>
		internal OptionBlock() : base((ElementList2) null)
		{
			this.optionTag = new OptionTag();
			this.contents = new OptionContents();
			this.contents.Add(new StyleContextElement());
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
				return this.optionTag;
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

		internal bool MultipleValue
		{
			set
			{
				this.isMultiple = value;
			}
		}

		internal int Size
		{
			set
			{
				this.size = value;
			}
		}

		/// <summary>
		/// Places every child that builds onto one LayoutLine, so the element gets a single line,
		/// or null lines when there is no content. MeasureElement adds each measured child's text
		/// width to the box width, which starts at zero. For example, children measuring 20 and 5
		/// points leave a width of 0 + 20 + 5 = 25 points. Each measurement also sets the box
		/// height to the font's leading.
		/// </summary>
		private void LayoutOptionContent(Layout.BoxLayoutElement element, StyleContext context)
		{
			// Starting from zero gives the width a value. MeasureElement only adds to a width that
			// has a value, and a null width would stay null.
			element.BoxStyles.Width = new Length2?(Length2.Zero);
			Layout.LayoutLine line = null;
			Layout.LineList lines = null;
			Layout.TextStyle style = (Layout.TextStyle) element.Styles;
			Length2? indent = style.TextIndent;
			float width = 0.0f;
			Layout.LayoutElement child = null;
			// The font is resolved once from the element's text style and used to measure every
			// child.
			Layout.FontSet fontSet = context.FontList.GetFont(style, context);
			float fontSize = (float) Length2.FromSingle(style.Font.FontSize);
			// A non-empty label attribute replaces the first content node, if there is one, so the
			// label is shown in place of the text.
			if (this.optionTag.Label != null && this.optionTag.Label != string.Empty)
			{
				TextFragment label = new TextFragment(this.optionTag.Label.ToCharArray(), 0, this.optionTag.Label.Length, this.contents.TagList.Clone());
				if (this.contents.Count > 0)
				{
					this.contents.RemoveAt(0);
				}
				this.contents.AddBefore(label, 0);
			}
			// The first child is handled apart because it creates the line that later children are
			// appended to.
			if (this.Contents != null && this.Contents.Count > 0)
			{
				child = this.Contents[0].BuildLayoutElement(context, element);
				if (child != null)
				{
					line = new Layout.LayoutLine(child);
					if (indent.HasValue)
					{
						line.Indent = indent.Value;
					}
					line.IsContainBlockElement = true;
					// A first child with Id 1977 joins the line but is not measured. A child with
					// Id 102 is cast to SpaceElement before it is measured.
					if (child.Id != 1977)
					{
						if (child.Id == 102)
						{
							width = this.MeasureElement((Layout.SpaceElement) child, element, fontSet.Font, fontSize);
						}
						else
						{
							width = this.MeasureElement(child, element, fontSet.Font, fontSize);
						}
					}
				}
				for (int index = 1; index < this.Contents.Count; index++)
				{
					child = this.Contents[index].BuildLayoutElement(context, element);
					if (child != null)
					{
						// The line is created by the first child that builds, so a later child
						// starts it when the first returned null.
						if (line == null)
						{
							line = new Layout.LayoutLine(child);
							if (indent.HasValue)
							{
								line.Indent = indent.Value;
							}
							line.IsContainBlockElement = true;
						}
						else
						{
							line.Elements.Append(child);
						}
						// Every later child that builds is measured, with none of the Id
						// exceptions applied to the first child.
						width += this.MeasureElement(child, element, fontSet.Font, fontSize);
					}
				}
				lines = new Layout.LineList(line);
			}
			// This stays null when the option has no content, leaving the element with no lines.
			element.Lines = lines;
		}

		/// <summary>
		/// Overrides the authored box styles for an option entry. Border widths are zeroed when a
		/// border was given, all four margins become zero points, padding is forced to 2.25 left
		/// and 3.75 right with zero top and bottom, and float is cleared. It runs after
		/// ResolveAllUnits in BuildLayoutElement, so these values are set after unit resolution.
		/// </summary>
		private void ApplyOptionBoxStyles(Layout.SelectableElement element)
		{
			if (element.BoxStyles.BorderGiven)
			{
				Layout.CssBorder border = element.BoxStyles.Border;
				border.LeftWidth = Length2.Zero;
				border.RightWidth = Length2.Zero;
				border.TopWidth = Length2.Zero;
				border.BottomWidth = Length2.Zero;
			}
			element.BoxStyles.Margin.Top = Length2.Zero;
			element.BoxStyles.Margin.TopMetricType = LengthUnit.Points;
			element.BoxStyles.Margin.Left = Length2.Zero;
			element.BoxStyles.Margin.LeftMetricType = LengthUnit.Points;
			element.BoxStyles.Margin.Right = Length2.Zero;
			element.BoxStyles.Margin.RightMetricType = LengthUnit.Points;
			element.BoxStyles.Margin.Bottom = Length2.Zero;
			element.BoxStyles.Margin.BottomMetricType = LengthUnit.Points;
			// Authored padding is overwritten in place. Without authored padding, a new padding
			// block is built from CreateDefaultPadding and marked as given.
			if (element.BoxStyles.PaddingGiven)
			{
				element.BoxStyles.Padding.Left = Length2.FromSingle(2.25f);
				element.BoxStyles.Padding.Right = Length2.FromSingle(3.75f);
				element.BoxStyles.Padding.Top = Length2.Zero;
				element.BoxStyles.Padding.Bottom = Length2.Zero;
			}
			else
			{
				Layout.BoxSpacing padding = new Layout.BoxSpacing();
				padding.ApplyProperties(this.CreateDefaultPadding().Array);
				element.BoxStyles.Padding = padding;
				element.BoxStyles.PaddingGiven = true;
			}
			// Only a list-style select gets the highlight, meaning multiple or a size above 1. For
			// example, a selected option with size 1 and no multiple gets no background here.
			if (this.optionTag.Selected)
			{
				if (this.isMultiple == true || this.size > 1)
				{
					this.ApplySelectedBackground(element);
				}
			}
			element.BoxStyles.Float = FloatKind.None;
		}

		/// <summary>
		/// Treats the option as disabled when the parent is disabled. For parent Id 86147604 it
		/// checks SelectElement.IsDisabled, and for 506042859 it checks
		/// FormControlElement.IsDisabled. Any other parent counts as enabled. When enabled, an
		/// existing background receives the color only if styles applied no color of their own.
		/// When there is no background, a new one is built that carries just this color.
		/// </summary>
		private void ApplySelectedBackground(Layout.SelectableElement element)
		{
			bool enabled = true;
			int parentId = element.ParentLayoutElement.Id;
			if (parentId != 86147604)
			{
				if (parentId == 506042859)
				{
					if (((Layout.FormControlElement) element.ParentLayoutElement).IsDisabled)
					{
						enabled = false;
					}
				}
			}
			else if (((Layout.SelectElement) element.ParentLayoutElement).IsDisabled)
			{
				enabled = false;
			}
			if (enabled)
			{
				string color = "#3399FF";
				if (element.BoxStyles.Background != null)
				{
					if (!element.BoxStyles.Background.ColorApplied)
					{
						element.BoxStyles.Background.Color = Graphics.BelleTor.Color2.ParseColor(color);
						element.BoxStyles.Background.DefaultColorAttribute = true;
					}
				}
				else
				{
					BackgroundRule rule = new BackgroundRule();
					// The array has five slots. Only slot 0 is filled with the color entry and the
					// rest stay null.
					HashedStyleEntry<BackgroundValueBase>[] entries = new HashedStyleEntry<BackgroundValueBase>[5];
					entries[0] = new HashedStyleEntry<BackgroundValueBase>(510035525, new BackgroundColorValue(color));
					rule.BackgroundArray = entries;
					Layout.BackgroundStyle background = new Layout.BackgroundStyle();
					background.ApplyCssProperties(entries);
					element.BoxStyles.Background = background;
					element.BoxStyles.Background.DefaultColorAttribute = true;
				}
			}
		}

		/// <summary>
		/// Fills only slots 2 and 3 of a new padding rule, with 2.25 and 3.75 in points.
		/// ApplyOptionBoxStyles then applies the rule's array to a fresh BoxSpacing.
		/// </summary>
		private PaddingArrayRule CreateDefaultPadding()
		{
			PaddingArrayRule rule = new PaddingArrayRule();
			MetricLength left = new MetricLength(Length2.FromSingle(2.25f));
			MetricLength right = new MetricLength(Length2.FromSingle(3.75f));
			left.MetricType = LengthUnit.Points;
			right.MetricType = LengthUnit.Points;
			rule.Array[2] = new HashedStyleEntry<MetricLength>(7021096, left);
			rule.Array[3] = new HashedStyleEntry<MetricLength>(448574430, right);
			return rule;
		}

		/// <summary>
		/// Returns the width of one child. For Id 100 it is the width of the HtmlTextElement's own
		/// text span. For any other element it measures a single-space array with the element's
		/// Length. As a side effect, it adds that width to the box width when the width has a value
		/// (for example 10 + 7.5 = 17.5 points), while a null width stays null. It also sets the
		/// box height to the font's default leading when that leading is nonzero, so every call
		/// rewrites the height.
		/// </summary>
		private float MeasureElement(Layout.LayoutElement element, Layout.BoxLayoutElement box, Graphics.BelleTor.PdfFont font, float fontSize)
		{
			float textWidth = 0.0f;
			Layout.HtmlTextElement textElement;
			if (element.Id == 100)
			{
				textElement = (Layout.HtmlTextElement) element;
				textWidth = font.GetTextWidth(textElement.Text, textElement.StartIndex, element.Length, fontSize);
			}
			else
			{
				textWidth = font.GetTextWidth(" ".ToCharArray(), 0, element.Length, fontSize);
			}
			float leading = font.GetDefaultLeading(fontSize);
			Layout.BoxStyle boxStyle = box.BoxStyles;
			Length2? currentWidth = boxStyle.Width;
			Length2 textLength = Length2.FromSingle(textWidth);
			Length2? newWidth;
			if (!currentWidth.HasValue)
			{
				newWidth = null;
			}
			else
			{
				newWidth = new Length2?(Length2.Add(currentWidth.GetValueOrDefault(), textLength));
			}
			boxStyle.Width = newWidth;
			box.BoxStyles.WidthMetricType = LengthUnit.Points;
			if (leading != 0.0f)
			{
				box.BoxStyles.Height = new Length2?(Length2.FromSingle(leading));
				box.BoxStyles.HeightMetricType = LengthUnit.Points;
			}
			return textWidth;
		}

		/// <summary>
		/// The order matters: the tag is pushed before styles are applied, option box styles follow
		/// unit resolution, and content layout follows GetElementProperties. Returns null when
		/// display is none.
		/// </summary>
		internal override Layout.LayoutElement BuildLayoutElement(StyleContext context, Layout.LayoutElement parent)
		{
			Layout.SelectableElement element = new Layout.SelectableElement();
			context.PushElement(this.HtmlTag);
			context.ApplyStyles(element);
			Layout.TextStyle style = (Layout.TextStyle) element.Styles;
			// The text color is copied to the border before box styles are applied.
			element.BoxStyles.Border.TextColor = style.TextColor;
			context.ApplyBoxStyles(element);
			bool visible = true;
			bool isInline = false;
			DisplayKind? display = element.BoxStyles.Display;
			if (display.HasValue)
			{
				switch (display.GetValueOrDefault())
				{
				case DisplayKind.None:
					// With display none, the element is dropped and LevelAdded cleared, but the
					// level pop at the end still runs.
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
				Layout.UnitResolver.ResolveAllUnits(style, element.BoxStyles, isInline);
				// A background image is loaded only when the background is the element's own style
				// and names a URL.
				if (element.BoxStyles.Background.IsOwnStyle && element.BoxStyles.Background.ImageUrl != null)
				{
					element.BackgroundImageResource = Layout.ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
				}
				this.ApplyOptionBoxStyles(element);
				StyleResolver.GetElementProperties(element);
				this.LayoutOptionContent(element, context);
				element.IsSelected = this.optionTag.Selected;
				element.IsDisabled = this.optionTag.Disabled;
				// The text and border color are set to #A0A0A0 when the select parent is disabled,
				// or the form-control parent is disabled. If the form-control parent is enabled,
				// its own parent is cast to SelectElement and checked as well. Both colors are set
				// so text and border stay alike.
				switch (parent.Id)
				{
				case 86147604:
					if (((Layout.SelectElement) parent).IsDisabled)
					{
						style.TextColor = Graphics.BelleTor.Color2.ParseColor("#A0A0A0");
						element.BoxStyles.Border.TextColor = style.TextColor;
					}
					break;
				case 506042859:
					if (((Layout.FormControlElement) parent).IsDisabled)
					{
						style.TextColor = Graphics.BelleTor.Color2.ParseColor("#A0A0A0");
						element.BoxStyles.Border.TextColor = style.TextColor;
					}
					else if (((Layout.SelectElement) parent.ParentLayoutElement).IsDisabled)
					{
						style.TextColor = Graphics.BelleTor.Color2.ParseColor("#A0A0A0");
						element.BoxStyles.Border.TextColor = style.TextColor;
					}
					break;
				}
			}
			// Pops the open level whenever the level number is above zero, including on the
			// display-none path.
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber -= 1;
			}
			return element;
		}
	}

	internal class OptionContents : ElementList
	{
		internal OptionContents(HtmlTokenizer tokenizer, ElementList2 tagList, StyleContext context) : base(tokenizer, tagList, context)
		{
		}

		internal OptionContents()
		{
		}

		/// <summary>
		/// Reads until the input ends or the option ends. A start tag that does not end the option
		/// becomes a child. An ending start tag stops the parse only for 423471123 (OptionTag's
		/// HashName) or 506042859, and any other ending start tag is read and dropped. Any closing
		/// tag stops the parse, and a closing option tag is first handled as an end tag. Each text
		/// run is handled and then followed by a StyleContextElement.
		/// </summary>
		protected internal override void ParseContents()
		{
			while (!this.Parser.IsEmpty)
			{
				int position = this.Parser.Position;
				this.Parser.ReadNextToken();
				if (this.Parser.StartTag)
				{
					if (!this.IsEndingTag(this.Parser.TagName, position))
					{
						this.AddChildElement(this.Parser.TagName);
					}
					else if (this.Parser.TagName == 423471123 || this.Parser.TagName == 506042859)
					{
						return;
					}
				}
				else
				{
					if (this.Parser.TagClosed)
					{
						if (this.Parser.TagName == 423471123)
						{
							this.HandleEndTag(this.Parser.TagName);
							return;
						}
						return;
					}
					this.HandleText();
					this.Add(new StyleContextElement());
				}
			}
		}
	}
}
