/*
 * Holds the border settings of a table cell: a shared width, color and dash pattern, plus four
 * BorderSide objects (top, bottom, left, right), each built with this border passed to it. Setting
 * a shared value through a property clears the matching value on all four sides and sets
 * CellStyles to null on the owning TableLayout; Width also raises the layout's row end and row
 * height update flags. The merge constructor and MergeWith fill unset (null) values from another
 * border, while Copy can replace them with fixed defaults. BorderLine, at the end, is a plain
 * record of one line segment with its width, color and dash pattern.
 */
using System;
using App.Tables;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	internal class CellBorder
    {
        /// <summary>
        /// Null means unset; Copy(true) turns it into 1 and MergeWith or the merge constructor take
        /// it from another border.
        /// </summary>
        private float? width;
        private Color2 color;
        private DashPattern lineStyle;
        private BorderSide top;
        private BorderSide bottom;
        private BorderSide left;
        private BorderSide right;
        /// <summary>
        /// Layout whose cached cell styles and row flags the setters invalidate; the copy paths
        /// keep it, except Clone, which attaches the copy to another layout.
        /// </summary>
        private TableLayout table2Data;

        /// <summary>
        /// Starts with width, color and style all unset and four new sides.
        /// </summary>
        internal CellBorder(TableLayout table2Data)
        {
            this.table2Data = table2Data;
            this.top = new BorderSide(this);
            this.bottom = new BorderSide(this);
            this.left = new BorderSide(this);
            this.right = new BorderSide(this);
        }

        /// <summary>
        /// Resolves source against defaultReference value by value, and a set source value always
        /// wins; for example, source width null and default width 0.5 give 0.5, while source width
        /// 2 keeps 2.
        /// </summary>
        internal CellBorder(CellBorder source, CellBorder defaultReference)
        {
            this.table2Data = source.table2Data;
            if (!source.width.HasValue)
            {
                this.width = defaultReference.width;
            }
            else
            {
                this.width = source.width;
            }
            if (source.color == null)
            {
                this.color = defaultReference.color;
            }
            else
            {
                this.color = source.color;
            }
            if (source.lineStyle == null)
            {
                this.lineStyle = defaultReference.lineStyle;
            }
            else
            {
                this.lineStyle = source.lineStyle;
            }
            // When a source side is null, the default's BorderSide is assigned by reference rather
            // than rebuilt with this border, so both borders then share that side object;
            // otherwise a new side merging both is created with this border passed in.
            if (source.top == null)
            {
                this.top = defaultReference.top;
            }
            else
            {
                this.top = new BorderSide(source.top, defaultReference.top, this);
            }
            if (source.bottom == null)
            {
                this.bottom = defaultReference.bottom;
            }
            else
            {
                this.bottom = new BorderSide(source.bottom, defaultReference.bottom, this);
            }
            if (source.left == null)
            {
                this.left = defaultReference.left;
            }
            else
            {
                this.left = new BorderSide(source.left, defaultReference.left, this);
            }
            if (source.right == null)
            {
                this.right = defaultReference.right;
            }
            else
            {
                this.right = new BorderSide(source.right, defaultReference.right, this);
            }
        }

        public float? Width
        {
            get { return this.width; }
            // Unlike Color and LineStyle, a width change also sets RowEndUpdate and
            // RowHeightUpdate on the layout, besides clearing CellStyles.
            set
            {
                this.width = value;
                this.top.Width = null;
                this.bottom.Width = null;
                this.left.Width = null;
                this.right.Width = null;

                this.table2Data.RowEndUpdate = true;
                this.table2Data.RowHeightUpdate = true;
                this.table2Data.CellStyles = null;
            }
        }

        public Color2 Color
        {
            get { return color; }
            set
            {
                this.color = value;
                this.top.Color = null;
                this.bottom.Color = null;
                this.left.Color = null;
                this.right.Color = null;
                this.table2Data.CellStyles = null;
            }
        }

        public DashPattern LineStyle
        {
            get { return this.lineStyle; }
            set
            {
                this.lineStyle = value;
                this.top.LineStyle = null;
                this.bottom.LineStyle = null;
                this.left.LineStyle = null;
                this.right.LineStyle = null;
                this.table2Data.CellStyles = null;
            }
        }

        public BorderSide Top
        {
            get { return top; }
        }

        public BorderSide Bottom
        {
            get { return bottom; }
        }

        public BorderSide Left
        {
            get { return left; }
        }

        public BorderSide Right
        {
            get { return right; }
        }

        internal TableLayout Table2Data
        {
            get
            {
                return this.table2Data;
            }
        }

        /// <summary>
        /// The first test uses ==, which covers all four sides being null; the second uses Equals
        /// so distinct but equal Color2 objects also count as equal, null-checking each left
        /// operand before calling Equals on it.
        /// </summary>
        internal bool IsColorEqual
        {
            get
            {
                if (top.Color == bottom.Color && bottom.Color == left.Color && left.Color == right.Color)
                {
                    return true;
                }
                else
                {
                    if (top.Color != null && top.Color.Equals(bottom.Color) && bottom.Color != null && bottom.Color.Equals(left.Color) && left.Color != null && left.Color.Equals(right.Color))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the four side dash patterns with != only, with no Equals step as in
        /// IsColorEqual.
        /// </summary>
        internal bool IsStyleEqual
        {
            get
            {
                if ((top.LineStyle != bottom.LineStyle) || (bottom.LineStyle != left.LineStyle) || (left.LineStyle != right.LineStyle))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Nullable comparison: all four null gives true, while top 1 with the other three null
        /// gives false.
        /// </summary>
        internal bool IsWidthEqual
        {
            get
            {
                if (top.Width == bottom.Width && bottom.Width == left.Width && left.Width == right.Width) { return true; }
                return false;
            }
        }

        /// <summary>
        /// Builds a new border on the same layout; with the flag true, unset shared values become
        /// width 1, black and solid, and with it false they are copied as they are, nulls included.
        /// Each side is rebuilt through CreateMergedCellStyleValue with the new border passed as
        /// its owner.
        /// </summary>
        internal CellBorder Copy(bool mergeAllUnsetValueWithDefaultValue)
        {
            var mergedCellStyle = new CellBorder(this.table2Data);

            if (!this.width.HasValue & mergeAllUnsetValueWithDefaultValue)
            {
                mergedCellStyle.width = 1f;
            }
            else
            {
                mergedCellStyle.width = this.width;
            }
            if (this.color == null & mergeAllUnsetValueWithDefaultValue)
            {
                mergedCellStyle.color = GrayColor.Black;
            }
            else
            {
                mergedCellStyle.color = this.color;
            }
            if (this.lineStyle == null & mergeAllUnsetValueWithDefaultValue)
            {
                mergedCellStyle.lineStyle = DashPattern.Solid;
            }
            else
            {
                mergedCellStyle.lineStyle = this.lineStyle;
            }
            mergedCellStyle.top = this.top.CreateMergedCellStyleValue(mergedCellStyle);
            mergedCellStyle.bottom = this.bottom.CreateMergedCellStyleValue(mergedCellStyle);
            mergedCellStyle.left = this.left.CreateMergedCellStyleValue(mergedCellStyle);
            mergedCellStyle.right = this.right.CreateMergedCellStyleValue(mergedCellStyle);

            return mergedCellStyle;
        }

        /// <summary>
        /// Fills only the values still unset here; for example, width 2 here and 1 in source stays
        /// 2, but a null width becomes 1. It writes the fields directly, so unlike the property
        /// setters it neither clears side values nor touches the layout's caches; the sides merge
        /// in place.
        /// </summary>
        internal void MergeWith(CellBorder source)
        {
            if (!this.width.HasValue)
            {
                this.width = source.width;
            }
            if (this.color == null)
            {
                this.color = source.color;
            }
            if (this.lineStyle == null)
            {
                this.lineStyle = source.lineStyle;
            }
            this.top.MergeCellStyleValue(source.top);
            this.bottom.MergeCellStyleValue(source.bottom);
            this.left.MergeCellStyleValue(source.left);
            this.right.MergeCellStyleValue(source.right);
        }

        /// <summary>
        /// Same as Copy(false) except that the copy is tied to newTable2Data instead of this
        /// border's layout.
        /// </summary>
        internal CellBorder Clone(TableLayout newTable2Data)
        {
            CellBorder newCellStyle = new CellBorder(newTable2Data);
            newCellStyle.width = this.width;
            newCellStyle.color = this.color;
            newCellStyle.lineStyle = this.lineStyle;
            newCellStyle.top = this.top.CreateMergedCellStyleValue(newCellStyle);
            newCellStyle.bottom = this.bottom.CreateMergedCellStyleValue(newCellStyle);
            newCellStyle.left = this.left.CreateMergedCellStyleValue(newCellStyle);
            newCellStyle.right = this.right.CreateMergedCellStyleValue(newCellStyle);
            return newCellStyle;
        }
    }
}

namespace App.Tables
{
	/// <summary>
	/// Line segment from (x1, y1) to (x2, y2) with a stroke width, color and dash pattern;
	/// coordinates and width can be changed later, color and style only set at construction.
	/// </summary>
	internal class BorderLine
    {
        private float x1;
        private float y1;
        private float x2;
        private float y2;
        private float width;
        private Graphics.BelleTor.Color2 color;
        private Graphics.BelleTor.DashPattern lineStyle;

        internal BorderLine(float x1, float y1, float x2, float y2, float width, Graphics.BelleTor.Color2 color, Graphics.BelleTor.DashPattern lineStyle)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.width = width;
            this.color = color;
            this.lineStyle = lineStyle;
        }

        internal float X1
        {
            get { return x1; }
            set { x1 = value; }
        }

        internal float Y1
        {
            get { return y1; }
            set { y1 = value; }
        }

        internal float X2
        {
            get { return x2; }
            set { x2 = value; }
        }

        internal float Y2
        {
            get { return y2; }
            set { y2 = value; }
        }

        internal float Width
        {
            get { return width; }
            set { width = value; }
        }

        internal Graphics.BelleTor.Color2 Color
        {
            get { return color; }
        }

        internal Graphics.BelleTor.DashPattern LineStyle
        {
            get { return lineStyle; }
        }
	}
}
