/*
 * Describes table columns and their ordered collections. Each column has a width fixed at
 * construction and a maxSpanned count starting at 1. TableColumn also keeps its default cell
 * formats per overflow index. The collections create columns from a width, set update or dirty
 * flags on their table at each such add, and give count, index access and non-generic enumeration.
 * The Legacy types are marked obsolete with a warning only, hidden from editor browsing, and
 * mirror the newer ones for TableLayout2.
 */
using System;
using App.Tables;
namespace BelleTor.PageElements
{
    [Obsolete("This class is obsolete. Use Column2 class instead.", false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class LegacyColumn
    {
        private float width;
        private int maxSpanned = 1;
        internal LegacyColumn()
        {
        }
        internal LegacyColumn(float width)
        {
            this.width = width;
        }
        public float Width
        {
            get
            {
                return this.width;
            }
        }
        internal int MaxSpanned
        {
            get
            {
                return this.maxSpanned;
            }
            set
            {
                this.maxSpanned = value;
            }
        }
    }

    internal class TableColumn
    {
        private float width;
        private TableLayout tableData;
        private CellFormat cellDefault;
        /// <summary>
        /// Default formats keyed by overflow index; cellDefault is the entry for the index held in
        /// overflowCount.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, CellFormat> cellDefaults;
        private int overflowCount;
        private int maxSpanned = 1;

        internal TableColumn()
        {
        }
        internal TableColumn(TableLayout tableData2, float width)
        {
            this.tableData = tableData2;
            this.width = width;
        }
        public float Width
        {
            get
            {
                return this.width;
            }
        }
        /// <summary>
        /// On first read, creates a format for the table, keys it under the table's current
        /// OverFlowCount and sets NeedToCloneColumnStyles; this needs a non-null tableData. Later
        /// reads return the format stored for the current overflowCount, or null if that index has
        /// none, for instance after OverFlowCount was set to an index never added.
        /// </summary>
        public CellFormat CellDefault
        {
            get
            {
                if (this.cellDefault == null)
                {
                    this.cellDefault = new CellFormat(this.tableData);
                    this.overflowCount = this.tableData.OverFlowCount;
                    if (this.cellDefaults == null)
                    {
                        this.cellDefaults = new System.Collections.Generic.Dictionary<int, CellFormat>();
                    }
                    this.cellDefaults.Add(this.overflowCount, this.cellDefault);
                    this.tableData.NeedToCloneColumnStyles = true;
                }
                if (this.cellDefaults.ContainsKey(this.overflowCount))
                {
                    return this.cellDefaults[this.overflowCount];
                }
                return null;
            }
        }
        /// <summary>
        /// Same lookup without creating anything, so it returns null before CellDefault has first
        /// been read.
        /// </summary>
        internal CellFormat _CellDefault
        {
            get
            {
                if (this.cellDefaults != null && this.cellDefaults.ContainsKey(this.overflowCount))
                {
                    return this.cellDefaults[this.overflowCount];
                }
                return null;
            }
        }
        internal int MaxSpanned
        {
            get
            {
                return this.maxSpanned;
            }
            set
            {
                this.maxSpanned = value;
            }
        }
        /// <summary>
        /// Starts a new default for overflowIndex from clones of the current default's text style,
        /// padding and border, then makes it current. The current default must exist, and
        /// Dictionary.Add throws if overflowIndex is already a key.
        /// </summary>
        internal void SetSplitCellDefault(TableLayout tableData, int overflowIndex)
        {
            CellFormat cellFormat = new CellFormat(tableData);
            if (this.cellDefault.TextStyle != null)
            {
                cellFormat.TextStyle = this.cellDefault.TextStyle.Clone();
            }
            if (this.cellDefault._Padding != null)
            {
                cellFormat._Padding = this.cellDefault._Padding.Clone(tableData);
            }
            if (this.cellDefault._Border != null)
            {
                cellFormat._Border = this.cellDefault._Border.Clone(tableData);
            }
            this.cellDefaults.Add(overflowIndex, cellFormat);
            this.overflowCount = overflowIndex;
            this.cellDefault = cellFormat;
        }
        internal int OverFlowCount
        {
            get
            {
                return this.overflowCount;
            }
            set
            {
                this.overflowCount = value;
            }
        }
    }

    internal class ColumnCollection : System.Collections.IEnumerable
    {

        private TableLayout tableData;
        internal ColumnCollection()
        {
        }
        internal TableLayout TableData2
        {
            set
            {
                this.tableData = value;
            }
        }
        private System.Collections.Generic.List<TableColumn> columns = new System.Collections.Generic.List<TableColumn>();
        internal void Add(TableColumn column)
        {
            this.columns.Add(column);
        }
        /// <summary>
        /// Each width-based add marks row ends, row heights, cell positions and column ends for
        /// update on the table, which must have been set through TableData2 first. The internal
        /// Add(TableColumn) sets none of these flags.
        /// </summary>
        public TableColumn Add(float width)
        {
            TableColumn column = new TableColumn(this.tableData, width);
            this.columns.Add(column);
            this.tableData.RowEndUpdate = true;
            this.tableData.RowHeightUpdate = true;
            this.tableData.CellPositionTableUpdate = true;
            this.tableData.ColumnEndUpdate = true;
            return column;
        }
        public int Count
        {
            get
            {
                return this.columns.Count;
            }
        }
        /// <summary>
        /// An index outside 0 to Count - 1 throws, as List indexing does.
        /// </summary>
        public TableColumn this[int index]
        {
            get
            {
                return this.columns[index];
            }
        }
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.columns.GetEnumerator();
        }
    }
    [Obsolete("This class is obsolete. Use Column2List class instead.", false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class LegacyColumnList : System.Collections.IEnumerable
    {
        private App.Tables.TableLayout2 tableData;
        private System.Collections.ArrayList columns = new System.Collections.ArrayList();

        internal LegacyColumnList()
        {
        }
        internal App.Tables.TableLayout2 TableData
        {
            set
            {
                this.tableData = value;
            }
        }
        /// <summary>
        /// Sets the four dirty fields directly on the TableLayout2, which must have been assigned
        /// through TableData first.
        /// </summary>
        public LegacyColumn Add(float width)
        {
            LegacyColumn column = new LegacyColumn(width);
            this.columns.Add(column);
            this.tableData.rowIndexDirty = true;
            this.tableData.headerRowsDirty = true;
            this.tableData.gridDirty = true;
            this.tableData.columnIndexDirty = true;
            return column;
        }
        public int Count
        {
            get
            {
                return this.columns.Count;
            }
        }
        public LegacyColumn this[int index]
        {
            get
            {
                return (LegacyColumn)this.columns[index];
            }
        }
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.columns.GetEnumerator();
        }
    }
}
