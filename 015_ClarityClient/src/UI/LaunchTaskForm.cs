/*
 * Lets the user pick a launchable task on one host, adjust its parameters and targets, and start
 * it. Selecting a task calls SelectTask, which reloads the parameter grid and target list from the
 * server; the constructor selects the first task, so these fill at once. Launch reads the grid
 * through ParameterBody and then either claims the created tasks and runs each one here through
 * LocalTasksController, or has the server run the task. LastLaunchedId is what Show Status opens,
 * and WriteLine, the ILogView member, feeds both the log box and the add-in log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ClarityClient.Controllers;
using ClarityClient.Helpers;
using ClarityClient.Objects;

namespace ClarityClient.UI
{
    /// <summary>
    /// Lists the tasks that can be launched for the model's project. The chosen task's parameters
    /// can be overridden, and its targets picked when the task allows it; Launch starts it on the
    /// server for the current model or the whole project, or runs it here when it is processed locally.
    /// </summary>
    public class LaunchTaskForm : Form, ILogView
    {
        private readonly Controller _controller;
        private readonly LocalTasksController _local;
        private readonly List<LaunchableTask> _tasks;
        /// <summary>
        /// Every server call made from this form goes to this host.
        /// </summary>
        private readonly string _host;

        internal readonly ListBox lbTasks = new ListBox { Dock = DockStyle.Left, Width = 220 };
        internal readonly DataGridView gridParameters = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        internal readonly CheckedListBox clbTargets = new CheckedListBox { Dock = DockStyle.Bottom, Height = 90, CheckOnClick = true };
        internal readonly CheckBox cbCurrentModel = new CheckBox { Text = "Current model only", Checked = true, AutoSize = true };
        internal readonly TextBox tbLog = new TextBox { Dock = DockStyle.Bottom, Height = 90, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        internal readonly Button btnLaunch = new Button { Text = "Launch" };
        internal readonly Button btnStatus = new Button { Text = "Show Status", Enabled = false, AutoSize = true };
        internal readonly Button btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel };

        /// <summary>
        /// Stays 0 until a launch yields an id; a failed launch leaves the previous value.
        /// </summary>
        internal int LastLaunchedId { get; private set; }

        internal LaunchTaskForm(Controller controller, LocalTasksController local, List<LaunchableTask> tasks, string host)
        {
            _controller = controller;
            _local = local;
            _tasks = tasks;
            _host = host;
            Text = "Launch Clarity Task - " + host;
            ClientSize = new System.Drawing.Size(720, 460);
            gridParameters.Columns.Add("Name", "Parameter");
            gridParameters.Columns.Add("Value", "Value");
            gridParameters.Columns[0].ReadOnly = true;
            // The list shows each task by its ToString, and SelectedItem gives the task object
            // back.
            lbTasks.Items.AddRange(tasks.Cast<object>().ToArray());
            lbTasks.SelectedIndexChanged += (s, e) => SelectTask(lbTasks.SelectedItem as LaunchableTask);
            btnLaunch.Click += (s, e) => Launch();
            btnStatus.Click += (s, e) => _controller.LaunchTaskHostLocation(_host, LastLaunchedId);
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35 };
            bar.Controls.AddRange(new Control[] { cbCurrentModel, btnLaunch, btnStatus, btnClose });
            // The Fill grid is added first because WinForms docks the most recently added controls
            // first: the bar, log, task list and targets claim their edges and the grid gets the
            // space left over.
            Controls.Add(gridParameters);
            Controls.Add(clbTargets);
            Controls.Add(lbTasks);
            Controls.Add(tbLog);
            Controls.Add(bar);
            CancelButton = btnClose;
            // Setting SelectedIndex raises SelectedIndexChanged, so the first task's details load
            // during construction; with no tasks nothing is selected and Launch returns 0.
            if (lbTasks.Items.Count > 0) lbTasks.SelectedIndex = 0;
        }

        internal LaunchableTask SelectedTask { get { return lbTasks.SelectedItem as LaunchableTask; } }

        public void WriteLine(string msg)
        {
            tbLog.AppendText(msg + Environment.NewLine);
            ExternalApp.Log(msg);
        }

        /// <summary>Shows the task's parameters (with their defaults) and, if it takes them, its targets.</summary>
        internal void SelectTask(LaunchableTask task)
        {
            // Both lists are cleared before the null check, so losing the selection empties them.
            gridParameters.Rows.Clear();
            clbTargets.Items.Clear();
            if (task == null) return;
            // A task that isn't file scoped can only run for the whole project, so the option is
            // unchecked and disabled.
            cbCurrentModel.Enabled = task.FileScoped;
            cbCurrentModel.Checked = task.FileScoped;
            try
            {
                if (task.IsCustomizable)
                {
                    // A null parameter list from the server is treated as empty.
                    foreach (var p in _controller.GetTaskParametersViaHttp(_host, task.Id) ?? new List<Objects.LaunchableTaskParameter>())
                    {
                        int row = gridParameters.Rows.Add(p.Name, p.ParameterDefault);
                        // Read-only parameters keep their default value in the body that Launch
                        // sends.
                        gridParameters.Rows[row].ReadOnly = p.ReadOnly;
                        // The tooltip uses the display name and falls back to the hint when the
                        // display name is null.
                        gridParameters.Rows[row].Cells[0].ToolTipText = p.DisplayName ?? p.HintTip;
                    }
                }
                // The target list is hidden for tasks whose targets can't be chosen.
                clbTargets.Visible = task.IsTargetCustomizable;
                if (task.IsTargetCustomizable)
                {
                    foreach (var t in _controller.GetTaskTargets(_host, task.Id) ?? new List<LaunchableTaskTargetModel>())
                    {
                        clbTargets.Items.Add(t.Path, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while reading details is logged, and any rows already added stay in
                // the grid.
                WriteLine("Unable to read the task's details: " + ex.Message);
            }
        }

        /// <summary>The parameter values as entered, by parameter name.</summary>
        internal Dictionary<string, string> ParameterBody()
        {
            // Keyed by the Name cell, so a repeated name keeps the last row's value;
            // Convert.ToString turns an empty cell into an empty string. A task without
            // customizable parameters gives an empty body.
            var body = new Dictionary<string, string>();
            foreach (DataGridViewRow row in gridParameters.Rows)
            {
                body[Convert.ToString(row.Cells[0].Value)] = Convert.ToString(row.Cells[1].Value);
            }
            return body;
        }

        /// <summary>Launches the selected task; returns the id of the (first) task created, 0 when none.</summary>
        internal int Launch()
        {
            var task = SelectedTask;
            if (task == null) return 0;
            // Read once, so both launch routes send the same values.
            var body = ParameterBody();
            try
            {
                if (task.IsLocalProcessed)
                {
                    // Returns the ids of the created tasks, which are then run here one after
                    // another.
                    var ids = _controller.LaunchTaskAndClaimViaHttp(_host, task, cbCurrentModel.Checked, body);
                    // The local controller is given the task and its parameter values before any
                    // of the tasks run.
                    _local.SetLaunchableTask(task, body);
                    foreach (int id in ids)
                    {
                        string msg = "";
                        // Each task is re-read from the server by id before it runs; messages come
                        // back through msg, and progress arrives through this form as the log
                        // view.
                        _local.LaunchTaskLocal(_host, _controller.GetTaskViaHttp(_host, id), this, ref msg);
                        if (!string.IsNullOrEmpty(msg)) WriteLine(msg);
                    }
                    // FirstOrDefault gives 0 when no task was created, which keeps Show Status
                    // disabled.
                    LastLaunchedId = ids.FirstOrDefault();
                }
                else
                {
                    var targets = clbTargets.CheckedItems.Cast<object>().Select(o => o.ToString()).ToList();
                    // With no targets checked, null is sent instead of an empty list.
                    LastLaunchedId = _controller.LaunchTaskViaHttp(_host, task, cbCurrentModel.Checked, body, targets.Count > 0 ? targets : null);
                }
                WriteLine("Launched task '" + task.Name + "': id " + LastLaunchedId);
                btnStatus.Enabled = LastLaunchedId > 0;
                return LastLaunchedId;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and 0 is returned, while LastLaunchedId and the
                // status button keep their previous state.
                WriteLine("Unable to launch task '" + task.Name + "': " + ex.Message);
                return 0;
            }
        }
    }
}
