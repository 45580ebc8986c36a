using App.Tables;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;
using Units;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The content, size, border and drawing of a table cell.
	/// </summary>
	internal partial class TableCell
	{
		private string text;
		private PageElement element;
		private TableRow row;
		private CellTextStyle textStyle;
		private CellBorder border;
		private CellPadding padding;
		private TextLayout2 lines;
		private int endLine;
		private float requiredHeight;
		private float splittedHeight;
		private BorderLine top;
		private BorderLine left;
		private BorderLine right;
		private BorderLine bottom;

		internal string Text
		{
			get { return text; }
		}

		internal PageElement Element
		{
			get { return element; }
		}

		/// <summary>
		/// The row that holds the cell; CellCollection.Add sets it.
		/// </summary>
		internal TableRow Row
		{
			get { return row; }
			set { row = value; }
		}

		internal CellTextStyle TextStyle
		{
			get { return textStyle; }
		}

		internal CellBorder _Border
		{
			get { return border; }
		}

		internal CellPadding _Padding
		{
			get { return padding; }
		}

		/// <summary>
		/// The text laid out in lines at the cell's inner width, or null for a cell without text.
		/// </summary>
		internal TextLayout2 Lines
		{
			get { return lines; }
		}

		/// <summary>
		/// The line after the last one shown in the current part of a split cell.
		/// </summary>
		internal int EndLine
		{
			get { return endLine; }
			set { endLine = value; }
		}

		/// <summary>
		/// The height the cell's whole content needs, padding included (set by CalculateHeight).
		/// </summary>
		internal float RequiredHeight
		{
			get { return requiredHeight; }
		}

		/// <summary>
		/// The height of the part that the last SplitCell kept, padding included.
		/// </summary>
		internal float SplittedHeight
		{
			get { return splittedHeight; }
		}

		internal BorderLine Top
		{
			get { return top; }
		}

		internal BorderLine Left
		{
			get { return left; }
		}

		internal BorderLine Right
		{
			get { return right; }
		}

		internal BorderLine Bottom
		{
			get { return bottom; }
		}

		private TableLayout Table
		{
			get { return row.Table2Data; }
		}

		/// <summary>
		/// The resolved style at the cell's head slot, built if the table dropped its cache.
		/// </summary>
		private CellStyle Style
		{
			get
			{
				Table.EnsureCellStyles();
				return Table.CellStyles[HeadX, HeadY];
			}
		}

		private float Padding
		{
			get { return Style.Padding.Value ?? 0f; }
		}

		/// <summary>
		/// Called once the cell is placed: its column is its head column, and its lines are laid
		/// out again when next needed.
		/// </summary>
		internal void UpdateLayout()
		{
			columnIndex = headX;
			lines = null;
			startLine = 0;
			endLine = 0;
		}

		/// <summary>
		/// The height the cell needs. With wholeContent, all of its content counts; otherwise only
		/// what is left from StartLine on, once part of it was shown on an earlier page.
		/// </summary>
		internal float CalculateHeight(bool wholeContent)
		{
			float pad = Padding * 2f;
			float height = pad;
			if (text != null)
			{
				TextLayout2 layout = GetLines();
				height += layout.GetRequiredHeight(0f);
				requiredHeight = height;
				if (!wholeContent && startLine > 0)
				{
					height = startLine < layout.Count ? pad + layout.GetRequiredHeight(0f) - layout[startLine].YOffset : pad;
				}
			}
			else if (element != null)
			{
				height += GetElementHeight();
				requiredHeight = height;
			}
			else
			{
				requiredHeight = height;
			}
			return height;
		}

		/// <summary>
		/// Keeps the lines from StartLine on that fit into splitHeight (at most height) and
		/// returns the height of that part.
		/// </summary>
		internal float SplitCell(float splitHeight, float height, bool first)
		{
			bool fits = true;
			return Split(splitHeight < height ? splitHeight : height, ref fits);
		}

		/// <summary>
		/// Keeps the lines from StartLine on that fit below usedHeight in height; fits is false when
		/// not even one line fits there.
		/// </summary>
		internal float SplitCell(float usedHeight, float height, bool first, ref bool fits)
		{
			return Split(height - usedHeight, ref fits);
		}

		private float Split(float available, ref bool fits)
		{
			TextLayout2 layout = GetLines();
			float pad = Padding * 2f;
			int count = layout.GetLineCount(startLine, available - pad);
			if (count == 0 && startLine < layout.Count)
			{
				fits = false;
			}
			endLine = startLine + count;
			float top = startLine < layout.Count ? layout[startLine].YOffset : 0f;
			splittedHeight = pad + (count == 0 ? 0f : layout[endLine - 1].YOffset + layout.LastLineLeading - top);
			return splittedHeight;
		}

		/// <summary>
		/// The table styles of a splittable cell are cloned into the style layer overflow, so
		/// that the continued part keeps them.
		/// </summary>
		internal void CloneStyles(TableLayout table, int overflow)
		{
			textStyle = textStyle == null ? null : textStyle.Clone();
			border = border == null ? null : border.Clone(table);
			padding = padding == null ? null : padding.Clone(table);
			overFlowCount = overflow;
		}

		internal TableCell Clone(TableRow newRow, TableLayout table)
		{
			TableCell cell = (TableCell)MemberwiseClone();
			cell.row = newRow;
			cell.lines = null;
			cell.textStyle = textStyle == null ? null : textStyle.Clone();
			cell.border = border == null ? null : border.Clone(table);
			cell.padding = padding == null ? null : padding.Clone(table);
			return cell;
		}

		/// <summary>
		/// Works out the four border lines of the cell at the cursor and moves the cursor past it.
		/// </summary>
		internal void LayoutBorder(TableCursor2 cursor, int column, int? maxHeadY)
		{
			float x = cursor.CurrentX;
			float y = cursor.CurrentY;
			float width = GetWidth(cursor);
			float height = GetHeight(cursor, maxHeadY);
			CellBorder style = Style.Border;
			left = Line(x, y, x, y + height, style.Left);
			right = Line(x + width, y, x + width, y + height, style.Right);
			top = Line(x, y, x + width, y, style.Top);
			bottom = Line(x, y + height, x + width, y + height, style.Bottom);
			Advance(cursor, column, width);
		}

		/// <summary>
		/// Draws the border as one rectangle, all four sides being alike.
		/// </summary>
		internal void DrawUniformBorder(TableCursor2 cursor, int column, int? maxHeadY)
		{
			float width = GetWidth(cursor);
			float height = GetHeight(cursor, maxHeadY);
			BorderSide side = Style.Border.Top;
			float lineWidth = side.Width ?? 0f;
			if (lineWidth > 0f && side.Color != null)
			{
				ContentWriter writer = cursor.Writer;
				SetStroke(writer, lineWidth, side.Color, side.LineStyle);
				writer.Write_re(cursor.CurrentX, cursor.CurrentY, width, height);
				writer.Write_S();
			}
			Advance(cursor, column, width);
		}

		/// <summary>
		/// Draws each side of the border on its own, with its own width, colour and style.
		/// </summary>
		internal void DrawMixedBorder(TableCursor2 cursor, int column, int? maxHeadY)
		{
			float x = cursor.CurrentX;
			float y = cursor.CurrentY;
			float width = GetWidth(cursor);
			float height = GetHeight(cursor, maxHeadY);
			CellBorder style = Style.Border;
			ContentWriter writer = cursor.Writer;
			DrawSide(writer, x, y, x + width, y, style.Top);
			DrawSide(writer, x + width, y, x + width, y + height, style.Right);
			DrawSide(writer, x, y + height, x + width, y + height, style.Bottom);
			DrawSide(writer, x, y, x, y + height, style.Left);
			Advance(cursor, column, width);
		}

		/// <summary>
		/// Draws the background and the content (the current part of the text, or the element)
		/// and moves the cursor past the cell.
		/// </summary>
		internal void DrawContent(TableCursor2 cursor, int column)
		{
			float width = GetWidth(cursor);
			float height = GetHeight(cursor, null);
			CellTextStyle style = Style.TextStyle;
			ContentWriter writer = cursor.Writer;
			float x = cursor.CurrentX;
			float y = cursor.CurrentY;
			if (style.BackgroundColor != null)
			{
				writer.SetFillColor(style.BackgroundColor);
				writer.Write_re(x, y, width, height);
				writer.Write_f();
			}
			float pad = Padding;
			if (text != null)
			{
				TextLayout2 layout = GetLines();
				int first = startLine;
				int count = (splitted ? endLine : layout.Count) - first;
				if (count > 0)
				{
					float top = layout[first].YOffset;
					float textHeight = layout[first + count - 1].YOffset + layout.LastLineLeading - top;
					float textY = y + pad - top;
					VerticalAlign vAlign = style.VAlign ?? VerticalAlign.Top;
					if (vAlign == VerticalAlign.Center)
					{
						textY += (height - 2f * pad - textHeight) / 2f;
					}
					else if (vAlign == VerticalAlign.Bottom)
					{
						textY += height - 2f * pad - textHeight;
					}
					layout.Draw(writer, x + pad, textY, style.Align ?? TextAlignment.Left, style.TextColor, null, 0f, style.Underline ?? false, first, count, style.RightToLeft ?? false, false);
				}
				if (splitted)
				{
					// The next part of the cell starts where this one ended.
					startLine = endLine;
				}
			}
			else if (element != null)
			{
				writer.SetDimensionsShift(x + pad, y + pad, width - 2f * pad, height - 2f * pad);
				element.Draw(writer);
				writer.ResetDimensions();
			}
			Advance(cursor, column, width);
		}

		/// <summary>
		/// Draws the content as a table data cell (TD) of the row's structure element.
		/// </summary>
		internal void DrawTaggedContent(TableCursor2 cursor, int column, StructureElement rowElement)
		{
			if (rowElement == null)
			{
				DrawContent(cursor, column);
				return;
			}
			StructureElement cellElement = new StructureElement(StructureTagType.TableDataCell)
			{
				AddUnderDocumentTag = false,
				Parent = rowElement
			};
			cursor.Writer.Document.StructureTreeRoot.AddElement(cellElement);
			cellElement.BeginMarkedContent(cursor, this);
			DrawContent(cursor, column);
			PdfDocumentHelper.EndMarkedContent(cursor.Writer);
		}

		private TextLayout2 GetLines()
		{
			if (lines == null)
			{
				CellTextStyle style = Style.TextStyle;
				char[] chars = text.ToCharArray();
				float width = GetColumnsWidth(Table) - 2f * Padding;
				PdfFont font = style.Font ?? PdfFont.Helvetica;
				float size = style.FontSize ?? 12f;
				// The height is open: a cell's text is cut only by SplitCell.
				lines = (style.AutoLeading ?? true) || !style.Leading.HasValue
					? new WrappedTextLines(chars, 0, chars.Length, width, float.MaxValue, font, size)
					: new WrappedTextLines(chars, 0, chars.Length, width, float.MaxValue, font, size, style.Leading.Value);
				lines.ParagraphIndent = style.ParagraphIndent ?? 0f;
				lines.ParagraphSpacing = style.ParagraphSpacing ?? 0f;
				lines.CreateLines();
			}
			return lines;
		}

		private float GetElementHeight()
		{
			PageElementBase placed = element as PageElementBase;
			return placed == null ? 0f : placed.Y + placed.Height;
		}

		/// <summary>
		/// The width of the columns the cell covers, with the cell spacing between them.
		/// </summary>
		private float GetColumnsWidth(TableLayout table)
		{
			float width = 0f;
			for (int i = headX; i < headX + columnSpan && i < table.Columns.Count; i++)
			{
				width += table.Columns[i].Width + (i > headX ? table.CellSpacing : 0f);
			}
			return width;
		}

		private float GetWidth(TableCursor2 cursor)
		{
			return GetColumnsWidth(cursor.Table2.TableData2);
		}

		/// <summary>
		/// The height of the rows the cell covers on this page, with the cell spacing between
		/// them; a split row counts with the height left for it. A cell continued from an earlier
		/// page starts at maxHeadY.
		/// </summary>
		private float GetHeight(TableCursor2 cursor, int? maxHeadY)
		{
			TableLayout table = cursor.Table2.TableData2;
			int first = maxHeadY.HasValue && maxHeadY.Value > headY ? maxHeadY.Value : headY;
			int last = headY + rowSpan - 1;
			float height = 0f;
			for (int i = first; i <= last && i < table.Rows.Count; i++)
			{
				TableRow tableRow = table.Rows[i];
				height += (tableRow.Splitted ? tableRow.ReCalculatedHeight : tableRow.CalculatedHeight) + (i > first ? table.CellSpacing : 0f);
			}
			return height;
		}

		/// <summary>
		/// Moves the cursor past the cell and the spacing after it; the first shown column (0)
		/// also passes the table's left border.
		/// </summary>
		private static void Advance(TableCursor2 cursor, int column, float width)
		{
			TableLayout table = cursor.Table2.TableData2;
			cursor.CurrentX += width + table.CellSpacing + (column == 0 ? (table.Border.Left.Width ?? 0f) : 0f);
		}

		private static BorderLine Line(float x1, float y1, float x2, float y2, BorderSide side)
		{
			return new BorderLine(x1, y1, x2, y2, side.Width ?? 0f, side.Color, side.LineStyle);
		}

		private static void DrawSide(ContentWriter writer, float x1, float y1, float x2, float y2, BorderSide side)
		{
			float lineWidth = side.Width ?? 0f;
			if (lineWidth <= 0f || side.Color == null)
			{
				return;
			}
			SetStroke(writer, lineWidth, side.Color, side.LineStyle);
			writer.Write_m_(x1, y1);
			writer.Write_l_(x2, y2);
			writer.Write_S();
		}

		private static void SetStroke(ContentWriter writer, float width, Color2 color, DashPattern style)
		{
			writer.SetLineWidth(width);
			writer.SetStrokeColor(color);
			writer.SetLineStyle(style ?? DashPattern.Solid);
		}
	}
}
