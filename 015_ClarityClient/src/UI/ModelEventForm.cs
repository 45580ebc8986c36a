/*
 * A dialog that collects an event type, a date and a free-text detail; the caller reads EventType,
 * Date and Detail after it closes with OK.
 */
using System;
using System.Windows.Forms;

namespace ClarityClient.UI
{
    /// <summary>Asks for a model event (its type, date and detail) to report to the model's Clarity project.</summary>
    public class ModelEventForm : Form
    {
        internal readonly ComboBox cbEventType = new ComboBox { Dock = DockStyle.Fill };
        internal readonly DateTimePicker dtDate = new DateTimePicker { Dock = DockStyle.Fill };
        internal readonly TextBox tbDetail = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
        internal readonly Button btnOK = new Button { Text = "Report", DialogResult = DialogResult.OK };
        internal readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public ModelEventForm(string projectId)
        {
            // The project part of the title is left out when no project id is given.
            Text = "Report Model Event" + (string.IsNullOrEmpty(projectId) ? "" : " - Project " + projectId);
            ClientSize = new System.Drawing.Size(420, 260);
            cbEventType.Items.AddRange(new object[] { "Milestone", "Issue", "Submission", "Coordination", "Other" });
            // The first type is preselected. The combo box keeps its default editable style, so
            // EventType returns whatever text is typed, not only a listed type.
            cbEventType.SelectedIndex = 0;
            // Two columns: labels at a fixed 80 pixels and inputs filling the rest. The detail row
            // takes the height left after the two 30-pixel rows.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, Padding = new System.Windows.Forms.Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label { Text = "Event type", AutoSize = true }, 0, 0);
            table.Controls.Add(cbEventType, 1, 0);
            table.Controls.Add(new Label { Text = "Date", AutoSize = true }, 0, 1);
            table.Controls.Add(dtDate, 1, 1);
            table.Controls.Add(new Label { Text = "Detail", AutoSize = true }, 0, 2);
            table.Controls.Add(tbDetail, 1, 2);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            // With RightToLeft, Cancel, which is added first, sits rightmost.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            Controls.Add(table);
            Controls.Add(buttons);
            // Enter reports and Esc cancels, and each closes the form with its button's
            // DialogResult.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public string EventType { get { return cbEventType.Text; } }
        public string Detail { get { return tbDetail.Text; } }
        /// <summary>
        /// The picker starts at the date and time the form was built, so Date also carries a time
        /// of day.
        /// </summary>
        public DateTime Date { get { return dtDate.Value; } }
    }
}
