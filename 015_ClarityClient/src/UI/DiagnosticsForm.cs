/*
 * Builds a plain-text report of the add-in's connections and can post it to support. The
 * constructor runs RunChecks when the form is first shown and again on each Run Checks click,
 * replacing the report text each time. RunChecks writes version and machine facts, then probes the
 * signed-in Clarity server, the accelerator's local service and each Revit Server host. Each probe
 * goes through check, so a failing call becomes a FAILED line instead of ending the report. Send
 * to Support posts the report text currently shown, together with the entered e-mail and problem.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using ClarityClient.Controllers;

namespace ClarityClient.UI
{
    /// <summary>
    /// Checks the connections that the add-in uses (the Clarity server, the Revit Server central
    /// host of the active model and the accelerator) and can send the findings, with the journal,
    /// to support (CERController.SendDiagnostics).
    /// </summary>
    public class DiagnosticsForm : Form
    {
        private readonly UIApplication _uiApp;
        private readonly Controller _controller;

        /// <summary>
        /// Send to Support sends this box's text, so it carries the output of the latest run.
        /// </summary>
        internal readonly TextBox tbReport = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
        internal readonly TextBox tbEmail = new TextBox { Width = 180 };
        internal readonly TextBox tbDescription = new TextBox { Width = 260 };
        internal readonly Button btnRun = new Button { Text = "Run Checks" };
        internal readonly Button btnSend = new Button { Text = "Send to Support", AutoSize = true };
        internal readonly Button btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel };

        public DiagnosticsForm(UIApplication uiApp)
        {
            _uiApp = uiApp;
            _controller = new Controller(uiApp);
            Text = "Clarity Diagnostics";
            ClientSize = new System.Drawing.Size(700, 480);
            btnRun.Click += (s, e) => tbReport.Text = RunChecks();
            // sendToSupport is async void and catches its own errors, so none escape the click
            // handler.
            btnSend.Click += (s, e) => sendToSupport();
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bar.Controls.AddRange(new Control[] { new Label { Text = "Your e-mail", AutoSize = true }, tbEmail, new Label { Text = "Problem", AutoSize = true }, tbDescription, btnRun, btnSend, btnClose });
            Controls.Add(tbReport);
            Controls.Add(bar);
            // Esc triggers btnClose, whose Cancel result closes the form.
            CancelButton = btnClose;
            Shown += (s, e) => tbReport.Text = RunChecks();
        }

        /// <summary>The connection facts and the result of each check, one a line.</summary>
        internal string RunChecks()
        {
            var sb = new StringBuilder();
            var app = _uiApp.Application;
            sb.AppendLine("Clarity Client " + typeof(DiagnosticsForm).Assembly.GetName().Version + " in " + app.VersionName + " " + app.VersionBuild);
            sb.AppendLine("Machine: " + Environment.MachineName + "  User: " + Environment.UserName);

            // An empty last host is taken as not signed in, and the manifest probe is skipped.
            string host = CoreController.GetLastHost();
            if (string.IsNullOrEmpty(host))
            {
                sb.AppendLine("Clarity server: not signed in");
            }
            else
            {
                sb.AppendLine("Clarity server: " + host + (_controller.IsSSL(host) ? " (https)" : "") + "  user: " + CoreController.GetCurrentUser(host));
                sb.AppendLine("  manifest: " + check(() =>
                {
                    var manifest = _controller.GetClarityManifest(host);
                    // A null manifest, or one without a base product, still reports "answered",
                    // which tells a reply without product details apart from a FAILED line.
                    return manifest?.BaseProduct == null ? "answered" : manifest.BaseProduct.Name + " " + manifest.BaseProduct.Version;
                }));
            }

            string accelerator = app.CurrentRevitServerAccelerator;
            sb.AppendLine("Revit Server accelerator: " + (string.IsNullOrEmpty(accelerator) ? "(none)" : accelerator));
            if (!string.IsNullOrEmpty(accelerator))
            {
                sb.AppendLine("  local service alive: " + check(() =>
                {
                    // The channel is closed after the call, and a throw from either call becomes a
                    // FAILED line through check.
                    var local = Controller.CreateRSChannel<LocalService.LocalService>(accelerator, "LocalService");
                    bool alive = local.IsServiceAlive();
                    ((IClientChannel)local).Close();
                    return alive.ToString();
                }));
            }

            string server;
            // ActiveUIDocument is null when no document is open, so a null document is then passed
            // in; the model's server comes back through the out parameter and may be null.
            string modelId = _controller.GetModelId(_uiApp.ActiveUIDocument?.Document, out server);
            sb.AppendLine("Active model: " + (modelId ?? "(none or not saved)"));
            var hosts = _controller.GetHostServers();
            sb.AppendLine("Revit Server hosts (" + Controller.RSNFile + "): " + (hosts.Count == 0 ? "(none)" : string.Join(", ", hosts)));
            // The configured hosts plus the active model's server are deduplicated
            // case-insensitively, keeping the first spelling; e.g. hosts RS1 and rs2 with server
            // RS2 probe only RS1 and rs2.
            foreach (var rs in hosts.Concat(server == null ? new string[0] : new[] { server }).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                sb.AppendLine("  " + rs + " model service alive: " + check(() =>
                {
                    var model = Controller.CreateRSChannel<RSModelService.ModelService>(rs, "ModelService");
                    // Each model service call carries a session token made by
                    // Controller.CreateRSSessionToken.
                    var response = model.IsServiceAlive(new RSModelService.IsServiceAliveRequest(Controller.CreateRSSessionToken()));
                    ((IClientChannel)model).Close();
                    return response.IsServiceAliveResult.ToString();
                }));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs one probe and turns any exception into text, e.g. a TimeoutException becomes
        /// "FAILED: TimeoutException: " plus its message, so one unreachable service doesn't stop
        /// the remaining checks.
        /// </summary>
        private static string check(Func<string> probe)
        {
            try
            {
                return probe();
            }
            catch (Exception ex)
            {
                return "FAILED: " + ex.GetType().Name + ": " + ex.Message;
            }
        }

        private async void sendToSupport()
        {
            try
            {
                // The key and value arrays line up by index: the single key Host pairs with the
                // last signed-in host, or with an empty string when there is none. The recording
                // journal's file name is passed along with the report text.
                await CERController.SendDiagnostics(tbEmail.Text, "support", "", tbDescription.Text,
                    new[] { "Host" }, new[] { CoreController.GetLastHost() ?? "" }, tbReport.Text, _uiApp.Application.RecordingJournalFilename);
                // After the await the code resumes on the UI thread, so the message box can be
                // owned by this form.
                MessageBox.Show(this, "The diagnostics were sent.", Text);
            }
            catch (Exception ex)
            {
                // Any failure, including one raised inside SendDiagnostics, is reported here
                // rather than leaving the async void method.
                MessageBox.Show(this, "Unable to send the diagnostics: " + ex.Message, Text);
            }
        }
    }
}
