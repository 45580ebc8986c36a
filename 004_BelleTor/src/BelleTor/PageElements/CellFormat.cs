using App.Tables;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The default format of a table, row, column or cell: its text style, border and padding.
	/// Each part is created on first use; _TextStyle, _Border and _Padding read them without
	/// creating, so that unset parts fall through to the next layer when styles are merged.
	/// </summary>
	internal class CellFormat
	{
		private readonly TableLayout table;
		private CellTextStyle textStyle;
		private CellBorder border;
		private CellPadding padding;

		internal CellFormat(TableLayout table)
		{
			this.table = table;
		}

		internal CellTextStyle TextStyle
		{
			get { return textStyle; }
			set { textStyle = value; }
		}

		internal CellBorder _Border
		{
			get { return border; }
			set { border = value; }
		}

		internal CellPadding _Padding
		{
			get { return padding; }
			set { padding = value; }
		}

		public CellBorder Border
		{
			get
			{
				if (border == null)
				{
					border = new CellBorder(table);
				}
				return border;
			}
		}

		public CellPadding Padding
		{
			get
			{
				if (padding == null)
				{
					padding = new CellPadding(table);
				}
				return padding;
			}
		}

		public PdfFont Font
		{
			get { return textStyle == null ? null : textStyle.Font; }
			set { Style(true).Font = value; }
		}

		public float? FontSize
		{
			get { return textStyle == null ? null : textStyle.FontSize; }
			set { Style(true).FontSize = value; }
		}

		public Color2 TextColor
		{
			get { return textStyle == null ? null : textStyle.TextColor; }
			set { Style(false).TextColor = value; }
		}

		public Color2 BackgroundColor
		{
			get { return textStyle == null ? null : textStyle.BackgroundColor; }
			set { Style(false).BackgroundColor = value; }
		}

		public TextAlignment? Align
		{
			get { return textStyle == null ? null : textStyle.Align; }
			set { Style(false).Align = value; }
		}

		public VerticalAlign? VAlign
		{
			get { return textStyle == null ? null : textStyle.VAlign; }
			set { Style(false).VAlign = value; }
		}

		public bool? RightToLeft
		{
			get { return textStyle == null ? null : textStyle.RightToLeft; }
			set { Style(true).RightToLeft = value; }
		}

		public bool? Underline
		{
			get { return textStyle == null ? null : textStyle.Underline; }
			set { Style(false).Underline = value; }
		}

		public float? Leading
		{
			get { return textStyle == null ? null : textStyle.Leading; }
			set { Style(true).Leading = value; }
		}

		public bool? AutoLeading
		{
			get { return textStyle == null ? null : textStyle.AutoLeading; }
			set { Style(true).AutoLeading = value; }
		}

		public float? ParagraphIndent
		{
			get { return textStyle == null ? null : textStyle.ParagraphIndent; }
			set { Style(true).ParagraphIndent = value; }
		}

		public float? ParagraphSpacing
		{
			get { return textStyle == null ? null : textStyle.ParagraphSpacing; }
			set { Style(true).ParagraphSpacing = value; }
		}

		/// <summary>
		/// The text style, created if needed. The table's cached cell styles are dropped; a
		/// change that alters the text's size (geometry) also flags the row heights.
		/// </summary>
		private CellTextStyle Style(bool geometry)
		{
			if (textStyle == null)
			{
				textStyle = new CellTextStyle();
			}
			if (table != null)
			{
				if (geometry)
				{
					table.RowEndUpdate = true;
					table.RowHeightUpdate = true;
				}
				table.CellStyles = null;
			}
			return textStyle;
		}
	}
}
