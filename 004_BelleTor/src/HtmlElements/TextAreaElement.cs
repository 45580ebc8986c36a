/*
 * Turns a text area into a Layout.TextAreaElement. The constructor parses the body straight away
 * as preformatted text. BuildLayoutElement applies the cascade and, when no width or height is
 * styled, sizes the box from the tag's cols and rows. It then fills in default padding, border,
 * background and disabled colours, and gives an empty body a placeholder child so BuildLines
 * always has a first element. BuildLines groups the children's layout elements into lines, closing
 * a line at hard returns and at block-path children. ApplyDefaultStyles is static, so other boxed
 * controls can reuse it.
 */
using System;
using Styling = App.Html.Styling;

namespace HtmlElements
{


internal class TextAreaElement:HtmlLayoutNode
{

	
	/// <summary>
	/// tag text area
	/// </summary>
	private TextAreaTag tag;

	/// <summary>
	/// text area body
	/// </summary>
	private TextAreaContent body;

	/// <summary>
	/// is preText
	/// </summary>
	private bool isPreText;

	/// <summary>
	/// is container
	/// </summary>
	private bool isContainer;

	/// <summary>
	/// init
	/// </summary>
	/// <param name="tag">tag</param>
	/// <param name="factory">element factory</param>
	/// <param name="parser">parser</param>
	/// <param name="styles">layout styles</param>
	internal TextAreaElement(TextAreaTag tag, ElementList2 factory, HtmlTokenizer parser, Styling.StyleContext styles):base(null)
	{
		this.tag = tag;
		body = new TextAreaContent(parser, factory, styles);
		// Parsing runs in the constructor, so the tokenizer is past the text area when it returns.
		// isPreText is later handed to the first child as IsPreTextContent in BuildLines.
		body.ParseContents();
		isPreText = true;
	}



	/// <summary>
	/// content property
	/// </summary>
	internal override ElementList Contents
	{
		get
		{
			return body;
		}
	}

	/// <summary>
	/// html tag
	/// </summary>
	internal override HtmlTagBase HtmlTag
	{
		get
		{
			return tag;
		}
	}

	/// <summary>
	/// is container
	/// </summary>
	internal override bool IsContainer
	{
		// isContainer stays false until BuildLayoutElement finds display explicitly set to block.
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
	/// set width of text area by cols and height of text area by rows
	/// </summary>
	/// <param name="area">area element</param>
	/// <param name="styles">layout style </param>
	private void ApplyTextAreaSize(Layout.TextAreaElement area, Styling.StyleContext styles)
	{
		Layout.TextStyle textStyle = (Layout.TextStyle) area.Styles;
		// The resolved font set is stored on the area and is also the font used to measure the
		// default size.
		Layout.FontSet fontSet = styles.FontList.GetFont(textStyle, styles);
		area.TextFont = fontSet;
		// Width and height are filled in only when styles left them unset, and both are stored in
		// points; the computed width is also marked as not a percentage.
		if (!area.BoxStyles.Width.HasValue)
		{
			area.BoxStyles.Width = GetAreaWidth(fontSet.Font, textStyle.Font.FontSize);
			area.BoxStyles.WidthMetricType = Styling.LengthUnit.Points;
			area.BoxStyles.WidthPercentage = false;
		}

		if (!area.BoxStyles.Height.HasValue)
		{
			area.BoxStyles.Height = GetAreaHeight(fontSet.Font, textStyle.Font.FontSize);
			area.BoxStyles.HeightMetricType = Styling.LengthUnit.Points;
		}

	}

	/// <summary>
	/// get width that for show cols number of chars by use.
	/// </summary>
	/// <param name="font">deature font</param>
	/// <param name="fontSize">text size</param>
	/// <returns>width</returns>
	private Units.Length2 GetAreaWidth(Graphics.BelleTor.PdfFont font, Units.Length2 fontSize)
	{
		int cols = tag.Cols;
		TextNode text = null;
		// The first child is taken as the text area's text node.
		if (Contents.Count != 0)
		{
			text = (TextNode) Contents[0];
		}
		// With no text, or a first text shorter than cols, the width is cols times the width of
		// 'n'. Example: 'n' measuring 6 points at the font size and the default 20 cols give 120
		// points. Otherwise the first cols characters of the text are measured.
		if (text == null || text.Length < cols)
		{
			char[] chars = {'n'};
			return Units.Length2.FromSingle(font.GetTextWidth(chars, (float)Units.Length2.ToPoints(fontSize)) * cols);
		}
		else
		{
			return Units.Length2.FromSingle(font.GetTextWidth(text.Text, text.Start, cols, (float)Units.Length2.ToPoints(fontSize)));
		}
	}

	/// <summary>
	/// get the deature height that for show rows number of lines by use.
	/// </summary>
	/// <param name="font">deature font</param>
	/// <param name="fontSize">text size</param>
	/// <returns>height</returns>
	private Units.Length2 GetAreaHeight(Graphics.BelleTor.PdfFont font, Units.Length2 fontSize)
	{
		int rows = tag.Rows;
		// Example: a default leading of 14 points and the default 2 rows give a height of 28
		// points.
		return Units.Length2.FromSingle(font.GetDefaultLeading((float)Units.Length2.ToPoints(fontSize)) * rows);
	}

	/// <summary>
	/// padding 1.5
	/// border 1px rgb(227, 227, 227)
	/// text color #A0A0A0 when disabled
	/// background white
	/// </summary>
	/// <param name="area">text area, or an input field drawn the same way</param>
	/// <param name="disabled">whether the control is disabled</param>
	internal static void ApplyDefaultStyles(Layout.BoxLayoutElement area, bool disabled)
	{
		//padding
		if (area.BoxStyles.PaddingGiven)
		{
			// Some padding was given, so only the sides left unset get the 1.5 default and a
			// styled side is never overwritten.
			if (!area.BoxStyles.Padding.LeftGiven)
			{
				area.BoxStyles.Padding.Left = Units.Length2.FromSingle(1.5f);
			}
			if (!area.BoxStyles.Padding.RightGiven)
			{
				area.BoxStyles.Padding.Right = Units.Length2.FromSingle(1.5f);
			}
			if (!area.BoxStyles.Padding.TopGiven)
			{
				area.BoxStyles.Padding.Top = Units.Length2.FromSingle(1.5f);
			}
			if (!area.BoxStyles.Padding.BottomGiven)
			{
				area.BoxStyles.Padding.Bottom = Units.Length2.FromSingle(1.5f);
			}
		}
		else
		{
			// No padding was given, so all four sides come from CreateDefaultPadding, each 1.5
			// points.
			Layout.BoxSpacing padding = new Layout.BoxSpacing();
			padding.ApplyProperties(CreateDefaultPadding().Array);
			area.BoxStyles.Padding = padding;
			area.BoxStyles.PaddingGiven = true;
		}

		//border
		if (!area.BoxStyles.BorderGiven)
		{
			Layout.CssBorder border = new Layout.CssBorder();
			// 0.75 points is one CSS pixel at 96 pixels per inch. The border is only created when
			// styles gave none, in #E3E3E3, or #A0A0A0 for a disabled control, and it is flagged
			// as a default style.
			Units.Length2 borderWidth = Units.Length2.FromSingle(0.75f);
			String color = "#E3E3E3";
			if (disabled)
			{
				color = "#A0A0A0";
			}
			border.ApplyStyleEntries(CreateDefaultBorder(borderWidth, color).ArrayValues);
			border.IsDefaultStyle = true;
			area.BoxStyles.Border = border;
			area.BoxStyles.BorderGiven = true;
		}

		//backgroud color
		if (area.BoxStyles.Background != null)
		{
			// An existing background keeps any colour already applied; white is set only when none
			// was.
			if (!area.BoxStyles.Background.ColorApplied)
			{
				area.BoxStyles.Background.Color = Graphics.BelleTor.Color2.ParseColor("white");
			}
		}
		else
		{
			Styling.BackgroundRule rule = new Styling.BackgroundRule();
			// Only the first of the five background slots is set, to the colour white; the other
			// four are left empty.
			Styling.HashedStyleEntry<Styling.BackgroundValueBase>[] entries = new Styling.HashedStyleEntry<Styling.BackgroundValueBase>[5]{new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(510035525, new Styling.BackgroundColorValue("white")), default(Styling.HashedStyleEntry<Styling.BackgroundValueBase>), default(Styling.HashedStyleEntry<Styling.BackgroundValueBase>), default(Styling.HashedStyleEntry<Styling.BackgroundValueBase>), default(Styling.HashedStyleEntry<Styling.BackgroundValueBase>)};
			rule.BackgroundArray = entries;
			Layout.BackgroundStyle background = new Layout.BackgroundStyle();
			background.ApplyCssProperties(entries);
			area.BoxStyles.Background = background;
		}

		//text color
		if(disabled){
			((Layout.TextStyle) area.Styles).TextColor = Graphics.BelleTor.Color2.ParseColor("#A0A0A0");
		}
	}

	/// <summary>
	/// make padding
	/// </summary>
	/// <returns>padding</returns>
	private static Styling.PaddingArrayRule CreateDefaultPadding()
	{
		// A single 1.5-point MetricLength is shared by all four entries, which differ only in
		// their hashed key.
		Styling.PaddingArrayRule padding = new Styling.PaddingArrayRule();
		Styling.MetricLength length = new Styling.MetricLength(Units.Length2.FromSingle(1.5f));
		length.MetricType = Styling.LengthUnit.Points;
		padding.Array[0] = new Styling.HashedStyleEntry<Styling.MetricLength>(136794, length);
		padding.Array[1] = new Styling.HashedStyleEntry<Styling.MetricLength>(426354259, length);
		padding.Array[2] = new Styling.HashedStyleEntry<Styling.MetricLength>(7021096, length);
		padding.Array[3] = new Styling.HashedStyleEntry<Styling.MetricLength>(448574430, length);
		return padding;
	}


	/// <summary>
	/// make border
	/// </summary>
	/// <param name="width">border width</param>
	/// <param name="color">color value</param>
	/// <returns>box border</returns>
	private static Styling.BorderDeclaration CreateDefaultBorder(Units.Length2 width, string color)
	{
		// Twelve entries in four groups of style, width and colour, each group with its own keys.
		// All groups share the same three value objects, so each one sets a solid border of the
		// given width and colour.
		Styling.BorderDeclaration border = new Styling.BorderDeclaration();
		Styling.BorderStyleValue styleValue = new Styling.BorderStyleValue(Styling.BorderStyleKind.Solid);
		Styling.BorderColorValue colorValue = new Styling.BorderColorValue(color);
		Styling.BorderWidthValue widthValue = new Styling.BorderWidthValue(width);
		border.ArrayValues[0] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(548864878, styleValue);
		border.ArrayValues[1] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(663309508, widthValue);
		border.ArrayValues[2] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(83960424, colorValue);
		border.ArrayValues[3] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(1274012590, styleValue);
		border.ArrayValues[4] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(789921929, widthValue);
		border.ArrayValues[5] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(704614712, colorValue);
		border.ArrayValues[6] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(1304279675, styleValue);
		border.ArrayValues[7] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(1930785673, widthValue);
		border.ArrayValues[8] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(1235296202, colorValue);
		border.ArrayValues[9] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(758017896, styleValue);
		border.ArrayValues[10] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(1656587748, widthValue);
		border.ArrayValues[11] = new Styling.HashedStyleEntry<Styling.BorderValueBase>(10890914, colorValue);
		return border;
	}

	/// <summary>
	/// make the lines
	/// </summary>
	/// <param name="area">text area element</param>
	/// <param name="styles">layout style</param>
	private void BuildLines(Layout.TextAreaElement area, Styling.StyleContext styles)
	{

		Layout.LineList lines = null;
		Layout.LayoutLine line = null;
		Layout.LayoutElement element = null;
		bool endsWithHardReturn = false;
		bool isFloating = false;
		// With no children, area.Lines is left unchanged.
		if (Contents != null && Contents.Count > 0)
		{
			// The first child is handled before the loop and is the only one given
			// IsPreTextContent. BuildLayoutElement adds a placeholder to an empty body before
			// calling here, so a first child always exists.
			endsWithHardReturn = Contents[0].IsEndsWithHardReturn;
			Contents[0].IsPreTextContent = isPreText;
			element = Contents[0].BuildLayoutElement(styles, area);
			element.ParentLayoutElement = area;
			line = new Layout.LayoutLine(element);
			// A first child that is a container or ends with a hard return marks its line as
			// holding a block. If it is also floated left and not absolutely positioned, that line
			// is closed at once.
			if (Contents[0].IsContainer || endsWithHardReturn)
			{
				line.IsContainBlockElement = true;
				if (element.BoxStyles.Position != Styling.PositionKind.Absolute && element.BoxStyles.Float == Styling.FloatKind.Left)
				{
					lines = new Layout.LineList(line);
					line = null;
				}
				isFloating = IsFloatingElement(element);
			}
			// clear carries a non-None clear value from an element with Id 1977 to later elements
			// through ApplyClearStyle.
			System.Nullable<Styling.ClearKind> clear = null;
			for (int i = 1; i < Contents.Count; i++)
			{
				endsWithHardReturn = Contents[i].IsEndsWithHardReturn;
				element = Contents[i].BuildLayoutElement(styles, area);
				if (element != null)
				{
					element.ParentLayoutElement = area;
					// An element with Id 1977 closes the open line, recording its clear value.
					// With no open line it becomes a line of its own. Either way the next element
					// starts a new line and floating is reset.
					if (element.Id == 1977)
					{
						if (line != null)
						{
							if (element.BoxStyles.Clear.HasValue)
							{
								if (element.BoxStyles.Clear.Value != Styling.ClearKind.None)
								{
									clear = element.BoxStyles.Clear;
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
							line = new Layout.LayoutLine(element);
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
						isFloating = false;
					}
					else
					{
						ApplyClearStyle(element, ref clear);
						// Non-containers, absolutely positioned elements and anything not floated
						// left take the inline path and join the open line, or start one.
						if (!Contents[i].IsContainer || element.BoxStyles.Position == Styling.PositionKind.Absolute || element.BoxStyles.Float != Styling.FloatKind.Left)
						{
							//is not block based
							if (line != null)
							{

								// When TryAppendContent succeeds for a line-breaking child, i is
								// advanced once more, so the loop skips the following child; an
								// element with Id 34721 never takes this step.
								if (IsLineBreakingTag(i) && element.Id != 34721 && TryAppendContent(i, line, area, styles))
								{
									i++;
								}

								line.Elements.Append(element);
							}
							else
							{
								line = new Layout.LayoutLine(element);
							}
							isFloating = IsFloatingElement(element);
							// A hard return closes the line once this element is on it.
							if (endsWithHardReturn)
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

							// The remaining children, containers floated left and not absolutely
							// positioned, take the block path. After a floating element they join
							// its line; otherwise the open line is closed first and they start a
							// new one. Either way the line is closed right after them.
							if (isFloating)
							{
								if (line != null)
								{
									line.Elements.Append(element);
								}
								else
								{
									line = new Layout.LayoutLine(element);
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
								line = new Layout.LayoutLine(element);
							}

							// Every block-path line is marked as holding a block, except when the
							// element has Id 1967.
							if (element.Id != 1967)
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
							isFloating = false;
						}
					}
				}
				else
				{
					// A child with no layout element still closes the open line if it ends with a
					// hard return.
					if (endsWithHardReturn && line != null)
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
			}
			// Any line still open after the last child is committed before Lines is set.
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
			area.Lines = lines;
		}


	}

	internal override Layout.LayoutElement BuildLayoutElement( Styling.StyleContext styles, Layout.LayoutElement parent)
	{
		Layout.TextAreaElement area = new Layout.TextAreaElement();
		styles.PushElement(HtmlTag);
		// Styles are applied in two passes: text styles first, then box styles once the border has
		// taken the resolved text colour.
		styles.ApplyStyles(area);
		Layout.TextStyle textStyle = (Layout.TextStyle) area.Styles;
		area.BoxStyles.Border.TextColor = textStyle.TextColor;
		styles.ApplyBoxStyles(area);
		area.Attributes = HtmlTag.Attributes;
		bool visible = true;
		bool isInline = false;
		Layout.BoxStyle boxStyle = area.BoxStyles;
		System.Nullable<Styling.DisplayKind> display = boxStyle.Display;
		// display none drops the area, clears LevelAdded and skips all layout, so null is
		// returned; inline only affects unit resolution.
		if (display.HasValue)
		{
			switch (display.GetValueOrDefault())
			{
			case Styling.DisplayKind.None:
				area = null;
				visible = false;
				styles.LevelAdded = false;
				break;
			case Styling.DisplayKind.Inline:
				isInline = true;
				break;
			}
		}
		if (visible)
		{

			area.ParentLayoutElement = parent;
			// Element default properties are applied only when both the font and its name are
			// still at their defaults; & evaluates both sides and gives the same result as &&
			// here.
			if (textStyle.Font.IsDefaultValue & textStyle.Font.IsDefaultFontName)
			{
				Styling.StyleResolver.GetElementProperties(area);
			}
			Styling.StyleResolver.AdjustFontSize(area);
			Styling.StyleResolver.UpdateLineHeight(area, styles);
			Layout.UnitResolver.ResolveAllUnits(textStyle, boxStyle, isInline);

			if (boxStyle.Background.IsOwnStyle && boxStyle.Background.ImageUrl != null)
			{
				area.BackgroundImageResource = Layout.ImageCache.LoadImage(styles, boxStyle.Background.ImageUrl, styles.BaseHtmlPath);
			}

			// Sizing runs after font size and units are resolved, so it measures with the final
			// font size; the default box styles are applied after it.
			ApplyTextAreaSize(area, styles);
			ApplyDefaultStyles(area, tag.Disabled);
			// An empty text area gets a StyleContextElement so BuildLines has a first child to lay
			// out.
			if (Contents.Count == 0)
			{
				StyleContextElement emptyElement = new StyleContextElement();
				body.Add(emptyElement);
			}

			// isContainer becomes true only when display is explicitly set to block; nothing here
			// resets it to false.
			if (boxStyle.DisplayGiven)
			{
				display = boxStyle.Display;
				Styling.DisplayKind block = Styling.DisplayKind.Block;
				if ((display.GetValueOrDefault() == block) && display.HasValue)
				{
					isContainer = true;
				}
			}
			BuildLines(area, styles);
		}
		// The top style stack level is popped whether or not the text area was visible.
		if (styles.StackList.LevelNumber > 0)
		{
			styles.ElementStackList.Pop(styles.StackList.LevelNumber, styles);
			styles.StackList.PopLevel(styles.StackList.LevelNumber);
			styles.StackList.LevelNumber--;
		}
		return area;
	}
}
}
