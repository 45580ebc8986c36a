/*
 * Shows the given change requests in a read-only grid, with a bottom bar for picking a status and
 * typing a comment. Clicking Update sends those values for the selected request through the
 * controller. The local request and the grid change only when the controller reports success. The
 * result, or any error, is written to the status label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CentralServerWebServices.Models.SOAP;

namespace ClarityClient.UI
{
    /// <summary>Lists the model's active change requests; the selected one can be given a new status and comment.</summary>
    public class ChangeRequestsForm : Form
    {
        private readonly Controller _controller;
        private readonly IList<ChangeRequest> _requests;
        internal readonly DataGridView gridRequests = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
        };
        internal readonly ComboBox cbStatus = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        internal readonly TextBox tbComment = new TextBox { Width = 260 };
        internal readonly Button btnUpdate = new Button { Text = "Update" };
        internal readonly Button btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
        internal readonly Label lblStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };

        internal ChangeRequestsForm(Controller controller, IList<ChangeRequest> requests)
        {
            _controller = controller;
            _requests = requests;
            Text = "Clarity Change Requests";
            ClientSize = new System.Drawing.Size(800, 400);
            // The list is drop-down only and starts on Completed, so a status is chosen before the
            // user touches it.
            cbStatus.Items.AddRange(new object[] { "Completed", "Rejected", "InProgress" });
            cbStatus.SelectedIndex = 0;
            // The grid reads the request objects through the binding source. Changes made to those
            // objects appear only after Refresh.
            gridRequests.DataSource = new BindingSource { DataSource = _requests };
            btnUpdate.Click += (s, e) => UpdateSelected();
            btnClose.Click += (s, e) => Close();
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35 };
            bar.Controls.AddRange(new Control[] { new Label { Text = "Status", AutoSize = true }, cbStatus, new Label { Text = "Comment", AutoSize = true }, tbComment, btnUpdate, btnClose });
            // The grid is added first, so it is docked last and fills the space the bottom-docked
            // bar and label leave. The label, added last, sits below the bar.
            Controls.Add(gridRequests);
            Controls.Add(bar);
            Controls.Add(lblStatus);
        }

        internal ChangeRequest SelectedRequest
        {
            // Falls back to the first request when no row is current, so an empty list yields
            // null.
            get { return gridRequests.CurrentRow?.DataBoundItem as ChangeRequest ?? _requests.FirstOrDefault(); }
        }

        /// <summary>Sends the chosen status and comment for the selected request to the server.</summary>
        internal void UpdateSelected()
        {
            var request = SelectedRequest;
            if (request == null) return;
            try
            {
                // The local object is changed only after the server confirms, so the grid never
                // shows a status the server refused.
                if (_controller.UpdateChangeRequest(request.Id, cbStatus.Text, tbComment.Text))
                {
                    request.Status = cbStatus.Text;
                    request.Comment = tbComment.Text;
                    gridRequests.Refresh();
                    lblStatus.Text = "Change request " + request.Id + " is now " + request.Status + ".";
                }
                else
                {
                    lblStatus.Text = "The server did not update change request " + request.Id + ".";
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and shown rather than rethrown, and the request keeps its
                // old values.
                ExternalApp.Log("Unable to update change request " + request.Id, ex);
                lblStatus.Text = "Unable to update change request " + request.Id + ": " + ex.Message;
            }
        }
    }
}
