/*
 * Runs two steps in order: Compare reads the chosen kind of model element, wraps each in a
 * ProgramElement and asks the controller for a ProgramUpdate, which show lays out as one grid per
 * tab; UpdateProgram then sends that update and reloads the program. _programUpdate is the state
 * both steps share, and the Update Program button stays disabled until a Compare gets as far as
 * showing it. The option controls are read only when Compare runs, so changing them later has no
 * effect until the next Compare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.Controllers.Space;
using ClarityClient.Objects.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>
    /// Create/Update Program from Model: compares the model's rooms, areas, masses or generic models
    /// with the program, lists what the program would gain (departments, room types, functional areas,
    /// levels, requirements, area updates) and the conflicts, and sends the changes on request.
    /// </summary>
    internal class UpdateProgramFromRevitForm : Form
    {
        private readonly UIDocument _uiDoc;
        private readonly SpaceController _controller;
        internal readonly ComboBox _source;
        internal readonly CheckBox _perElement;
        internal readonly CheckBox _perLevel;
        internal readonly ComboBox _areaOption;
        internal readonly TabControl _tabs;
        internal readonly TextBox _log;
        private readonly Button _update;
        internal ProgramUpdate ProgramUpdate => _programUpdate;
        private ProgramUpdate _programUpdate;

        public UpdateProgramFromRevitForm(UIDocument uiDoc, SpaceController controller)
        {
            _uiDoc = uiDoc;
            _controller = controller;
            SpaceFormLayout.Setup(this, "Create/Update Program from Model", 860, 520);

            _tabs = new TabControl { Dock = DockStyle.Fill };
            Controls.Add(_tabs);
            var table = SpaceFormLayout.Table(this, DockStyle.Top);
            _source = SpaceFormLayout.Row(table, "Elements:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // The items are the enum values themselves, so Compare casts SelectedItem straight
            // back; index 0 makes rooms the default.
            _source.Items.AddRange(new object[] { ActualRoom.CADTypeEnum.Room, ActualRoom.CADTypeEnum.Area, ActualRoom.CADTypeEnum.Mass, ActualRoom.CADTypeEnum.GenericModel });
            _source.SelectedIndex = 0;
            _perElement = SpaceFormLayout.Row(table, "", new CheckBox { Text = "One requirement per element", AutoSize = true });
            _perLevel = SpaceFormLayout.Row(table, "", new CheckBox { Text = "Requirements per level (adds the model's levels to the program)", AutoSize = true });
            _areaOption = SpaceFormLayout.Row(table, "Requirement area:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // Options follow the declared order of AreaOption, and index 0 selects its first
            // value.
            foreach (var o in Enum.GetValues(typeof(AreaOption))) _areaOption.Items.Add(o);
            _areaOption.SelectedIndex = 0;
            _log = SpaceFormLayout.Log(this, 90);
            _update = SpaceFormLayout.Button("Update Program", (s, e) => UpdateProgram());
            _update.Enabled = false;
            SpaceFormLayout.Buttons(this,
                SpaceFormLayout.Button("Close", (s, e) => Close(), DialogResult.Cancel),
                _update,
                SpaceFormLayout.Button("Compare", (s, e) => Compare()));
        }

        private void log(string msg) => SpaceFormLayout.Append(_log, msg);

        internal void Compare()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                var options = new UpdateProgramFromRevitOptions
                {
                    CreateRequirementPerElement = _perElement.Checked,
                    RequirementPerLevel = _perLevel.Checked,
                    AreaOption = (AreaOption)_areaOption.SelectedItem
                };
                var elements = _controller.GetAllElements(_uiDoc, (ActualRoom.CADTypeEnum)_source.SelectedItem)
                    .Select(e => new ProgramElement(e, _controller)).ToList();
                log("Comparing " + elements.Count + " elements with the program...");
                _programUpdate = _controller.CompareModelToWeb(elements, _uiDoc, options, log);
                show();
                // Reached only after show has run on the returned update, so the button is enabled
                // only once a ProgramUpdate is on screen.
                _update.Enabled = true;
            }
            catch (Exception ex)
            {
                log("Error: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void show()
        {
            // Rebuilding every tab from scratch keeps the counts in the tab titles in step with
            // _programUpdate each time it is shown.
            _tabs.TabPages.Clear();
            addTab("Departments", flatten(_programUpdate.Departments));
            addTab("Room Types", _programUpdate.RoomTypes);
            addTab("Functional Areas", _programUpdate.FunctionalAreas);
            // Levels are listed only when the update includes them; otherwise an empty list shows
            // the tab as "Levels (0)".
            addTab("Levels", _programUpdate.IncludeLevel ? (IList)_programUpdate.Levels : new List<ProgramLevel>());
            addTab("New Requirements", _programUpdate.ProgramAdditions);
            addTab("Area Updates", _programUpdate.ProgramAreaUpdates);
            addTab("Assignments", _programUpdate.ProgramAssignments);
            addTab("Conflicts", _programUpdate.ProgramConflicts);
        }

        /// <summary>
        /// Lists departments depth-first, each before its subdepartments: A with subs B and C,
        /// where B has D, gives A, B, D, C. A null list at any depth adds nothing.
        /// </summary>
        private static List<ProgramDepartment> flatten(IEnumerable<ProgramDepartment> departments)
        {
            var all = new List<ProgramDepartment>();
            foreach (var d in departments ?? Enumerable.Empty<ProgramDepartment>())
            {
                all.Add(d);
                all.AddRange(flatten(d.SubDepartments));
            }
            return all;
        }

        private void addTab(string text, IList items)
        {
            // A null list shows as a count of 0 and binds an empty ArrayList, so every tab still
            // gets a grid.
            var page = new TabPage($"{text} ({items?.Count ?? 0})");
            _tabs.TabPages.Add(page);
            SpaceFormLayout.Bind(SpaceFormLayout.Grid(page), items ?? new ArrayList());
        }

        internal void UpdateProgram()
        {
            if (_programUpdate == null)
                return;
            try
            {
                Cursor = Cursors.WaitCursor;
                // The button stays disabled after this call whether it succeeds or fails; only a
                // new Compare enables it.
                _update.Enabled = false;
                // Task.Run moves the async call to the thread pool, so its continuations do not
                // need the UI thread that Wait blocks; any fault comes back wrapped in an
                // AggregateException.
                Task.Run(async () => await _controller.ProcessProgramUpdate(_programUpdate, _uiDoc.Document)).Wait();
                // Redrawn after processing, from the same _programUpdate object the controller was
                // given.
                show();
                log("Program updated. Refreshing the program...");
                // Runs only after the update has been processed, and is waited on the same way as
                // the call above.
                Task.Run(async () => await _controller.RefreshProgramFromAPI()).Wait();
                log("Done.");
            }
            catch (Exception ex)
            {
                while (ex is AggregateException && ex.InnerException != null) ex = ex.InnerException;
                // The unwrapping above turns the AggregateException from Wait into the
                // controller's own error message.
                log("Error: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
