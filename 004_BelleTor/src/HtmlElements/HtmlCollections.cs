/*
 * Parses a select element's option and optgroup children and lays them out as a drop-down, a
 * multi-select list or a sized list box. The constructor has SelectContents read the children from
 * the tokenizer at once. Later, BuildLayoutElement styles a layout select box, adds default
 * padding and border, and calls LayoutOptions, which picks one of three layout routines from
 * SelectTag's Multiple and Size. Each routine builds the children's layout elements, measures the
 * widest, puts the chosen rows into the box's Lines and pushes widths down through SetLineWidths.
 * The list routine cuts the rows to a window of Size lines around the last selected entry,
 * trimming entries with helpers that replace an element's Lines in place.
 */
using System.Collections.Generic;
using Layout;
using App.Html.Styling;
using Units;
using Graphics.BelleTor;
using LayoutSelectElement = Layout.SelectElement;

namespace HtmlElements
{
	internal class SelectElement : HtmlLayoutNode
	{
		/// <summary>
		/// These values are compared both with a built layout element's Id and with a content
		/// node's HtmlTag.HashName, so the option and optgroup branches work only while both
		/// sources use them.
		/// </summary>
		private const int OptionHash = 423471123;
		private const int OptGroupHash = 506042859;

		/// <summary>
		/// Multiple, Size and Disabled from this tag decide which layout routine runs and whether
		/// rows count as enabled.
		/// </summary>
		private SelectTag _selectTag;
		/// <summary>
		/// Filled once in the constructor; LayoutOptions may append a default OptionBlock when it
		/// is empty.
		/// </summary>
		private SelectContents _contents;
		private bool _isContainer;

		internal SelectElement(SelectTag tag, ElementList2 stack, HtmlTokenizer visitor, StyleContext styleSheet)
			: base((ElementList2)null)
		{
			_selectTag = tag;
			// The same stack and tokenizer go to SelectContents, which consumes tokens up to the
			// select's end tag before the constructor returns.
			_contents = new SelectContents(visitor, stack, styleSheet);
			_contents.Parse();
		}

		internal override ElementList Contents
		{
			get { return _contents; }
		}

		internal override HtmlTagBase HtmlTag
		{
			get { return _selectTag; }
		}

		internal override bool IsContainer
		{
			get { return _isContainer; }
			set { _isContainer = value; }
		}

		/// <summary>
		/// An empty select gets one default OptionBlock, so every routine can rely on Contents[0].
		/// Multiple wins over Size; otherwise a Size above 1 (size="3") gives a list box, and Size
		/// 1 or below, including the default 1 or an explicit 0, gives a drop-down.
		/// </summary>
		private void LayoutOptions(BoxLayoutElement selectBox, StyleContext styleSheet)
		{
			if (Contents == null || Contents.Count == 0)
				_contents.Add(new OptionBlock());

			if (_selectTag.Multiple)
				LayoutMultiple(selectBox, styleSheet);
			else if (_selectTag.Size > 1)
				LayoutList(selectBox, styleSheet);
			else
				LayoutDropDown(selectBox, styleSheet);
		}

		/// <summary>
		/// Shows a single row: the last selected entry, else the first enabled one, else the first
		/// built entry. No entry counts as enabled while the select itself is disabled.
		/// </summary>
		private void LayoutDropDown(BoxLayoutElement selectBox, StyleContext styleSheet)
		{
			Length2 maxWidth = Length2.Zero;
			LayoutLine firstLine = null;
			LineList lines = null;
			LayoutLine selectedLine = null;
			LayoutLine enabledLine = null;

			for (int index = 0; index < Contents.Count; index++)
			{
				SetOptionSize(index, _selectTag.Size, selectBox);
				BoxLayoutElement option = (BoxLayoutElement)Contents[index].BuildLayoutElement(styleSheet, selectBox);
				if (option == null)
					continue;

				// Outer width is Width plus LeftWidth and RightWidth: entries of 40+2+2 and 60+2+2
				// give a maxWidth of 64.
				Length2 optionWidth = Length2.Add(Length2.Add(option.BoxStyles.Width.Value, option.BoxStyles.LeftWidth), option.BoxStyles.RightWidth);
				if (Length2.LessThan(maxWidth, optionWidth))
					maxWidth = optionWidth;

				if (firstLine == null)
					firstLine = new LayoutLine(option);

				// selectedLine is reassigned on every hit, so the last selected option wins, while
				// enabledLine keeps only the first enabled one.
				if (option.Id == OptionHash)
				{
					SelectableElement selectable = (SelectableElement)option;
					if (selectable.IsSelected)
						selectedLine = new LayoutLine(option);
					if (!selectable.IsDisabled && enabledLine == null && !_selectTag.Disabled)
						enabledLine = new LayoutLine(option);
				}
				else if (option.Id == OptGroupHash)
				{
					// An optgroup is judged by the first element on its first line, and it counts
					// as enabled only if the group itself is not disabled.
					LineList groupLines = option.Lines;
					if (groupLines != null)
					{
						SelectableElement firstOption = (SelectableElement)groupLines.Head.Line.Elements.Head.Element;
						if (firstOption != null)
						{
							if (firstOption.IsSelected)
								selectedLine = new LayoutLine(option);
							if (!firstOption.IsDisabled && enabledLine == null && !((FormControlElement)option).IsDisabled)
								enabledLine = new LayoutLine(option);
						}
					}
				}
			}

			if (selectedLine != null)
				lines = new LineList(selectedLine);
			else if (enabledLine != null)
				lines = new LineList(enabledLine);
			else if (firstLine != null)
				lines = new LineList(firstLine);

			// This check runs after the line is chosen, so the border color depends only on the
			// row the closed box displays.
			if (IsFirstElementDisabled(lines.Head.Line))
				ApplyDisabledBorder(selectBox);

			selectBox.Lines = lines;
			// A width from the styles is kept, and maxWidth switches to the box's own outer width,
			// so rows fit the box instead of the widest entry.
			if (!selectBox.BoxStyles.Width.HasValue)
			{
				selectBox.BoxStyles.Width = maxWidth;
				selectBox.BoxStyles.WidthMetricType = LengthUnit.Points;
			}
			else
			{
				maxWidth = Length2.Add(Length2.Add(selectBox.BoxStyles.Width.Value, selectBox.BoxStyles.LeftWidth), selectBox.BoxStyles.RightWidth);
			}
			SetLineWidths(selectBox.Lines, maxWidth);
		}

		/// <summary>
		/// Looks only at the line's first element. An optgroup counts as disabled if the group is
		/// disabled or the first element of its first line is; any other element id gives false.
		/// </summary>
		private bool IsFirstElementDisabled(LayoutLine line)
		{
			bool disabled = false;
			BoxLayoutElement element = (BoxLayoutElement)line.Elements.Head.Element;
			switch (element.Id)
			{
				case OptionHash:
					if (((SelectableElement)element).IsDisabled)
						disabled = true;
					break;
				case OptGroupHash:
					if (((FormControlElement)element).IsDisabled)
						disabled = true;
					else if (((SelectableElement)element.Lines.Head.Line.Elements.Head.Element).IsDisabled)
						disabled = true;
					break;
			}
			return disabled;
		}

		private void ApplyDisabledBorder(BoxLayoutElement selectBox)
		{
			selectBox.BoxStyles.Border.LeftColor = Color2.ParseColor("#BFBFBF");
			selectBox.BoxStyles.Border.RightColor = Color2.ParseColor("#BFBFBF");
			selectBox.BoxStyles.Border.TopColor = Color2.ParseColor("#BFBFBF");
			selectBox.BoxStyles.Border.BottomColor = Color2.ParseColor("#BFBFBF");
		}

		/// <summary>
		/// Rows are appended while the running line total is below Size, but every entry is still
		/// built and measured, so the box fits the widest entry even among rows not shown. For
		/// example, with Size 4 and five options that each report one line, four rows are kept and
		/// the fifth only affects width. Unlike the drop-down, this uses the bare Width without
		/// left and right widths, and the box width is always overwritten.
		/// </summary>
		private void LayoutMultiple(BoxLayoutElement selectBox, StyleContext styleSheet)
		{
			Length2? textIndent = ((TextStyle)selectBox.Styles).TextIndent;
			int lineCount = 0;
			Length2 maxWidth = Length2.Zero;
			Length2 width = Length2.Zero;
			LayoutLine line = null;
			LineList lines = null;
			int remaining = _selectTag.Size;

			// Contents[0] exists here because LayoutOptions adds a default option to an empty
			// select.
			SetOptionSize(0, remaining, selectBox);
			BoxLayoutElement option = (BoxLayoutElement)Contents[0].BuildLayoutElement(styleSheet, selectBox);
			if (option != null)
			{
				line = new LayoutLine(option);
				line.IsContainBlockElement = true;
				lines = new LineList(line);
				lineCount += option.Lines.LineCount;
				// Remaining tells later optgroups how many lines are left; it is Size less the
				// running line total.
				remaining -= lineCount;
				width = option.BoxStyles.Width.Value;
				if (Length2.LessThan(maxWidth, width))
					maxWidth = width;
			}

			for (int index = 1; index < Contents.Count; index++)
			{
				SetOptionSize(index, remaining, selectBox);
				option = (BoxLayoutElement)Contents[index].BuildLayoutElement(styleSheet, selectBox);
				if (option != null)
				{
					width = option.BoxStyles.Width.Value;
					if (Length2.LessThan(maxWidth, width))
						maxWidth = width;

					// Once the total reaches Size, later entries are still built, and remaining
					// drops to zero or below for any optgroup that follows.
					if (lineCount < _selectTag.Size)
					{
						line = new LayoutLine(option);
						lineCount += option.Lines.LineCount;
						line.IsContainBlockElement = true;
						if (lines == null)
							lines = new LineList(line);
						else
							lines.AppendLine(line);
					}
					remaining = _selectTag.Size - lineCount;
				}
			}

			// The select's text indent is applied to the first row only.
			if (lines != null && textIndent.HasValue)
				lines.Head.Line.Indent = textIndent.Value;

			selectBox.Lines = lines;
			selectBox.BoxStyles.Width = maxWidth;
			selectBox.BoxStyles.WidthMetricType = LengthUnit.Points;
			SetLineWidths(selectBox.Lines, maxWidth);
		}

		/// <summary>
		/// Builds every entry, records whether it holds a selection, and sets the box width to the
		/// widest bare entry width. If all lines fit in Size, every entry becomes a row; otherwise
		/// GetVisibleLines picks a window of Size lines.
		/// </summary>
		private void LayoutList(BoxLayoutElement selectBox, StyleContext styleSheet)
		{
			Length2 maxWidth = Length2.Zero;
			Length2 width = Length2.Zero;
			List<LineInfo> infos = new List<LineInfo>();

			for (int index = 0; index < Contents.Count; index++)
			{
				SetOptionSize(index, _selectTag.Size, selectBox);
				bool hasSelected = false;
				BoxLayoutElement option = (BoxLayoutElement)Contents[index].BuildLayoutElement(styleSheet, selectBox);
				if (option == null)
					continue;
				width = option.BoxStyles.Width.Value;
				if (Length2.LessThan(maxWidth, width))
					maxWidth = width;

				if (option.Id == OptionHash)
					hasSelected = ((SelectableElement)option).IsSelected;
				else if (option.Id == OptGroupHash)
					hasSelected = ((FormControlElement)option).HasSelected;

				// LineInfo keeps the built element itself, so later trimming changes the same
				// object the box shows.
				infos.Add(new LineInfo(option, hasSelected));
			}

			selectBox.BoxStyles.Width = maxWidth;
			selectBox.BoxStyles.WidthMetricType = LengthUnit.Points;

			// For example, infos reporting 1, 3 and 1 lines give 5; with Size 4 the window path
			// runs.
			int totalLines = CountLines(infos);
			if (totalLines <= _selectTag.Size)
			{
				LayoutLine line = new LayoutLine(infos[0].Element);
				LineList lines = new LineList(line);
				for (int index = 1; index < infos.Count; index++)
				{
					line = new LayoutLine(infos[index].Element);
					lines.AppendLine(line);
				}
				selectBox.Lines = lines;
			}
			else
			{
				selectBox.Lines = GetVisibleLines(infos, totalLines);
			}
			SetLineWidths(selectBox.Lines, maxWidth);
		}

		/// <summary>
		/// Anchors on the last entry that holds a selection. With no selection, or with a selected
		/// option first, the window starts at the top. A selected entry exactly Size lines tall is
		/// shown alone, and a taller one shows its last Size lines. In other cases lines are taken
		/// before or after the selected entry to fill the window.
		/// </summary>
		private LineList GetVisibleLines(List<LineInfo> infos, int totalLines)
		{
			int size = _selectTag.Size;
			LineList lines = null;
			int selectedIndex = FindSelectedIndex(infos);

			if (selectedIndex == -1 || (selectedIndex == 0 && infos[0].Element.Id == OptionHash))
			{
				lines = TakeLinesFrom(infos, 0, 0);
			}
			else
			{
				int selectedLines = infos[selectedIndex].LineCount;
				if (selectedLines == size)
				{
					lines = new LineList(new LayoutLine(infos[selectedIndex].Element));
				}
				else if (selectedLines > size)
				{
					// Keeps only the last Size lines of the selected entry and leaves its row
					// backgrounds untouched.
					lines = new LineList(new LayoutLine(TakeTrailingLines(infos[selectedIndex].Element, size, false)));
				}
				else if (selectedIndex + 1 == infos.Count)
				{
					// When the selected entry is last, earlier entries are prepended until Size is
					// met, and the entry that would overflow keeps only its trailing lines, with
					// default option backgrounds cleared. For example, Size 5 with counts 3, 2, 1,
					// 1 and the last one selected: 1+1+2 = 4, then the first entry gives only its
					// last line.
					lines = new LineList(new LayoutLine(infos[selectedIndex].Element));
					int count = selectedLines;
					for (int index = selectedIndex - 1; index > -1; index--)
					{
						int lineCount = infos[index].LineCount;
						if (count + lineCount < size)
						{
							count += lineCount;
							lines.PrependLine(new LayoutLine(infos[index].Element));
						}
						else if (count + lineCount == size)
						{
							lines.PrependLine(new LayoutLine(infos[index].Element));
							break;
						}
						else
						{
							BoxLayoutElement trimmed = TakeTrailingLines(infos[index].Element, size - count, true);
							lines.PrependLine(new LayoutLine(trimmed));
							break;
						}
					}
				}
				else if (selectedIndex == 0)
				{
					// Index 0 gets here only when it is not an option, because a selected option
					// at 0 takes the top branch. The window starts at the group's selected row and
					// moves up when too few lines follow it: with totalLines 10, Size 4 and
					// selected row 8, only 2 lines follow, so the start moves back 2 to row 6.
					int startLine = FindSelectedLine(infos[0].Element.Lines);
					if (totalLines - startLine < size)
					{
						int missing = size - (totalLines - startLine);
						startLine -= missing;
					}
					lines = TakeLinesFrom(infos, startLine, selectedIndex);
				}
				else
				{
					// FindStartLine may move selectedIndex to an earlier entry through ref, and
					// TakeLinesFrom then starts from that entry.
					int startLine = FindStartLine(totalLines, ref selectedIndex, size, infos);
					lines = TakeLinesFrom(infos, startLine, selectedIndex);
				}
			}
			return lines;
		}

		/// <summary>
		/// Starts from entry startIndex with its first startLine lines cut off, then appends later
		/// entries until the count reaches Size. Options are appended whole. An optgroup that would
		/// overflow keeps only its leading lines and ends the loop: with Size 4, a first entry left
		/// with 2 lines and an option adding 1, a 3-line optgroup keeps 1 line.
		/// </summary>
		private LineList TakeLinesFrom(List<LineInfo> infos, int startLine, int startIndex)
		{
			BoxLayoutElement first = SkipLines(startLine, infos[startIndex].Element);
			LayoutLine line = new LayoutLine(first);
			LineList lines = new LineList(line);
			int count = first.Lines.LineCount;
			int size = _selectTag.Size;
			bool canAdd = true;

			for (int index = startIndex + 1; index < infos.Count && count < size && canAdd; index++)
			{
				BoxLayoutElement element = infos[index].Element;
				if (element.Id == OptionHash)
				{
					line = new LayoutLine(element);
					lines.AppendLine(line);
				}
				else if (element.Id == OptGroupHash)
				{
					// The fit test uses the recorded LineCount, so a group that lands exactly on
					// Size is taken whole.
					if (count + infos[index].LineCount <= size)
					{
						line = new LayoutLine(element);
					}
					else
					{
						line = new LayoutLine(TakeLeadingLines(element, size - count));
						canAdd = false;
					}
					lines.AppendLine(line);
				}
				count += infos[index].LineCount;
			}
			return lines;
		}

		/// <summary>
		/// linesBefore starts as the absolute position of the selected row: the lines of all
		/// earlier entries plus the row's place inside its own entry. While fewer than Size lines
		/// follow it, the method returns 0 when the whole entry, or the previous entry plus
		/// everything after it, fills exactly Size. Otherwise it steps index back one entry, and
		/// stepping past entry 0 restores index and stops. The final value is Size less the lines
		/// counted from linesBefore to the end.
		/// </summary>
		private int FindStartLine(int totalLines, ref int index, int size, List<LineInfo> infos)
		{
			int selectedLine = FindSelectedLine(infos[index].Element.Lines);
			int linesBefore = selectedLine;
			for (int i = 0; i < index; i++)
				linesBefore += infos[i].LineCount;

			while (totalLines - linesBefore < size)
			{
				if (totalLines - linesBefore + selectedLine == size)
					return 0;

				if (totalLines - linesBefore + selectedLine < size)
				{
					linesBefore -= selectedLine;
					index = index - 1;
					if (index < 0)
					{
						index = index + 1;
						break;
					}
					int needed = size - (totalLines - linesBefore);
					if (infos[index].LineCount == needed)
						return 0;
					linesBefore -= infos[index].LineCount;
					selectedLine = 0;
				}
				else
				{
					break;
				}
			}
			selectedLine = size - (totalLines - linesBefore);
			return selectedLine;
		}

		/// <summary>
		/// Replaces the element's Lines in place with the rows from position startLine onward, so
		/// later reads of this element see only the trimmed rows.
		/// </summary>
		private BoxLayoutElement SkipLines(int startLine, BoxLayoutElement element)
		{
			LineNode node = element.Lines.GetNodeAt(startLine);
			LineList lines = new LineList(node.Line);
			for (node = node.Next; node != null; node = node.Next)
				lines.AppendLine(node.Line);
			element.Lines = lines;
			return element;
		}

		/// <summary>
		/// Keeps the first count rows in place. The head row is always kept, so a count of 0 or 1
		/// leaves exactly one row.
		/// </summary>
		private BoxLayoutElement TakeLeadingLines(BoxLayoutElement element, int count)
		{
			LineNode node = element.Lines.Head;
			LineList lines = new LineList(node.Line);
			int taken = 1;
			for (node = node.Next; node != null && taken < count; node = node.Next)
			{
				lines.AppendLine(node.Line);
				taken++;
			}
			element.Lines = lines;
			return element;
		}

		/// <summary>
		/// Keeps the last count rows in place. The clear flag goes to every kept row, so only rows
		/// trimmed from an entry before the selection lose default backgrounds.
		/// </summary>
		private BoxLayoutElement TakeTrailingLines(BoxLayoutElement element, int count, bool clearDefaultBackground)
		{
			LineList oldLines = element.Lines;
			// count stays below LineCount for both callers: it is Size when the selected entry is
			// taller, or the shortfall left after smaller entries were prepended.
			LineNode node = oldLines.GetNodeAt(oldLines.LineCount - count);
			ClearDefaultBackground(node.Line.Elements.Head.Element, clearDefaultBackground);
			LineList lines = new LineList(node.Line);
			for (node = node.Next; node != null; node = node.Next)
			{
				ClearDefaultBackground(node.Line.Elements.Head.Element, clearDefaultBackground);
				lines.AppendLine(node.Line);
			}
			element.Lines = lines;
			return element;
		}

		/// <summary>
		/// Only option rows whose background came from a default attribute are reset; styled
		/// backgrounds and optgroup rows keep theirs.
		/// </summary>
		private void ClearDefaultBackground(LayoutElement element, bool clear)
		{
			if (clear && element.Id == OptionHash && element.BoxStyles.Background.DefaultColorAttribute)
			{
				element.BoxStyles.Background.Color = null;
				element.BoxStyles.Background.ColorApplied = false;
			}
		}

		private int CountLines(List<LineInfo> infos)
		{
			int count = 0;
			foreach (LineInfo info in infos)
				count += info.LineCount;
			return count;
		}

		/// <summary>
		/// Scans every entry, so the last flagged one wins; -1 means none.
		/// </summary>
		private int FindSelectedIndex(List<LineInfo> infos)
		{
			int selectedIndex = -1;
			int index = 0;
			foreach (LineInfo info in infos)
			{
				if (info.HasSelected)
					selectedIndex = index;
				index++;
			}
			return selectedIndex;
		}

		/// <summary>
		/// Returns the index of the last selected option row; 0 covers both a selected first row
		/// and no selection at all.
		/// </summary>
		private int FindSelectedLine(LineList lines)
		{
			int selectedLine = 0;
			int lineIndex = 0;
			for (LineNode node = lines.Head; node != null; node = node.Next)
			{
				LayoutElement element = node.Line.Elements.Head.Element;
				if (element.Id == OptionHash && ((SelectableElement)element).IsSelected && selectedLine < lineIndex)
					selectedLine = lineIndex;
				lineIndex++;
			}
			return selectedLine;
		}

		/// <summary>
		/// Copies Multiple and Size onto the content node before it is built. Options always get
		/// the select's Size, and so does an optgroup in a single select. An optgroup in a
		/// multi-select gets the size argument, except that with no size attribute and a box height
		/// set it gets int.MaxValue.
		/// </summary>
		private void SetOptionSize(int index, int size, LayoutElement selectBox)
		{
			int hashName = Contents[index].HtmlTag.HashName;
			if (hashName == OptionHash)
			{
				OptionBlock option = (OptionBlock)Contents[index];
				option.MultipleValue = _selectTag.Multiple;
				option.Size = _selectTag.Size;
			}
			else if (hashName == OptGroupHash)
			{
				OptGroupElement group = (OptGroupElement)Contents[index];
				group.MultipleValue = _selectTag.Multiple;
				if (!_selectTag.Multiple)
					group.Size = _selectTag.Size;
				else if (_selectTag.SizeGiven)
					group.Size = size;
				else if (selectBox.BoxStyles.Height.HasValue)
					group.Size = int.MaxValue;
				else
					group.Size = size;
			}
		}

		/// <summary>
		/// Sets each row's first element to the given outer width less its own left and right
		/// widths, and recurses into optgroups with the group's inner width. With width 64 and a
		/// group of 2 and 2, the group gets 60, and its rows of 1 and 1 get 58.
		/// </summary>
		private void SetLineWidths(LineList lines, Length2 width)
		{
			for (LineNode node = lines.Head; node != null; node = node.Next)
			{
				ElementNode elementNode = node.Line.Elements.Head;
				BoxStyle boxStyle = elementNode.Element.BoxStyles;
				boxStyle.Width = Length2.Subtract(Length2.Subtract(width, boxStyle.LeftWidth), boxStyle.RightWidth);
				if (elementNode.Element.Id == OptGroupHash)
					SetLineWidths(((BoxLayoutElement)elementNode.Element).Lines, boxStyle.Width.Value);
				boxStyle.WidthMetricType = LengthUnit.Points;
			}
		}

		/// <summary>
		/// Fills in padding and border the styles left unset. Padding given on only some sides gets
		/// 0.75 on the rest, and no padding at all gets the full default rule. A border is added
		/// only when none was given, and it is flagged IsDefaultStyle.
		/// </summary>
		private void ApplyDefaultBoxStyles(LayoutSelectElement selectBox)
		{
			if (selectBox.BoxStyles.PaddingGiven)
			{
				if (!selectBox.BoxStyles.Padding.LeftGiven)
					selectBox.BoxStyles.Padding.Left = Length2.FromSingle(0.75f);
				if (!selectBox.BoxStyles.Padding.RightGiven)
					selectBox.BoxStyles.Padding.Right = Length2.FromSingle(0.75f);
				if (!selectBox.BoxStyles.Padding.TopGiven)
					selectBox.BoxStyles.Padding.Top = Length2.FromSingle(0.75f);
				if (!selectBox.BoxStyles.Padding.BottomGiven)
					selectBox.BoxStyles.Padding.Bottom = Length2.FromSingle(0.75f);
			}
			else
			{
				BoxSpacing padding = new BoxSpacing();
				padding.ApplyProperties(CreateDefaultPadding().Array);
				selectBox.BoxStyles.Padding = padding;
				selectBox.BoxStyles.PaddingGiven = true;
			}

			if (!selectBox.BoxStyles.BorderGiven)
			{
				CssBorder border = new CssBorder();
				Length2 borderWidth = Length2.FromSingle(0.75f);
				string borderColor = "#707070";
				border.ApplyStyleEntries(CreateDefaultBorder(borderWidth, borderColor).ArrayValues);
				border.IsDefaultStyle = true;
				selectBox.BoxStyles.Border = border;
				selectBox.BoxStyles.BorderGiven = true;
			}
		}

		/// <summary>
		/// All four entries share one MetricLength instance of 0.75 points.
		/// </summary>
		private PaddingArrayRule CreateDefaultPadding()
		{
			PaddingArrayRule rule = new PaddingArrayRule();
			MetricLength length = new MetricLength(Length2.FromSingle(0.75f));
			length.MetricType = LengthUnit.Points;
			rule.Array[0] = new HashedStyleEntry<MetricLength>(136794, length);
			rule.Array[1] = new HashedStyleEntry<MetricLength>(426354259, length);
			rule.Array[2] = new HashedStyleEntry<MetricLength>(7021096, length);
			rule.Array[3] = new HashedStyleEntry<MetricLength>(448574430, length);
			return rule;
		}

		/// <summary>
		/// Fills twelve slots with four repeats of a style, width and color entry; each kind shares
		/// one value object, the style is Inset and the width is in points.
		/// </summary>
		private BorderDeclaration CreateDefaultBorder(Length2 width, string color)
		{
			BorderDeclaration border = new BorderDeclaration();
			BorderStyleValue borderStyle = new BorderStyleValue(BorderStyleKind.Inset);
			BorderColorValue borderColor = new BorderColorValue(color);
			BorderWidthValue borderWidth = new BorderWidthValue(width);
			borderWidth.MetricType = LengthUnit.Points;
			border.ArrayValues[0] = new HashedStyleEntry<BorderValueBase>(548864878, borderStyle);
			border.ArrayValues[1] = new HashedStyleEntry<BorderValueBase>(663309508, borderWidth);
			border.ArrayValues[2] = new HashedStyleEntry<BorderValueBase>(83960424, borderColor);
			border.ArrayValues[3] = new HashedStyleEntry<BorderValueBase>(1274012590, borderStyle);
			border.ArrayValues[4] = new HashedStyleEntry<BorderValueBase>(789921929, borderWidth);
			border.ArrayValues[5] = new HashedStyleEntry<BorderValueBase>(704614712, borderColor);
			border.ArrayValues[6] = new HashedStyleEntry<BorderValueBase>(1304279675, borderStyle);
			border.ArrayValues[7] = new HashedStyleEntry<BorderValueBase>(1930785673, borderWidth);
			border.ArrayValues[8] = new HashedStyleEntry<BorderValueBase>(1235296202, borderColor);
			border.ArrayValues[9] = new HashedStyleEntry<BorderValueBase>(758017896, borderStyle);
			border.ArrayValues[10] = new HashedStyleEntry<BorderValueBase>(1656587748, borderWidth);
			border.ArrayValues[11] = new HashedStyleEntry<BorderValueBase>(10890914, borderColor);
			return border;
		}

		/// <summary>
		/// Display none returns null with LevelAdded cleared and no option layout; an inline
		/// display resolves units in inline mode.
		/// </summary>
		internal override LayoutElement BuildLayoutElement(StyleContext styleSheet, LayoutElement parentElement)
		{
			LayoutSelectElement selectBox = new LayoutSelectElement();

			styleSheet.PushElement(HtmlTag);
			styleSheet.ApplyStyles(selectBox);
			TextStyle textStyle = (TextStyle)selectBox.Styles;
			selectBox.BoxStyles.Border.TextColor = textStyle.TextColor;
			styleSheet.ApplyBoxStyles(selectBox);
			selectBox.Attributes = HtmlTag.Attributes;

			bool addElement = true;
			bool setInlineDisplay = false;

			if (selectBox.BoxStyles.Display != null)
			{
				switch (selectBox.BoxStyles.Display)
				{
					case DisplayKind.None:
						selectBox = null;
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
				selectBox.ParentLayoutElement = parentElement;
				// The layout box gets the tag's effective Size, which is 4 or 1 when no size
				// attribute was given.
				selectBox.Size = _selectTag.Size;
				selectBox.IsDisabled = _selectTag.Disabled;

				StyleResolver.AdjustFontSize(selectBox);
				StyleResolver.UpdateLineHeight(selectBox, styleSheet);
				UnitResolver.ResolveAllUnits(textStyle, selectBox.BoxStyles, setInlineDisplay);

				if (selectBox.BoxStyles.Background.IsOwnStyle && selectBox.BoxStyles.Background.ImageUrl != null)
				{
					selectBox.BackgroundImageResource = ImageCache.LoadImage(styleSheet,
						selectBox.BoxStyles.Background.ImageUrl, styleSheet.BaseHtmlPath);
				}

				// The option layout reads the box styles, so the defaults are put in first.
				ApplyDefaultBoxStyles(selectBox);
				LayoutOptions(selectBox, styleSheet);
			}

			// Runs whether or not the element was dropped, and closes the open style level for
			// this element.
			if (styleSheet.StackList.LevelNumber > 0)
			{
				styleSheet.ElementStackList.Pop(styleSheet.StackList.LevelNumber, styleSheet);
				styleSheet.StackList.PopLevel(styleSheet.StackList.LevelNumber);
				styleSheet.StackList.LevelNumber--;
			}

			return selectBox;
		}
	}

	/// <summary>
	/// Reads a select's children from the tokenizer into option and optgroup entries.
	/// </summary>
	internal class SelectContents : ElementList
	{
		private const int OptionHash = 423471123;
		private const int OptGroupHash = 506042859;
		private const int SelectHash = 86147604;

		private StyleContext _styleSheet;
		private ElementList2 _stack;

		internal SelectContents(HtmlTokenizer visitor, ElementList2 stack, StyleContext styleSheet)
			: base(visitor, stack, styleSheet)
		{
			_styleSheet = styleSheet;
			_stack = stack;
		}

		private void AddOption(OptionTag tag)
		{
			Add(new OptionBlock(tag, _stack, Parser, _styleSheet));
		}

		private void AddOptGroup(OptGroupTag tag)
		{
			Add(new OptGroupElement(tag, _stack, Parser, _styleSheet));
		}

		/// <summary>
		/// A nested select start tag is left for the enclosing content (the parser goes back to
		/// it), and a tag without content (line break, rule, image) is added here; true for both.
		/// </summary>
		private bool HandleSpecialTag(int tagName, int position)
		{
			if (tagName == SelectHash)
			{
				Parser.SetPosition(position);
				return true;
			}
			if (tagName == Hash("br") || tagName == Hash("hr") || tagName == Hash("img"))
			{
				HandleTag(tagName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stops at the select's end tag, at a nested select start tag, or at two other closing-tag
		/// ids. Other closing tags go to HandleEndTag, except one id that is handled as a start
		/// tag. Text directly inside the select is skipped.
		/// </summary>
		protected internal override void Parse()
		{
			while (!Parser.IsEmpty)
			{
				// Saved before ReadNextToken so a rewind lands on the nested select's start tag.
				int position = Parser.Position;
				Parser.ReadNextToken();
				if (Parser.StartTag)
				{
					if (!HandleSpecialTag(Parser.TagName, position))
						HandleStartTag(Parser.TagName);
					else if (Parser.TagName == SelectHash)
						return;
				}
				else
				{
					if (Parser.TagClosed)
					{
						switch (Parser.TagName)
						{
							case SelectHash:
								// Consumes the rest of the end tag so the enclosing parser resumes
								// after it.
								Parser.SkipToTagClose();
								return;
							case 1977:
								HandleStartTag(Parser.TagName);
								continue;
							case 3418:
							case 11228793:
								return;
							default:
								HandleEndTag(Parser.TagName);
								continue;
						}
					}
					// Loose text between options is dropped rather than added as content.
					if (Parser.TextContent)
						Parser.SkipText();
				}
			}
		}

		/// <summary>
		/// Option and optgroup start tags become OptionBlock and OptGroupElement entries, built
		/// from a tag read at the parser's position; any other start tag goes to the base handler.
		/// </summary>
		protected internal override void HandleStartTag(int tagName)
		{
			if (tagName == OptionHash)
			{
				AddOption(new OptionTag(Parser, _styleSheet));
				return;
			}
			if (tagName == OptGroupHash)
			{
				AddOptGroup(new OptGroupTag(Parser, _styleSheet));
				return;
			}
			base.HandleStartTag(tagName);
		}
	}

	/// <summary>
	/// The first id, class, style and size win; disabled and multiple are set by their presence,
	/// and any other attribute goes to ReadAttribute.
	/// </summary>
	internal class SelectTag : HtmlTagBase
	{
		private bool _disabled;
		private bool _multiple;
		/// <summary>
		/// int.MinValue marks size as absent, and both SizeGiven and the Size default rely on it.
		/// </summary>
		private int _size = int.MinValue;

		internal SelectTag(HtmlTokenizer scanner, StyleContext styleSheet)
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
					case 956344229: // disabled
						_disabled = true;
						break;
					case 2163680: // size
						if (_size == int.MinValue)
							_size = scanner.ReadIntegerAttribute();
						break;
					case 258710679: // multiple
						_multiple = true;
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
			// Equals SelectContents.SelectHash, the id that parser stops on.
			get { return 86147604; }
		}

		internal override string Name
		{
			get { return "select"; }
		}

		/// <summary>
		/// Without a size attribute, a multi-select defaults to 4 rows and any other select to 1; a
		/// given value, even 0 or negative, is returned unchanged.
		/// </summary>
		internal int Size
		{
			get
			{
				if (_size == int.MinValue)
					return _multiple ? 4 : 1;
				return _size;
			}
		}

		/// <summary>
		/// Lets SetOptionSize tell an explicit size from the default one.
		/// </summary>
		internal bool SizeGiven
		{
			get { return _size != int.MinValue; }
		}

		internal bool Disabled
		{
			get { return _disabled; }
		}

		internal bool Multiple
		{
			get { return _multiple; }
		}
	}
}
