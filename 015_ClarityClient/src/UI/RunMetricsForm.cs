/*
 * A dialog with three options, which the caller reads through RunModelMetrics, RunPerfMetrics and
 * SendToClarity after it closes with OK.
 */
using System.Windows.Forms;

namespace ClarityClient.UI
{
    /// <summary>Asks which metrics to run and whether to send them to Clarity.</summary>
    public class RunMetricsForm : Form
    {
        internal readonly CheckBox cbModelMetrics = new CheckBox { Text = "Model metrics", Checked = true, AutoSize = true };
        internal readonly CheckBox cbPerfMetrics = new CheckBox { Text = "Performance Adviser metrics", Checked = true, AutoSize = true };
        internal readonly CheckBox cbSendToClarity = new CheckBox { Text = "Send the results to Clarity", Checked = true, AutoSize = true };
        internal readonly Button btnOK = new Button { Text = "Run", DialogResult = DialogResult.OK };
        internal readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public RunMetricsForm()
        {
            Text = "Model Metrics";
            // The fixed dialog border means the form can't be resized.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(300, 150);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new System.Windows.Forms.Padding(10) };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            panel.Controls.AddRange(new Control[] { cbModelMetrics, cbPerfMetrics, cbSendToClarity });
            // Cancel, which is added first, ends up rightmost.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            Controls.Add(panel);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // at least one group must be run
            cbModelMetrics.CheckedChanged += (s, e) => btnOK.Enabled = RunModelMetrics || RunPerfMetrics;
            cbPerfMetrics.CheckedChanged += (s, e) => btnOK.Enabled = RunModelMetrics || RunPerfMetrics;
        }

        public bool RunModelMetrics { get { return cbModelMetrics.Checked; } }
        public bool RunPerfMetrics { get { return cbPerfMetrics.Checked; } }
        /// <summary>
        /// Independent of the other two, so sending can be turned off while metrics still run.
        /// </summary>
        public bool SendToClarity { get { return cbSendToClarity.Checked; } }
    }
}
