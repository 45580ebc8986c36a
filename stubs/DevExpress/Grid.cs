// Stand-in for the DevExpress WinForms grid (XtraGrid): GridControl, its GridView and columns, with the
// members SpaceSetupForm calls. The grid is a DataGridView: a GridView's columns become DataGridView
// columns (combo box / look-up / check editors become combo box and check box columns) showing the items
// of the GridControl's DataSource that CustomRowFilter lets through; values the user gives are written to
// the items, and a row the user fills in at the bottom becomes a new item (InitNewRow) of the data source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl, ISupportInitialize
    {
        private object _dataSource;
        private BaseView _mainView;

        public GridControl()
        {
            Grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToDeleteRows = false };
            Grid.DataError += (s, e) => e.ThrowException = false;
            Controls.Add(Grid);
        }

        internal DataGridView Grid { get; }
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public BaseView MainView
        {
            get => _mainView;
            set { _mainView = value; if (value != null) value.GridControl = this; }
        }

        public object DataSource
        {
            get => _dataSource;
            set { _dataSource = value; (MainView as GridView)?.Bind(); }
        }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, unlike the DevExpress grid, which holds
        /// back layout updates between them; here the grid is rebuilt only when DataSource is set.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ControlNavigator
    {
        public Padding Margin { get; set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class GridColumn
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    }

    public class GridColumnCollection : List<GridColumn>
    {
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;
        public string Name { get; set; }

        public GridControl GridControl
        {
            get => _gridControl;
            set { if (_gridControl != value) { _gridControl = value; OnGridControlSet(); } }
        }

        protected virtual void OnGridControlSet() { }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; }
        public int ListSourceRow { get; }
        public bool Visible { get; set; } = true;
        public bool Handled { get; set; }
    }

    public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }

    public class GridOptionsView
    {
        public NewItemRowPosition NewItemRowPosition { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowGroup { get; set; } = true;
    }

    public class GridOptionsEditForm
    {
        public int PopupEditFormWidth { get; set; }
    }

    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class GridView : BaseView
    {
        private readonly Dictionary<GridColumn, DataGridViewColumn> _bound = new Dictionary<GridColumn, DataGridViewColumn>();

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public int DetailHeight { get; set; }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsEditForm OptionsEditForm { get; } = new GridOptionsEditForm();

        public event RowFilterEventHandler CustomRowFilter;
        public event InitNewRowEventHandler InitNewRow;

        private DataGridView grid => GridControl?.Grid;

        protected override void OnGridControlSet()
        {
            if (grid == null) return;
            // Combo box and check box choices are taken at once, as the editors do.
            grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (grid.IsCurrentCellDirty && !(grid.CurrentCell is DataGridViewTextBoxCell)) grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            grid.CellValueChanged += (s, e) => cellChanged(e.RowIndex, e.ColumnIndex);
        }

        /// <summary>Builds the DataGridView's columns from this view's columns and fills one row for each item of
        /// the control's data source that CustomRowFilter shows, plus a blank row for a new item.</summary>
        internal void Bind()
        {
            var g = grid;
            _filling = true;
            g.DataSource = null;
            g.Rows.Clear();
            g.Columns.Clear();
            _bound.Clear();
            // Columns are read only when the data source is set, so columns added or changed later
            // stay unseen until DataSource is set again, unlike the DevExpress view, which follows
            // its column collection.
            foreach (var col in Columns.OrderBy(c => c.VisibleIndex))
            {
                DataGridViewColumn dc;
                if (col.ColumnEdit is RepositoryItemCheckEdit) dc = new DataGridViewCheckBoxColumn();
                else if (col.ColumnEdit is RepositoryItemComboBox || col.ColumnEdit is RepositoryItemLookUpEdit)
                {
                    // The drop-down only takes listed values and TextEditStyle is ignored, unlike
                    // the DevExpress combo box, which lets the user type text unless its text
                    // editor is disabled.
                    dc = new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton };
                    var edit = col.ColumnEdit;
                    edit.Changed -= refreshChoices;
                    edit.Changed += refreshChoices;
                }
                else dc = new DataGridViewTextBoxColumn();
                dc.Name = col.Name;
                dc.HeaderText = col.Caption;
                dc.DataPropertyName = col.FieldName;
                dc.Visible = col.Visible;
                dc.Width = col.Width;
                if (col.MinWidth > 2) dc.MinimumWidth = col.MinWidth;
                dc.ReadOnly = !col.OptionsColumn.AllowEdit || col.OptionsColumn.ReadOnly;
                _bound[col] = dc;
                g.Columns.Add(dc);
            }
            refreshChoices();
            // Rows are filled here rather than bound: Mono's grid can neither hide the row it stands on nor add bound rows reliably.
            g.AllowUserToAddRows = false;
            if (GridControl.DataSource is IList source)
            {
                for (int i = 0; i < source.Count; i++)
                {
                    var e = new RowFilterEventArgs(i);
                    CustomRowFilter?.Invoke(this, e);
                    if (!e.Handled || e.Visible) addRow(source[i]);
                }
                // Top and Bottom both put the blank row at the end, unlike DevExpress, which shows
                // the new item row at the top for Top.
                if (OptionsView.NewItemRowPosition != NewItemRowPosition.None) addRow(null);
            }
            _filling = false;
        }

        private bool _filling;

        private void addRow(object item)
        {
            var row = grid.Rows[grid.Rows.Add()];
            row.Tag = item;
            showValues(row);
        }

        private void showValues(DataGridViewRow row)
        {
            if (row.Tag == null) return;
            bool filling = _filling;
            _filling = true;
            foreach (DataGridViewColumn c in grid.Columns)
                row.Cells[c.Index].Value = TypeDescriptor.GetProperties(row.Tag)[c.DataPropertyName ?? ""]?.GetValue(row.Tag);
            _filling = filling;
        }

        /// <summary>A value the user gave goes into the row's item; a value given in the blank row makes a new
        /// item (InitNewRow), which joins the data source, and a new blank row follows.</summary>
        private void cellChanged(int rowIndex, int columnIndex)
        {
            if (_filling || rowIndex < 0 || !(GridControl.DataSource is IList source)) return;
            var row = grid.Rows[rowIndex];
            if (row.Tag == null)
            {
                row.Tag = Activator.CreateInstance(ListBindingHelper.GetListItemType(source));
                source.Add(row.Tag);
                // The handle passed is the row's index, not the negative new item row handle that
                // DevExpress passes, so GetRow gives the new item for it.
                InitNewRow?.Invoke(this, new InitNewRowEventArgs(rowIndex));
                _filling = true;
                addRow(null);
                _filling = false;
            }
            var property = TypeDescriptor.GetProperties(row.Tag)[grid.Columns[columnIndex].DataPropertyName ?? ""];
            if (property != null && !property.IsReadOnly)
            {
                var value = row.Cells[columnIndex].Value;
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (value != null && !type.IsInstanceOfType(value))
                    value = type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type);
                property.SetValue(row.Tag, value);
            }
            showValues(row);
        }

        private void refreshChoices()
        {
            foreach (var pair in _bound)
            {
                if (!(pair.Value is DataGridViewComboBoxColumn cc)) continue;
                if (pair.Key.ColumnEdit is RepositoryItemComboBox combo)
                {
                    cc.Items.Clear();
                    foreach (var item in combo.Items) cc.Items.Add(item);
                }
                else if (pair.Key.ColumnEdit is RepositoryItemLookUpEdit lookUp)
                {
                    cc.DataSource = null;
                    cc.DisplayMember = lookUp.DisplayMember;
                    cc.ValueMember = lookUp.ValueMember;
                    cc.DataSource = (lookUp.DataSource as IEnumerable)?.Cast<object>().ToList();
                }
            }
        }

        public object GetRow(int rowHandle)
        {
            var g = grid;
            return g != null && rowHandle >= 0 && rowHandle < g.Rows.Count ? g.Rows[rowHandle].Tag : null;
        }

        public int[] GetSelectedRows()
        {
            var g = grid;
            if (g == null) return new int[0];
            var rows = g.SelectedRows.Cast<DataGridViewRow>().Concat(g.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow));
            return rows.Where(r => r.Tag != null).Select(r => r.Index).Distinct().OrderBy(i => i).ToArray();
        }

        public void DeleteSelectedRows()
        {
            var items = GetSelectedRows().Select(GetRow).Where(o => o != null).ToList();
            if (GridControl.DataSource is IList list)
            {
                foreach (var item in items) list.Remove(item);
                Bind();
            }
        }
    }
}
