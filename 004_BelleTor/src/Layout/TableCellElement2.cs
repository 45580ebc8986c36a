/*
 * Paints a table cell's background as a layout element whose size is assigned from outside through
 * ColWidth and ColHeight. Draw2 and Render each pass the cell's top-left corner to a private
 * helper. When the table collapses borders, that helper shrinks the cell's rectangle by its
 * visible borders, then hands the rectangle to the background image resource if one is set. The
 * two paths differ only in which paint method of that resource they call. Clone copies styles,
 * indices and size into a new cell under the same parent.
 */
using System;
using Graphics.BelleTor;
using Layout;
using App.Html.Styling;
using Core.BelleTor.IO;
using Units;

namespace Layout
{
	internal class TableCellElement2 : BoxLayoutElement
	{
		// Fields
		private int tableIndex = 0;
		private int columnIndex = 0;

		/// <summary>
		/// Gets or sets the styles used to paint the table cell.
		/// </summary>
		internal override StyleBase Styles
		{
			get
			{
				return this.styles;
			}
			set
			{
				// The cast accepts only a TextStyle or null; any other StyleBase throws
				// InvalidCastException.
				this.styles =
					(TextStyle)value;
			}
		}


		/// <summary>
		/// Gets or sets the cell's table styles.
		/// </summary>
		internal override TableStyleSet TableStyles
		{
			get
			{
				return this.tableStyles;
			}
			set
			{
				this.tableStyles = value;
			}
		}


		/// <summary>
		/// Sets the cell's height.
		/// </summary>
		internal Length2 ColHeight
		{
			// Width and height are write-only here and are read only by the background helpers;
			// until set they stay zero, so the painted area has no size.
			set
			{
				this.colHeight = value;
			}
		}


		/// <summary>
		/// Sets the cell's width.
		/// </summary>
		internal Length2 ColWidth
		{
			set
			{
				this.colWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the index of the table containing the table cell.
		/// </summary>
		internal int TableIndex
		{
			get
			{
				return this.tableIndex;
			}
			set
			{
				this.tableIndex = value;
			}
		}

		/// <summary>
		///     Gets or sets the index of the column containing the table cell.
		/// </summary>
		internal int ColumnIndex
		{
			get
			{
				return this.columnIndex;
			}
			set
			{
				this.columnIndex = value;
			}
		}

		/// <summary>
		/// Gets a unique identification number for the class.
		/// </summary>
		internal override int Id
		{
			get
			{
				return 0x28645;
			}
		}
		private void DrawBackground(ContentWriter writer, Length2 x, Length2 y)
		{
			Length2 width = this.colWidth;
			Length2 height = this.colHeight;

			// Under collapsed borders the border lines share the cell's box, so each side whose
			// style is not None is cut away. Example: width 100, left border 2 and right border
			// None give x moved right by 2 and width 98. With separate borders the full box is
			// painted.
			if ( this.tableStyles.BorderCollapse == BorderCollapseKind.Collapse )
			{
				if ( this.BoxStyles.Border.LeftStyle != BorderStyleKind.None )
				{
					width = Length2.Subtract( width, this.BoxStyles.Border.LeftWidth );
					x = Length2.Add( x, this.BoxStyles.Border.LeftWidth );

				}

				if ( this.BoxStyles.Border.RightStyle != BorderStyleKind.None )
				{
					width = Length2.Subtract( width, this.BoxStyles.Border.RightWidth );
				}

				if ( this.BoxStyles.Border.TopStyle != BorderStyleKind.None )
				{
					height = Length2.Subtract( height, this.BoxStyles.Border.TopWidth );
					y = Length2.Add( y, this.BoxStyles.Border.TopWidth );
				}

				if ( this.BoxStyles.Border.BottomStyle != BorderStyleKind.None )
				{
					height = Length2.Subtract( height, this.BoxStyles.Border.BottomWidth );
				}
			}

			// Without a background image resource nothing is painted, though the rectangle is
			// still computed.
			if ( this.BackgroundImageResource != null )
			{
				this.BackgroundImageResource.PaintBackground( this.BoxStyles, writer, x, y, width, height );

			}
		}

		/// <summary>
		/// Uses the same inset as DrawBackground; keep the two in step when changing the border
		/// rules.
		/// </summary>
		private void RenderBackground(ContentWriter writer, Length2 x, Length2 y)
		{
			Length2 width = this.colWidth;
			Length2 height = this.colHeight;

			if ( this.tableStyles.BorderCollapse == BorderCollapseKind.Collapse )
			{
				if ( this.BoxStyles.Border.LeftStyle != BorderStyleKind.None )
				{
					width = Length2.Subtract( width, this.BoxStyles.Border.LeftWidth );
					x = Length2.Add( x, this.BoxStyles.Border.LeftWidth );

				}

				if ( this.BoxStyles.Border.RightStyle != BorderStyleKind.None )
				{
					width = Length2.Subtract( width, this.BoxStyles.Border.RightWidth );
				}

				if ( this.BoxStyles.Border.TopStyle != BorderStyleKind.None )
				{
					height = Length2.Subtract( height, this.BoxStyles.Border.TopWidth );
					y = Length2.Add( y, this.BoxStyles.Border.TopWidth );
				}

				if ( this.BoxStyles.Border.BottomStyle != BorderStyleKind.None )
				{
					height = Length2.Subtract( height, this.BoxStyles.Border.BottomWidth );
				}
			}

			if ( this.BackgroundImageResource != null )
			{
				this.BackgroundImageResource.PaintWithGraphicsState( this.BoxStyles, writer, x, y, width, height );

			}
		}

		// Methods
		internal override LayoutElement Split( Length2 width, Length2 height)
		{
			throw new Exception( "The method or operation is not implemented." );
		}

		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{
			this.DrawBackground( writer, x, y );
		}

		/// <summary>
		/// The structure element is not used; only the background is rendered.
		/// </summary>
		internal override void Render( ContentWriter writer, Length2 x, Length2 y, StructureElement structureElement )
		{
			this.RenderBackground( writer, x, y );
		}

		/// <summary>
		/// Returns a deepy copy of the table cell.
		/// </summary>
		/// <returns>Returns a deepy copy of the table cell.</returns>
		internal override LayoutElement Clone()
		{
			TableCellElement2 t_tablecell = new TableCellElement2 ();
			// The parent reference is shared, not cloned, so the copy sits under the same parent,
			// while each style set goes through its own Clone call.
			t_tablecell.ParentLayoutElement = this.ParentLayoutElement;
			t_tablecell.Styles = this.Styles.Clone();
			t_tablecell.BoxStyles = ( BoxStyle )this.BoxStyles.Clone();
			t_tablecell.TableStyles = ( TableStyleSet )this.TableStyles.Clone();
			// columnIndex is written directly and tableIndex through its property; both only store
			// the value, so the effect is the same.
			t_tablecell.columnIndex = this.columnIndex;
			t_tablecell.TableIndex = this.tableIndex;
			t_tablecell.ColWidth = this.colWidth;
			t_tablecell.ColHeight = this.colHeight;
			return t_tablecell;

		}

		#region Fields (5)

		/// <summary>
		/// These start as new instances, so Styles and TableStyles are non-null until a caller
		/// assigns null; tableStyles must be non-null when drawing, since both helpers read its
		/// BorderCollapse.
		/// </summary>
		private TextStyle styles = new TextStyle();
		private TableStyleSet tableStyles = new TableStyleSet();
		private Length2 colHeight = Length2.Zero; //初始值
		private Length2 colWidth = Length2.Zero;
		#endregion Fields
	}
}
