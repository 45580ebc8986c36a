// Stand-in for the vendor's error-report dialog: shows the report and sends it on "Send".
using System.Windows.Forms;

namespace Sytatra.Services.WinForms
{
    public class CustomerErrorReportForm : Form
    {
        private readonly CustomerErrorReport _report;
        internal TextBox TextReport;

        public CustomerErrorReportForm(CustomerErrorReport report)
        {
            _report = report;
            Text = "Error Report - " + CustomerErrorReport.ApplicationName;
            Width = 600; Height = 400;
            TextReport = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, Text = report.ToString() };
            var send = new Button { Text = "Send", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            send.Click += (s, e) => _report.Submit();
            Controls.Add(TextReport);
            Controls.Add(send);
            Controls.Add(close);
            AcceptButton = send;
            CancelButton = close;
        }
    }
}
