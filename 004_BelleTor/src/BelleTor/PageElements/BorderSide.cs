using App.Tables;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// One side of a cell border. A value left unset (null) is taken from the owning CellBorder, so
	/// a side only holds what differs from the whole border.
	/// </summary>
	internal class BorderSide
	{
		private readonly CellBorder owner;
		private float? width;
		private Color2 color;
		private DashPattern lineStyle;

		internal BorderSide(CellBorder owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Each value unset in source is taken from fallback's own value.
		/// </summary>
		internal BorderSide(BorderSide source, BorderSide fallback, CellBorder owner)
		{
			this.owner = owner;
			width = source.width ?? fallback.width;
			color = source.color ?? fallback.color;
			lineStyle = source.lineStyle ?? fallback.lineStyle;
		}

		public float? Width
		{
			get { return width ?? owner.Width; }
			set
			{
				width = value;
				Invalidate(true);
			}
		}

		public Color2 Color
		{
			get { return color ?? owner.Color; }
			set
			{
				color = value;
				Invalidate(false);
			}
		}

		public DashPattern LineStyle
		{
			get { return lineStyle ?? owner.LineStyle; }
			set
			{
				lineStyle = value;
				Invalidate(false);
			}
		}

		/// <summary>
		/// A copy of this side's own values for newOwner; what is unset here falls back to newOwner.
		/// </summary>
		internal BorderSide CreateMergedCellStyleValue(CellBorder newOwner)
		{
			BorderSide side = new BorderSide(newOwner);
			side.width = width;
			side.color = color;
			side.lineStyle = lineStyle;
			return side;
		}

		/// <summary>
		/// Fills only the values still unset here from source's own values.
		/// </summary>
		internal void MergeCellStyleValue(BorderSide source)
		{
			if (!width.HasValue)
			{
				width = source.width;
			}
			if (color == null)
			{
				color = source.color;
			}
			if (lineStyle == null)
			{
				lineStyle = source.lineStyle;
			}
		}

		private void Invalidate(bool geometry)
		{
			TableLayout table = owner.Table2Data;
			if (table == null)
			{
				return;
			}
			if (geometry)
			{
				table.RowEndUpdate = true;
				table.RowHeightUpdate = true;
			}
			table.CellStyles = null;
		}
	}
}
