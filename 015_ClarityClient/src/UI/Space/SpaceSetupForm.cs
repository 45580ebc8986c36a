/*
 * Runs a WinForms dialog that links the active Revit model to a Clarity space-programming project
 * and edits the stored SpaceSettings. On Load it fills the Project tab, and connecting to a
 * project builds or reuses a SpaceController that feeds the Parameters and Levels tabs. Both grids
 * are bound to BindingLists that wrap the settings' own lists, so edits in the grids change
 * _settings directly. Pressing OK validates first, copies the remaining control values into
 * _settings, saves them to the model, then pushes level mappings and rescans through the
 * controller. Connect, Disconnect and Refresh rebuild the tabs through setCurrentProjectUI and the
 * render methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sytatra.Services;
using Sytatra.Services.WinForms;

using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using ClarityClient.Objects;
using ClarityClient.Objects.Space;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using ClarityAPI.Objects;
using ClarityAPI.Space;

namespace ClarityClient.UI.Space
{
    public partial class SpaceSetupForm : Form
    {
        #region "Member Vars"
        /// <summary>
        /// Supplies the connection info and the list of projects the user can reach.
        /// </summary>
        private Controller _controller;
        /// <summary>
        /// Projects from the server sorted by name, filled once in renderProject; the project combo
        /// holds these same instances, so selecting by reference works.
        /// </summary>
        private IList<ClarityProject> _availableProjects;
        /// <summary>
        /// Looks up Revit levels and parameters and writes the settings back into the document.
        /// </summary>
        private SpaceSettingsController _space;
        /// <summary>
        /// Active Revit document view; it keys the SpaceController cache and is passed to the
        /// parameter and level lookups.
        /// </summary>
        private UIDocument _uiDoc;
        /// <summary>
        /// The connected project, or null while disconnected; updateModelFromUI and Refresh read
        /// it.
        /// </summary>
        private ClarityProject _currentProject;

        /// <summary>
        /// Settings object changed in place by the whole dialog; the caller's instance is the one
        /// saved on OK.
        /// </summary>
        private SpaceSettings _settings;
        /// <summary>
        /// Live connection for the chosen project; while it is null the Clarity field list and the
        /// program levels are not loaded.
        /// </summary>
        private SpaceController _newSpaceController;
        /// <summary>
        /// Category id whose mappings the parameter grid currently shows; gridView1_CustomRowFilter
        /// filters on it, and while it has no value no rows are filtered.
        /// </summary>
        private long? _currentMapCategory;
        /// <summary>
        /// Suggested mappings from the last renderParams; the recommendations link offers them and
        /// adds them on request.
        /// </summary>
        private List<ParameterMapping> _recommendations;
        private string _defaultMappingCategory = "Mass";

        #endregion

        #region "Constructor"

        /// <summary>
        /// activeTab is a zero-based tab index, and -1 leaves the designer's first tab selected.
        /// </summary>
        internal SpaceSetupForm(Controller c, SpaceSettingsController space, SpaceSettings sets, UIDocument uiDoc, int activeTab = -1)
        {
            InitializeComponent();
            _controller = c;
            _space = space;
            _settings = sets;
            _uiDoc = uiDoc;
            // The cached controller may be null. When it is not, connecting reuses it and does not
            // create a new one, unless the user disconnects first.
            _newSpaceController = SpaceController.GetFromCache(_uiDoc.Document); 
            //now we can just return the current space controller if we have them...
            var connInfo = Controller.GetConnectionInfo();
            // The connection info is only logged here, and a null value does not stop the dialog
            // from opening.
            if (connInfo != null)
            {
                ExternalApp.Log($"Initializing Space Setup Form. Host: {connInfo.Host} Space Controller: {_newSpaceController?.ToString()}");
            }
            else
            {
                ExternalApp.Log($"No connection info?");
            }

            // Item order matters because renderParams falls back to index 0, so "Mass" is the
            // default category; these strings are also turned into category ids by
            // ParameterMapping.GetCategoryId.
            cbMappingCategory.Items.Add("Mass");
            cbMappingCategory.Items.Add("Generic Model");
            cbMappingCategory.Items.Add("Areas");
            cbMappingCategory.Items.Add("Rooms");

            // Both handlers are attached before any data is bound, so the first binding is already
            // filtered by category and new rows get their category.
            gridView1.CustomRowFilter += gridView1_CustomRowFilter;
            gridView1.InitNewRow += gridView1_InitNewRow;

            // SelectTab runs in the constructor, before Load, so the chosen tab is already showing
            // when the form first appears.
            if (activeTab != -1)
            {
                tabControlFFE.SelectTab(activeTab);
            }
        }


        #endregion

        #region "Form / Control Events"

        /// <summary>
        /// The wait cursor covers the server call in renderProject; any failure there is reported
        /// and the dialog stays open with whatever was filled in.
        /// </summary>
        private void onFormLoad(object sender, EventArgs e)
        {
            try
            {
                //block UI...
                Cursor = Cursors.WaitCursor;
                renderTabs();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error getting project list: " + ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        #endregion

        #region "Render Methods"

        /// <summary>
        /// renderProject may already have rendered the parameters and levels through
        /// setCurrentProjectUI, so renderParams can run twice on load; the second run rebinds the
        /// same lists.
        /// </summary>
        private void renderTabs()
        {
            renderProject();
            renderParams();
        }

        /// <summary>
        /// Fills the project combo, restores a saved connection when the stored project id still
        /// exists, then copies the option check boxes and FF&amp;E fields from _settings.
        /// </summary>
        private void renderProject()
        {

            // A null filter argument is passed; the result is sorted by name so the combo lists
            // projects alphabetically.
            _availableProjects = _controller.GetAvailableProjects(null).OrderBy(p => p.Name).ToList();
            {
                // The placeholder string sits at index 0; btnConnect_Click casts the selection to
                // ClarityProject, so picking it gives null and the user is asked to pick a
                // project.
                cbProjectSelection.Items.Add("(select one)");
                foreach (var project in _availableProjects)
                {
                    cbProjectSelection.Items.Add(project);
                }
                //if we have a current project...
                if (!string.IsNullOrEmpty(_settings.ProjectExternalId))
                {
                    // Matching is by external id, so a renamed project is still found; ProjectName
                    // is only used in the message below.
                    var proj = _availableProjects.FirstOrDefault(p => p.Id == _settings.ProjectExternalId);
                    if (proj != null)
                    {
                        // Selecting by the same instance works because the combo holds the objects
                        // from _availableProjects, and DisplayMember "Name" shows their names.
                        cbProjectSelection.SelectedItem = proj;
                        setCurrentProjectUI(proj);
                    }
                    else
                    {
                        // The stale id stays in _settings here; it is cleared only if the user
                        // disconnects or presses OK with no project.
                        MessageBox.Show("This model is connected to Clarity Project: " + _settings.ProjectName + " but the project no longer exists, or you do not have access?");
                        lblConnectionStatus.Text = "STATUS: Invalid Project Connection!";
                    }
                }
                else
                {
                    // No saved project, so the placeholder is shown and the form stays
                    // disconnected.
                    cbProjectSelection.SelectedIndex = 0;
                }
            }

            //load options
            cbPrimaryDesignOptsOnly.Checked = _settings.PrimaryDesignOptionsOnly;
            // These controls are only read back into _settings in updateModelFromUI, which runs on
            // OK.
            cbCurrentPhase.Checked = _settings.CurrentPhaseOnly;
            cbSyncSpaceData.Checked = _settings.SyncSpaceData;
            cbSyncFfeData.Checked = _settings.SyncFfeData;
            textBoxFFEParameter.Text = _settings.FFECodeParameter;
            textBoxFFEFamilyFolder.Text = _settings.FFEFamilyFolders;
        }

        /// <summary>
        /// When called from a worker thread, the call is re-run on the control's UI thread through
        /// Invoke, because WinForms controls may only be changed on the thread that created them.
        /// </summary>
        private void setControlEnabled(Control c, bool enabled)
        {
            if (c.InvokeRequired)
            {
                Action a = () => setControlEnabled(c, enabled);
                c.Invoke(a);
                return;
            }

            c.Enabled = enabled;
        }
        /// <summary>
        /// Same UI-thread marshalling as setControlEnabled, for the Text property.
        /// </summary>
        private void setControlText(Control c, string text)
        {
            if (c.InvokeRequired)
            {
                Action a = () => setControlText(c, text);
                c.Invoke(a);
                return;
            }
            c.Text = text;
        }

        /// <summary>
        /// Connects when proj is set and disconnects when it is null, then re-renders the parameter
        /// and level tabs to match; both paths write the project id and name into _settings.
        /// </summary>
        private void setCurrentProjectUI(ClarityProject proj)
        {
            //set enabled...
            setControlEnabled(cbProjectSelection, proj == null);
            // The caption doubles as state: btnConnect_Click compares it with "Connec&t", so
            // changing either literal changes which branch runs.
            setControlText(btnConnect, proj == null ? "Connec&t" : "Disconnec&t");
            setControlText(lblConnectionStatus, proj == null ? "Status: Not Connected" : "Status: Connecting");
            //set the currentproject...
            _currentProject = proj;
            ExternalApp.Log($"Setting current Space Programming project: {(proj != null ? proj.Name : "(null)")}");

            if (proj != null)
            {
                // _settings gets the project id and name here at once, so the controller created
                // below already sees them.
                _settings.ProjectExternalId = proj.Id;
                _settings.ProjectName = proj.Name;

                // A cached controller from the constructor is reused, so switching projects goes
                // through Disconnect, which clears it.
                if (_newSpaceController == null)
                {
                    // The async create is waited on with .Result on the UI thread; a failure comes
                    // back as an AggregateException, which btnConnect_Click logs with its inner
                    // exceptions.
                    var connInfo = Controller.GetConnectionInfo();
                    //create the new space program...This might fail if we are missing the info? Or the server is down?
                    _newSpaceController = Task.Run(async () => await SpaceController.CreateAsync(connInfo.Host, connInfo.UseSSL, connInfo.Auth, _settings)).Result;
                    SpaceController.RegisterController(_uiDoc.Document, _newSpaceController);
                }

                // This runs only after the controller exists; if creation throws, the label keeps
                // "Status: Connecting".
                lblConnectionStatus.Text = "Status: Connected";
                renderActiveScenario();

                //re-render the param mappings
                renderParams();

                //re-render the levels
                renderLevels();

            }
            else //clear the space programming?
            {
                // Disconnecting clears the level mappings, but the parameter mappings stay, so
                // they carry over to the next project.
                lblScenario.Text = "Scenario: Not Connected";
                _settings.ProjectExternalId = null;
                _settings.ProjectName = null;
                _settings.LevelMappings = new List<LevelMapping>();
                // The old project's controller is dropped, from the cache too, so connecting
                // again creates one for the project then chosen.
                _newSpaceController = null;
                SpaceController.ClearCache(_uiDoc.Document);

                //re-render the param mappings
                renderParams();

                //render empty levels...
                renderLevels();

            }
            ExternalApp.Log($"Connection Status: {lblConnectionStatus.Text} SpaceController: {_newSpaceController?.ToString()}");
        }

        /// <summary>
        /// Shows the active scenario name, or "(None)" when the program has none; with no
        /// controller or program the label is left as it is.
        /// </summary>
        private void renderActiveScenario()
        {
            if (_newSpaceController != null && _newSpaceController.Program != null)
            {
                var s = _newSpaceController.GetActiveScenario();
                if (s != null)
                {
                    lblScenario.Text = "Scenario: " + s.Name;
                }
                else
                {
                    lblScenario.Text = "Scenario: (None)";
                }
            }
        }

        /// <summary>
        /// Binds the parameter grid to all mappings, filtered to the selected category, and refills
        /// the Clarity field, Revit parameter and direction editors and the recommendations link.
        /// </summary>
        private void renderParams()
        {
            //grid and combo categories...
            if (cbMappingCategory.SelectedIndex < 0) //not set...
            {
                //determine the most common...
                //else set out listbox event auto-picks mass..
                string defaultValue = _settings.GetMostCommonMapping();
                // Setting the selection fires onMappingCategoryChange, which calls renderParams
                // again with an index set; this call returns so the grid is not built twice. For
                // example, with no mappings GetMostCommonMapping gives an empty string and "Mass"
                // at index 0 is chosen.
                if (string.IsNullOrEmpty(defaultValue))
                {
                    cbMappingCategory.SelectedIndex = 0;
                    return;
                }
                else
                {
                    // Selection by string only takes effect when the value equals one of the four
                    // item strings.
                    cbMappingCategory.SelectedItem = defaultValue;
                    return;
                }
            }

            // The display string is turned into the category id that CustomRowFilter compares with
            // each mapping's CategoryId.
            var catCode = ParameterMapping.GetCategoryId(cbMappingCategory.SelectedItem.ToString());
            _currentMapCategory = catCode;

            //render the grid with the _settings.ParameterMappings for this type...
            var catMaps = new BindingList<ParameterMapping>(_settings.ParameterMappings);

            // The BindingList wraps _settings.ParameterMappings and does not copy it, so rows
            // added or deleted in the grid change the settings list, and CustomRowFilter's
            // ListSourceRow indexes that same list.
            gridParameters.DataSource = catMaps;

            //populate the clarity params dropdown
            IList<string> clarityFields = new List<string>();
            // Without a controller the Clarity field list stays empty, which is also what the
            // recommendation lookup below receives.
            if (_newSpaceController != null)
            {
                ExternalApp.Log($"Retrieving Clarity Fields...");

                clarityFields = _newSpaceController.GetClarityFields();
                repoClarityFieldLookup.Items.Clear();
                repoClarityFieldLookup.Items.AddRange(clarityFields.ToArray());

                ExternalApp.Log($"Retrieved {clarityFields.Count} fields...");
            }

            //populate the revit params dropdown with the suggested ones in one category...
            //gonna need to add new options for areas and adaptives as well...
            repoRevitParamLookup.DataSource = _space.GetRevitParameters(_uiDoc, _currentMapCategory)
                .OrderBy((s) => s.Source).ThenBy((s) => s.Parameter);

            //populate direction...
            repoDirection.Items.Clear();
            // Every value of MappingDirectionEnum is offered, so validateParameters is what
            // rejects a direction that a field does not allow.
            repoDirection.Items.AddRange(Enum.GetValues(typeof(ParameterMapping.MappingDirectionEnum)));

            //populate recommendations and show/hide linkbutton...
            _recommendations = _space.GetRevitParameterRecommendations(_settings.ParameterMappings, clarityFields, _uiDoc, catCode, cbMappingCategory.SelectedItem.ToString());
            // The link shows the count, for example "See Recommendations (3)" for three
            // suggestions, and is hidden when there are none.
            if (_recommendations.Count > 0)
            {
                linkMappingSuggestions.Text = $"See Recommendations ({_recommendations.Count})";
                linkMappingSuggestions.Visible = true;
            }
            else
            {
                linkMappingSuggestions.Visible = false;
            }

        }

        /// <summary>
        /// Reconciles the saved level mappings with the Revit levels and the program's levels, then
        /// binds the result to the Levels grid and fills the Revit level dropdown.
        /// </summary>
        private void renderLevels()
        {
            //first check to see which levels we already have mapped, match by Unique IDS
            var ToRemove = new List<LevelMapping>();
            // Each mapping is looked up by name and unique id; found ones take the current Revit
            // name and id, and missing ones are collected for removal.
            foreach (var lm in _settings.LevelMappings)
            {
                var foundLevel = _space.GetLevel(_uiDoc.Document, lm.LevelName, lm.LevelUniqueId);

                if (foundLevel != null)
                {
                    //update this mapping 
                    // - update name and unique id... all we really need is the name... 
                    lm.LevelName = foundLevel.Name;
                    lm.LevelUniqueId = foundLevel.UniqueId;
                }
                else
                {
                    //remove this level mapping...
                    ToRemove.Add(lm);
                }
            }
            // Removal happens after the loop because a List cannot be changed while it is being
            // enumerated.
            foreach (var rm in ToRemove)
            {
                _settings.LevelMappings.Remove(rm);
            }
            // Sorting by Ordinal, highest first, replaces the list; for ordinals 1, 3 and 2 the
            // order becomes 3, 2, 1. The BindingList below wraps this new list.
            _settings.LevelMappings = _settings.LevelMappings.OrderByDescending(s => s.Ordinal).ToList();

            //populate the mapping itself...
            var levelMapping = new BindingList<LevelMapping>(_settings.LevelMappings);

            // Without a controller the grid and dropdown are not rebound here.
            if (_newSpaceController != null)
            {
                //get the program levels...
                var progLevels = _newSpaceController.Program.Levels;

                // Adding through the BindingList also appends to _settings.LevelMappings, so
                // program levels not yet mapped become rows with no Revit level; they go after the
                // sorted rows.
                foreach (var pl in progLevels)
                {
                    //see if we already have this?
                    if (levelMapping.FirstOrDefault((e) => e.ProgramLevelId == pl.ExternalId) == null)
                    {
                        levelMapping.Add(new LevelMapping()
                        {
                            ProgramLevelId = pl.ExternalId,
                            ProgramLevelName = pl.Name,
                            Ordinal = pl.Ordinal
                        });
                    }
                }

                //now check for mappings that don't exist...
                var badLevelMappings = new List<LevelMapping>();
                // Mappings whose ProgramLevelId is not among the program's levels, such as ones
                // saved for another project, are dropped from the bound list and from the
                // settings.
                foreach (var lm in levelMapping)
                {
                    var found = progLevels.FirstOrDefault((e) => e.ExternalId == lm.ProgramLevelId);
                    if (found == null)
                    {
                        badLevelMappings.Add(lm);
                    }
                }
                foreach (var lm in badLevelMappings)
                {
                    levelMapping.Remove(lm);
                }

                //finally bind
                gridLevels.DataSource = levelMapping;

                //populate the dropdowns...
                repoLevelComboEdit.Items.Clear();
                // The combo holds level names only, because the grid column edits LevelName;
                // updateModelFromUI later resolves the unique id from that name.
                var levels = _space.GetLevels(_uiDoc.Document);
                repoLevelComboEdit.Items.AddRange(levels.Select((r) => r.Name).ToArray());
            }
        }

        #endregion

        #region "Save-Event"

        /// <summary>
        /// Order matters: validate may throw and stop the save; updateModelFromUI must run before
        /// SaveSettingsToModel; the controller gets the saved settings before the level mappings
        /// are sent and actuals are rescanned.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                //validate for errors...
                validate();

                //update memory model...
                updateModelFromUI();
                //save it to Revit Settings...
                _space.SaveSettingsToModel(_uiDoc.Document, _settings);

                //if we are valid, send the settings to the server
                //and send the ActiveScenario and the updated values back to the server...
                if (_newSpaceController != null)
                {
                    // The controller is given the same settings instance just saved, so later
                    // syncs use the edited values.
                    _newSpaceController.Settings = _settings;
                    sendBackUpdatedConfig();

                    //tell the main app we enabled, so the dock window will load...
                    ExternalApp.EnableSpaceDock(_newSpaceController);

                    //Rescan any actuals?
                    if (_currentProject != null)
                    {
                        // Progress messages from the rescan go to the Revit journal.
                        _newSpaceController.RescanActuals(_uiDoc, (msg) => { _uiDoc.Application.Application.WriteJournalComment(msg, false); });
                    }
                }
                // Only a save that runs to the end sets OK and closes; on an exception the dialog
                // stays open for correction.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (ApplicationException apx)
            {
                //already nice/customer friendly...
                MessageBox.Show(apx.Message);
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER("Space Setup Form", ex);
            }
        }

        /// <summary>
        /// Sends the current level mappings to the server through the controller; with no
        /// controller nothing is sent.
        /// </summary>
        private void sendBackUpdatedConfig()
        {
            if (_newSpaceController != null)
            {
                _newSpaceController.UpdateLevelMapping(_settings.LevelMappings);

            }
        }

        /// <summary>
        /// Parameter rule violations throw and block the save, while missing FF&amp;E folders and
        /// unit mismatches only show warnings and the save goes on.
        /// </summary>
        private void validate()
        {
            validateParameters();

            //validate FFE shit?
            var folders = new List<string>();
            // Each non-empty line of the multiline box is checked as a folder on this machine.
            foreach (var folder in textBoxFFEFamilyFolder.Lines)
            {
                if (!string.IsNullOrEmpty(folder))
                {
                    if (!Directory.Exists(folder))
                    {
                        folders.Add(folder);
                    }
                }
            }
            // Missing folders are listed one per line; they are still saved as typed.
            if (folders.Count > 0)
            {
                MessageBox.Show("Warning: Some folders specified in the FF&E Folders section do not exist on this machine: " + string.Join(Environment.NewLine, folders));
            }
            //continue...

            if (_newSpaceController != null)
            {
                //check the units...
                var dispUnits = _uiDoc.Document.DisplayUnitSystem;
                // For example, an "Imperial" Clarity project in a Revit model whose display units
                // are metric shows the first warning; units other than these two strings are not
                // checked.
                if (_newSpaceController.Program.ProjectSettings.Units == "Imperial" && dispUnits != DisplayUnit.IMPERIAL)
                {
                    TaskDialog.Show("Warning: Unit System Mismatch", "The Clarity Project is using the Imperial system and the Revit Project Metric.");
                }
                else if (_newSpaceController.Program.ProjectSettings.Units == "Metric" && dispUnits != DisplayUnit.METRIC)
                {
                    TaskDialog.Show("Warning: Unit System Mismatch", "The Clarity Project is using the Metric system and the Revit Project Imperial.");
                }
            }
        }

        /// <summary>
        /// Collects every rule violation across all mappings and throws a single
        /// ApplicationException listing them, which btnOK_Click shows as a plain message.
        /// </summary>
        private void validateParameters()
        {
            //validate parameters...
            if (_settings.ParameterMappings == null)
                return;

            var paramIssues = new List<string>();
            foreach (var m in _settings.ParameterMappings)
            {
                // Names are compared in upper case, so "ActualArea" and "actualarea" are treated
                // alike.
                if (m.ClarityParam.ToUpper() == "ACTUALAREA" && m.Direction == ParameterMapping.MappingDirectionEnum.ClarityToRevit)
                {
                    paramIssues.Add("- The ActualArea parameter can only be used with 'Revit-To-Clarity'");
                }
                // Any field under the "ROOMTYPE." prefix may only flow from Clarity to Revit.
                if (m.ClarityParam.ToUpper().StartsWith("ROOMTYPE.") && m.Direction == ParameterMapping.MappingDirectionEnum.RevitToClarity)
                {
                    paramIssues.Add("- The Room Type parameters can only be copied down from Clarity into an instance element - we cannot take instance data back into room types.");
                }

                // The checks below need the downloaded program, so when disconnected only the
                // rules above apply.
                if (_newSpaceController == null)
                    continue;

                //check the cardinality of the project?
                if (!_newSpaceController.Program.ProjectSettings.IsRoomRequirementOneToOne)
                {
                    // When room requirements are not one-to-one, ActualArea is the only field that
                    // may flow Revit-to-Clarity; together with the earlier rule, ActualArea must
                    // always flow that way.
                    if (m.ClarityParam.ToUpper() != "ACTUALAREA" && m.Direction == ParameterMapping.MappingDirectionEnum.RevitToClarity)
                    {
                        paramIssues.Add("- Only the ActualArea Clarity parameter can be used with 'Revit-To-Clarity'");
                    }
                }
                else
                {
                    //If the parameter being pushed out is a calculated param - cannot take back...
                    var clarityParam = m.ClarityParam.ToUpper().Split('.').Last();
                    // The field's last dotted segment is matched with custom parameter names; for
                    // "ROOMTYPE.COST" the name compared is "COST".
                    var cp = _newSpaceController.Program.CustomParameters.FirstOrDefault((cp2) => cp2.Name.ToUpper() == clarityParam);
                    if (cp != null && m.Direction == ParameterMapping.MappingDirectionEnum.RevitToClarity && cp.IsCalculatedParameter)
                    {
                        paramIssues.Add("- Cannot write back to a calculated parameter: " + clarityParam);
                    }
                }
            }
            //check for areas and masses...
            if (_settings.ParameterMappings.Any((m) => m.CategoryId == ParameterMapping.Category_Generic))
            {
                // + Require AreaActual when using Generic Models...
                if (!_settings.ParameterMappings.Where((m) => m.CategoryId == ParameterMapping.Category_Generic).Any((m) => m.ClarityParam.ToUpper() == "ACTUALAREA" && m.Direction == ParameterMapping.MappingDirectionEnum.RevitToClarity))
                {
                    // This rule checks mappings of every category, so it applies even when
                    // disconnected.
                    paramIssues.Add("- If you are using GenericModels, you must include one 'Revit-to-Clarity' parameter mapping that indicates the area of the genericmodel!");
                }
            }

            //If any issues, throw an overall invalid exception...
            if (paramIssues.Count > 0)
            {
                // The message starts with the count, for example "There were 2 parameter
                // issue(s):", followed by each issue on its own line.
                throw new ApplicationException($"There were {paramIssues.Count} parameter issue(s): {Environment.NewLine}{string.Join(Environment.NewLine, paramIssues)}");
            }
        }

        /// <summary>
        /// Copies the remaining control values into _settings; the parameter and level grids are
        /// already bound to the settings' lists, so they need no copying.
        /// </summary>
        private void updateModelFromUI()
        {
            //assumption is that this has been validated by now...

            //update the settings object...
            var project = _currentProject;
            if (project != null)
            {
                _settings.ProjectExternalId = project.Id;
                _settings.ProjectName = project.Name;

                //level mapping was already updated by code ...
            }
            else
            {
                _settings.ProjectExternalId = null;
                _settings.ProjectName = null;
                // With no project the level mappings are emptied, so no stale mappings are saved
                // with an unlinked model.
                _settings.LevelMappings.Clear();
            }

            _settings.CurrentPhaseOnly = cbCurrentPhase.Checked;
            _settings.PrimaryDesignOptionsOnly = cbPrimaryDesignOptsOnly.Checked;
            _settings.SyncSpaceData = cbSyncSpaceData.Checked;
            _settings.SyncFfeData = cbSyncFfeData.Checked;

            // A Revit level picked in the grid sets only LevelName, so the unique id is filled in
            // here from the matching level.
            foreach (var levelMapping in _settings.LevelMappings)
            {
                //update the level
                var l = _space.GetLevel(_uiDoc.Document, levelMapping.LevelName, levelMapping.LevelUniqueId); //get by name first works...
                if (l != null)
                {
                    levelMapping.LevelUniqueId = l.UniqueId;
                }
            }

            //update the ffe data...
            _settings.FFECodeParameter = textBoxFFEParameter.Text;
            _settings.FFEFamilyFolders = textBoxFFEFamilyFolder.Text;
        }

        #endregion

        #region "Project Tab Events"

        /// <summary>
        /// The button's caption decides whether this connects to the selected project or
        /// disconnects.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The caption is set in setCurrentProjectUI; "Connec&t" means not connected.
                if(btnConnect.Text == "Connec&t") //connect
                {
                    // The "(select one)" placeholder is a string, so the cast gives null and the
                    // user is asked to choose.
                    var selectedProject = cbProjectSelection.SelectedItem as ClarityProject;
                    if(selectedProject != null)
                    {
                        setCurrentProjectUI(selectedProject);
                    }
                    else
                    {
                        MessageBox.Show("Please select a project!");
                    }
                }
                else //disconnect
                {
                    setCurrentProjectUI(null);
                }

            }
            catch (AggregateException ae)
            {
                // A controller that fails to be created comes back wrapped from .Result, so each
                // inner exception is logged to show the real cause.
                MessageBox.Show("Unexpected error(s) when setting/unsetting project: " + ae.GetType().Name + ": " + ae.Message);
                ExternalApp.Log("Error: " + ae.GetType().Name + ": " + ae.Message);
                foreach (var inner in ae.InnerExceptions)
                {
                    ExternalApp.Log("==> Inner: " + inner.GetType().Name + ": " + inner.Message);
                }
                ExternalApp.Log(ae.StackTrace);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error when setting/unsetting project: " + ex.GetType().Name + ": " + ex.Message);
                ExternalApp.Log("Error: " + ex.GetType().Name + ": " + ex.Message, ex);
                ExternalApp.Log(ex.StackTrace);

            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        #endregion

        #region "Parameters Tab Events"

        /// <summary>
        /// Deletes the selected grid rows, which removes them from _settings.ParameterMappings
        /// through the bound list.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (gridView1.GetSelectedRows().Length == 0)
                {
                    MessageBox.Show("Please select a row to remove!");
                }
                gridView1.DeleteSelectedRows();
            }
            catch (Exception ex)
            {
                CustomerErrorReport cer = new CustomerErrorReport(ex, GetType().Assembly);
                ErrorHelper.ShowCER(cer);
            }
        }

        /// <summary>
        /// Shows only mappings of the selected category; with no category chosen, the grid's own
        /// filtering applies.
        /// </summary>
        private void gridView1_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            if (_currentMapCategory.HasValue)
            {
                // ListSourceRow indexes the list the grid is bound to, which is this same list.
                var m = _settings.ParameterMappings[e.ListSourceRow];
                if (m != null)
                {
                    e.Visible = (m.CategoryId == _currentMapCategory.Value);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A row added in the grid takes the category chosen in the combo, so it passes the row
        /// filter and stays visible.
        /// </summary>
        private void gridView1_InitNewRow(object sender, InitNewRowEventArgs e)
        {
            //set defaults for a new row...
            var m = gridView1.GetRow(e.RowHandle) as ParameterMapping;
            if (m != null)
            {
                // The category name and its id are both stored, and the id is what the filter and
                // validation compare.
                m.CategoryName = cbMappingCategory.SelectedItem.ToString();
                m.CategoryId = ParameterMapping.GetCategoryId(m.CategoryName);
            }
        }

        /// <summary>
        /// Rebinding with the newly selected category moves _currentMapCategory and refreshes the
        /// parameter lookup and recommendations for it.
        /// </summary>
        private void onMappingCategoryChange(object sender, EventArgs e)
        {
            renderParams();

            //because of custom mappings, requires some custom logic to change what the grid is showing, or when we combine them in the model...
        }

        /// <summary>
        /// Lists the suggested mappings and, if the user says yes, adds all of them to the settings
        /// and re-renders.
        /// </summary>
        private void onRecommendationsClick(object sender, EventArgs e)
        {
            //show list of recommendations?
            try
            {
                // The link is hidden when there is nothing to offer, so it cannot be clicked again
                // with an empty list.
                if (_recommendations == null || _recommendations.Count == 0)
                {
                    MessageBox.Show("Sorry! no recommendations!");
                    linkMappingSuggestions.Visible = false;
                    return;
                }

                var sb = new StringBuilder();
                sb.AppendLine("We have the following suggested mappings to add for " + cbMappingCategory.SelectedItem?.ToString());
                foreach (var rec in _recommendations)
                {
                    sb.AppendLine("Clarity: " + rec.ClarityParam + " to Revit: " + rec.RevitParam);
                }
                sb.AppendLine("Do you want to add these?");

                var dr = MessageBox.Show(this, sb.ToString(), "Recommended mappings to add", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // Appending changes the list the grid is bound to; renderParams rebinds it and
                    // computes the recommendations again.
                    _settings.ParameterMappings.AddRange(_recommendations);
                    renderParams();
                }
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER("Space Setup Form: Recommendations", ex);
            }
        }




        #endregion

        #region "HELP"

        /// <summary>
        /// The help page address is built from a relative help path by SpaceController.GetHelpUrl.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            try
            {
                var url = SpaceController.GetHelpUrl("User_Guide%2FSpaceRevit%2FSetup_Process.htm");

                var p = new Process();
                // UseShellExecute lets Windows open the URL with the default handler and not as a
                // program to run.
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = url;
                p.Start();

            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred trying to launch HTML help! " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Builds a new controller for the connected project even when one is cached, replaces the
        /// cache entry, and re-renders so server-side changes show up; when disconnected it does
        /// nothing.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                if (_currentProject != null)
                {
                    _settings.ProjectExternalId = _currentProject.Id;
                    _settings.ProjectName = _currentProject.Name;

                    // As in setCurrentProjectUI, this waits on the async create; any failure is
                    // caught below and the previous controller stays in use.
                    var connInfo = Controller.GetConnectionInfo();
                    //create the new space program...This might fail if we are missing the info? Or the server is down?
                    _newSpaceController = Task.Run(async () => await SpaceController.CreateAsync(connInfo.Host, connInfo.UseSSL, connInfo.Auth, _settings)).Result;
                    SpaceController.RegisterController(_uiDoc.Document, _newSpaceController);

                    lblConnectionStatus.Text = "Status: Connected";
                    renderActiveScenario();

                    //re-render the param mappings
                    renderParams();

                    //re-render the levels
                    renderLevels();

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error when refreshing project: " + ex.GetType().Name + ": " + ex.Message);
                ExternalApp.Log("Error: " + ex.GetType().Name + ": " + ex.Message, ex);
            }
        }
    }
}
