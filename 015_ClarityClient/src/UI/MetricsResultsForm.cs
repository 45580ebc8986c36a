/*
 * Runs the chosen metric groups on one document, lists the results, and can send, save or show
 * them. MetricController does the work; it gets this form as its IFeedback, so its progress
 * reaches the status label through ShowStatus. RunMetrics runs once the form is first shown and
 * stores Results, which ShowSelected and saveReport then use. Sending happens at the end of the
 * run, and only when it was asked for and the model has an id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers;
using ClarityClient.Objects.Glue;

namespace ClarityClient.UI
{
    /// <summary>
    /// Runs the chosen metrics on the model when shown, lists them, sends them to Clarity when
    /// asked, saves them as an HTML report and shows a result's elements in Revit.
    /// </summary>
    public class MetricsResultsForm : System.Windows.Forms.Form, IFeedback
    {
        private readonly Controller _controller;
        private readonly UIApplication _uiApp;
        private readonly Document _doc;
        /// <summary>
        /// Sending needs both this flag and a non-empty _modelId.
        /// </summary>
        private readonly bool _sendToClarity;
        private readonly string _modelId;
        private readonly bool _runPerf;
        private readonly bool _runModel;
        private readonly MetricController _metrics;

        internal readonly ListView lvResults = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = false };
        internal readonly Label lblStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };
        internal readonly Button btnShow = new Button { Text = "Show Elements", AutoSize = true };
        internal readonly Button btnSave = new Button { Text = "Save Report...", AutoSize = true };
        internal readonly Button btnClose = new Button { Text = "Close" };

        /// <summary>
        /// Empty until the form has been shown and the run has finished.
        /// </summary>
        internal IList<MetricResult> Results { get; private set; } = new List<MetricResult>();

        internal MetricsResultsForm(Controller controller, UIApplication uiApp, Document doc, bool sendToClarity, string modelId, bool runPerf, bool runModel)
        {
            _controller = controller;
            _uiApp = uiApp;
            _doc = doc;
            _sendToClarity = sendToClarity;
            _modelId = modelId;
            _runPerf = runPerf;
            _runModel = runModel;
            _metrics = new MetricController(controller, doc, this);

            Text = "Model Metrics - " + doc.Title;
            ClientSize = new System.Drawing.Size(600, 450);
            lvResults.Columns.Add("Type", 140);
            lvResults.Columns.Add("Metric", 300);
            lvResults.Columns.Add("Value", 80);
            btnShow.Click += (s, e) => ShowSelected();
            btnSave.Click += (s, e) => saveReport();
            btnClose.Click += (s, e) => Close();
            // RightToLeft places the first added control rightmost, so from the left the buttons
            // read Show, Save, Close.
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
            bar.Controls.AddRange(new Control[] { btnClose, btnSave, btnShow });
            // The Fill list is added first so the bar and status label, both docked at the bottom,
            // take their space before it.
            Controls.Add(lvResults);
            Controls.Add(bar);
            Controls.Add(lblStatus);
            Shown += (s, e) => RunMetrics();
        }

        public void ShowStatus(string msg)
        {
            lblStatus.Text = msg;
            // Refresh repaints the label at once, so each message appears even while a long run
            // keeps the UI thread busy.
            lblStatus.Refresh();
        }

        /// <summary>Runs the metrics, lists them and, when asked, sends them to the metrics server (or the last one signed in to).</summary>
        internal void RunMetrics()
        {
            Results = _metrics.Run(_runModel, _runPerf);
            lvResults.Items.Clear();
            foreach (var r in Results)
            {
                // The result is kept in Tag for ShowSelected.
                lvResults.Items.Add(new ListViewItem(new[] { r.MetricType.ToString(), r.Name, r.Value.ToString() }) { Tag = r });
            }
            if (_sendToClarity && !string.IsNullOrEmpty(_modelId))
            {
                // A missing settings object or an empty metrics server falls back to the last
                // signed-in host.
                string server = ExternalApp.GetClaritySettings()?.DefaultServerForMetrics;
                if (string.IsNullOrEmpty(server)) server = CoreController.GetLastHost();
                try
                {
                    _metrics.Send(_modelId, server, Results);
                    ShowStatus(Results.Count + " metrics sent to Clarity server " + server + ".");
                }
                catch (Exception ex)
                {
                    // A failed send is logged and shown in the status line, and the listed results
                    // stay.
                    ExternalApp.Log("Unable to send the metrics to " + server, ex);
                    ShowStatus("Unable to send the metrics to " + server + ": " + ex.Message);
                }
            }
        }

        /// <summary>Selects the elements of the chosen result in Revit and zooms to them.</summary>
        internal void ShowSelected()
        {
            var result = lvResults.SelectedItems.Count > 0 ? lvResults.SelectedItems[0].Tag as MetricResult : null;
            // Nothing happens without a selection, or when MetricController can't show that
            // result.
            if (result == null || !_metrics.CanShow(result)) return;
            // Elements are filtered by the same CanShow test, and nothing is shown when none of
            // them pass.
            var ids = result.Elements.Where(_metrics.CanShow).Select(e => e.Id).ToList();
            if (ids.Count == 0) return;
            // The selection is set first, then the view zooms to the same ids.
            _uiApp.ActiveUIDocument.Selection.SetElementIds(ids);
            _uiApp.ActiveUIDocument.ShowElements(ids);
        }

        private void saveReport()
        {
            // The dialog is disposed when the using block ends, whether or not a file was chosen.
            using (var dlg = new SaveFileDialog { Filter = "HTML files (*.html)|*.html", FileName = "Metrics.html" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Writes only after the user confirms, using the Results of the last run.
                    _metrics.Save(Results, dlg.FileName);
                    ShowStatus("Saved " + dlg.FileName);
                }
            }
        }
    }
}
