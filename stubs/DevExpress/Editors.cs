// Stand-in for the DevExpress WinForms editors (XtraEditors): the repository items that SpaceSetupForm
// puts in its grid columns, and their buttons. Each item only keeps its settings and list of choices;
// the grid (Grid.cs) turns it into a DataGridView column.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo, Ellipsis, Glyph }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
    }

    /// <summary>The choices of a combo box editor; the grid's combo column follows every change.</summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly List<object> _items = new List<object>();
        internal event Action Changed;

        public int Count => _items.Count;
        public object this[int index] => _items[index];

        public void Add(object item) { _items.Add(item); Changed?.Invoke(); }
        public void AddRange(ICollection items) { foreach (var i in items) _items.Add(i); Changed?.Invoke(); }
        public void Clear() { _items.Clear(); Changed?.Invoke(); }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;

    public abstract class RepositoryItem : Component, ISupportInitialize
    {
        internal event Action Changed;
        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public string NullText { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
        protected void OnChanged() => Changed?.Invoke();
    }

    public abstract class RepositoryItemButtonEdit : RepositoryItem
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemComboBox() { Items.Changed += OnChanged; }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
    }

    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        private object _dataSource;
        public object DataSource { get => _dataSource; set { _dataSource = value; OnChanged(); } }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }
}
