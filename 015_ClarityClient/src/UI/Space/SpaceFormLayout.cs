/*
 * Builds the shared layout of the space dialogs: a form calls Setup, adds its Fill-docked grid or
 * tabs, then the bottom log and last the button bar. WinForms lays out docked controls from the
 * last one added back to the first, so this order puts the bar at the very bottom and the log
 * above it, and leaves the rest to the grid. Long operations report through Append, which repaints
 * the log at once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ClarityClient.UI.Space
{
    /// <summary>The controls that the space forms share: a list grid, a row of buttons and a progress log.</summary>
    internal static class SpaceFormLayout
    {
        internal static void Setup(Form form, string title, int width, int height)
        {
            form.Text = title;
            form.ClientSize = new Size(width, height);
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
        }

        /// <summary>A read-only grid whose columns are the public properties of the listed items.</summary>
        internal static DataGridView Grid(Control parent)
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells,
                RowHeadersVisible = false
            };
            parent.Controls.Add(grid);
            return grid;
        }

        internal static void Bind(DataGridView grid, IEnumerable items)
        {
            grid.DataSource = null;
            // Setting DataSource to null first drops the columns of the previous binding before
            // the new list's columns are made.
            grid.DataSource = toList(items);
        }

        /// <summary>
        /// Copies the sequence once into an ArrayList, so the grid gets an indexable list and a
        /// lazy query runs only here; an empty sequence gives an empty list.
        /// </summary>
        private static ICollection toList(IEnumerable items)
        {
            var list = new ArrayList();
            foreach (var i in items) list.Add(i);
            return list;
        }

        /// <summary>A bar of buttons along the bottom; the first is the form's accept button if it returns OK.</summary>
        internal static FlowLayoutPanel Buttons(Form form, params Button[] buttons)
        {
            // RightToLeft flow puts the first button at the right edge and each later one to its
            // left, so passing Close, Sync shows Sync to the left of Close.
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36, Padding = new System.Windows.Forms.Padding(4) };
            foreach (var b in buttons)
            {
                b.AutoSize = true;
                bar.Controls.Add(b);
                // A later Cancel button replaces an earlier one as CancelButton, while only the
                // first OK button, wherever it stands, becomes AcceptButton; buttons with None are
                // neither.
                if (b.DialogResult == DialogResult.Cancel) form.CancelButton = b;
                else if (b.DialogResult == DialogResult.OK && form.AcceptButton == null) form.AcceptButton = b;
            }
            form.Controls.Add(bar);
            return bar;
        }

        internal static Button Button(string text, EventHandler click, DialogResult result = DialogResult.None)
        {
            var b = new Button { Text = text, DialogResult = result };
            if (click != null) b.Click += click;
            return b;
        }

        internal static TextBox Log(Control parent, int height)
        {
            var log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Bottom, Height = height };
            parent.Controls.Add(log);
            return log;
        }

        internal static void Append(TextBox log, string msg)
        {
            log.AppendText(msg + Environment.NewLine);
            // Update repaints the box at once, so each line shows even while a long synchronous
            // call keeps the message loop from running.
            log.Update();
        }

        /// <summary>A label and a control beside it, on one row of a table.</summary>
        internal static T Row<T>(TableLayoutPanel table, string label, T control) where T : Control
        {
            // With two columns the table fills cells in add order, so the label lands in column 0
            // and the control in column 1 of the same row.
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            table.Controls.Add(control);
            return control;
        }

        internal static TableLayoutPanel Table(Control parent, DockStyle dock = DockStyle.Top)
        {
            var table = new TableLayoutPanel { ColumnCount = 2, Dock = dock, AutoSize = true, Padding = new System.Windows.Forms.Padding(6) };
            // The first column fits the widest label and the second takes all remaining width,
            // across which the control's left-right anchor stretches it.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            parent.Controls.Add(table);
            return table;
        }

        internal static void ShowError(IWin32Window owner, Exception ex)
        {
            while (ex is AggregateException && ex.InnerException != null) ex = ex.InnerException;
            // The loop above unwraps nested AggregateExceptions, such as those from Task.Wait, to
            // the first inner exception, so the box shows that message.
            MessageBox.Show(owner, ex.Message, "Space Programming", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
