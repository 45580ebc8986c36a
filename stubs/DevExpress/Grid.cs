// Stand-in for the DevExpress WinForms grid (XtraGrid): GridControl, its GridView and columns, with the
// members SpaceSetupForm calls. The grid is a DataGridView: a GridView's columns become DataGridView
// columns bound to the GridControl's DataSource (combo box / look-up / check editors become combo box
// and check box columns), CustomRowFilter hides rows, and InitNewRow is raised for a row the user adds.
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
            grid.UserAddedRow += (s, e) =>
            {
                // The row the user started is the one above the new blank row.
                int handle = e.Row.Index - 1;
                if (handle >= 0) InitNewRow?.Invoke(this, new InitNewRowEventArgs(handle));
            };
            grid.DataBindingComplete += (s, e) => applyFilter();
        }

        /// <summary>Builds the DataGridView's columns from this view's columns and binds the control's data source.</summary>
        internal void Bind()
        {
            var g = grid;
            g.DataSource = null;
            g.Columns.Clear();
            _bound.Clear();
            foreach (var col in Columns.OrderBy(c => c.VisibleIndex))
            {
                DataGridViewColumn dc;
                if (col.ColumnEdit is RepositoryItemCheckEdit) dc = new DataGridViewCheckBoxColumn();
                else if (col.ColumnEdit is RepositoryItemComboBox || col.ColumnEdit is RepositoryItemLookUpEdit)
                {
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
            g.AllowUserToAddRows = OptionsView.NewItemRowPosition != NewItemRowPosition.None;
            g.DataSource = GridControl.DataSource;
            applyFilter();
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

        private void applyFilter()
        {
            var g = grid;
            if (g == null || CustomRowFilter == null || !(GridControl.DataSource is IList list)) return;
            var cm = g.BindingContext != null && g.DataSource != null ? g.BindingContext[g.DataSource] as CurrencyManager : null;
            cm?.SuspendBinding();
            for (int i = 0; i < list.Count && i < g.Rows.Count; i++)
            {
                if (g.Rows[i].IsNewRow) continue;
                var e = new RowFilterEventArgs(i);
                CustomRowFilter(this, e);
                if (e.Handled) g.Rows[i].Visible = e.Visible;
            }
            cm?.ResumeBinding();
        }

        public object GetRow(int rowHandle)
        {
            var g = grid;
            return g != null && rowHandle >= 0 && rowHandle < g.Rows.Count ? g.Rows[rowHandle].DataBoundItem : null;
        }

        public int[] GetSelectedRows()
        {
            var g = grid;
            if (g == null) return new int[0];
            var rows = g.SelectedRows.Cast<DataGridViewRow>().Concat(g.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow));
            return rows.Where(r => !r.IsNewRow && r.Visible).Select(r => r.Index).Distinct().OrderBy(i => i).ToArray();
        }

        public void DeleteSelectedRows()
        {
            var items = GetSelectedRows().Select(GetRow).Where(o => o != null).ToList();
            if (GridControl.DataSource is IList list)
            {
                foreach (var item in items) list.Remove(item);
            }
        }
    }
}
