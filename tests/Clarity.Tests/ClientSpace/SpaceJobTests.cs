using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.ViewModels;
using ClarityClient.Controllers.Space;
using ClarityClient.Commands.Space;
using ClarityClient.UI.Space;
using Xunit;

namespace Clarity.Tests.ClientSpace
{
    /// <summary>The space-programming commands, run as Revit runs them, against the central server stand-in.</summary>
    [Collection("ClarityClient")]
    public class SpaceJobTests
    {
        /// <summary>
        /// The one fixture instance that xUnit passes to every test class in the "ClarityClient"
        /// collection, so the server state and the Revit session carry over from test to test.
        /// </summary>
        private readonly Clarity.Tests.Client.ClientFixture _f;

        public SpaceJobTests(Clarity.Tests.Client.ClientFixture f)
        {
            _f = f;
        }

        /// <summary>
        /// SyncCommand shows SpaceSyncForm modally, so the action is queued before Run; it calls
        /// Sync directly instead of clicking, then closes the form so that Run can return.
        /// </summary>
        [Fact]
        public void SyncSpaces_SendsTheModelsRoomsAsActuals()
        {
            using (var s = new SpaceSession(_f))
            {
                SpaceSyncForm shown = null;
                Clarity.Tests.Client.ClientFixture.WhenShown<SpaceSyncForm>(form =>
                {
                    shown = form;
                    form.Sync();
                    form.Close();
                });

                Assert.Equal(Result.Succeeded, s.Run(new SyncCommand()));

                // The session's model holds three rooms, 601, 602 and 603, so a sync sends three
                // actuals.
                var actuals = s.Program.Lists["Actuals"];
                Assert.Equal(3, actuals.Count);
                // The ids are read case-insensitively and sorted, so the test does not depend on
                // the order of the server list or on the casing of its keys.
                Assert.Equal(new[] { "req-exam", "req-storage", "req-waiting" }, actuals.Select(a => (string)a.GetValue("RequirementId", System.StringComparison.OrdinalIgnoreCase)).OrderBy(x => x));
                Assert.Contains("Sync complete.", shown._log.Text);
                // A single CADModels entry shows that the model is registered once along with its
                // rooms.
                Assert.Single(s.Program.Lists["CADModels"]);
            }
        }

        /// <summary>A furniture family placed in the exam room, its type coded as the exam table the program asks for.</summary>
        private const string ExamTable = ",{\"id\":801,\"class\":\"Family\",\"name\":\"Exam Table\",\"category\":\"OST_Furniture\"}" +
            ",{\"id\":802,\"class\":\"FamilySymbol\",\"name\":\"Standard\",\"family\":801,\"category\":\"OST_Furniture\",\"params\":[{\"name\":\"Type Mark\",\"text\":\"EX-TABLE\"}]}" +
            ",{\"id\":803,\"class\":\"FamilyInstance\",\"name\":\"Exam Table\",\"type\":802,\"level\":311,\"phase\":321,\"point\":[3,3,0]}";

        /// <summary>
        /// Single throws when no form of type T is open and also when two are open, so a form that
        /// an earlier test left open makes this lookup fail; this is why each test closes its forms
        /// in finally.
        /// </summary>
        private static T openForm<T>() where T : Form
        {
            return System.Windows.Forms.Application.OpenForms.OfType<T>().Single();
        }

        /// <summary>
        /// The report form stays open after ActualsReportsCommand returns, so it is read after Run
        /// and not through WhenShown.
        /// </summary>
        [Fact]
        public void ActualVsPlanned_ListsTheUnmetRequirement()
        {
            using (var s = new SpaceSession(_f))
            {
                Assert.Equal(Result.Succeeded, s.Run(new ActualsReportsCommand()));

                var report = openForm<ActualVsPlannedReport>();
                try
                {
                    var incomplete = report._incomplete.Rows.Cast<DataGridViewRow>().Select(r => (IncompleteRequirementVM)r.DataBoundItem).ToList();
                    // Exam is the only requirement not yet met: two rooms are planned and one is
                    // in the model, while the actuals grid lists all three rooms.
                    var exam = Assert.Single(incomplete);
                    Assert.Equal("Exam", exam.RoomType);
                    Assert.Equal(2, exam.PlannedRooms);
                    Assert.Equal(1, exam.ActualRooms);
                    Assert.Equal(3, report._actuals.Rows.Count);
                }
                finally
                {
                    report.Close();
                }
            }
        }

        /// <summary>
        /// The check form is not closed here; Check is run on it and the results form it opens is
        /// read after Run.
        /// </summary>
        [Fact]
        public void AdjacencyRuleCheck_ReportsTheWaitingRoomTooFarFromTheExamRoom()
        {
            using (var s = new SpaceSession(_f))
            {
                AdjacencyRuleCheckForm check = null;
                Clarity.Tests.Client.ClientFixture.WhenShown<AdjacencyRuleCheckForm>(form =>
                {
                    check = form;
                    form.Check();
                });

                Assert.Equal(Result.Succeeded, s.Run(new AdjacencyRuleCheckCommand()));

                var results = openForm<AdjacencyRuleResultsForm>();
                try
                {
                    // The single result is for room 601 and is a failure, and the results tree
                    // shows it as the first child of the first node.
                    var result = Assert.Single(check.RuleCheckResults);
                    Assert.False(result.Passed);
                    Assert.Equal(601, result.ElementId);
                    Assert.Contains("FAILED", results._tree.Nodes[0].Nodes[0].Text);
                }
                finally
                {
                    results.Close();
                }
            }
        }

        [Fact]
        public void DoorToDoorRule_TooFarApartIsDecidedByTheNearestDoors()
        {
            // The exam room's west door is 35 ft from the waiting room's door, its east door 25 ft.
            string door = ",{{\"id\":{0},\"class\":\"FamilyInstance\",\"name\":\"Door\",\"category\":\"OST_Doors\",\"level\":311,\"point\":[{1},5,0],\"fromRoom\":{2}}}";
            // string.Format turns the doubled braces into literal JSON braces. Doors 901 at x=0
            // and 902 at x=10 open from room 601, and door 903 at x=35 opens from room 602.
            using (var s = new SpaceSession(_f, string.Format(door, 901, 0, 601) + string.Format(door, 902, 10, 601) + string.Format(door, 903, 35, 602)))
            {
                // The controller is built directly from the signed-in connection and the model's
                // settings, so ValidateRule can be called on two rooms without going through a
                // command or a form.
                var connection = ClarityClient.Controller.GetConnectionInfo();
                var controller = SpaceController.CreateAsync(connection.Host, connection.UseSSL, connection.Auth, new SpaceSettingsController().ReadSettingsFromModel(s.Doc)).Result;
                var checker = ClarityClient.Helpers.RuleChecker.GetRuleCheckerFoCADTypes(ActualRoom.CADTypeEnum.Room, ActualRoom.CADTypeEnum.Room, s.UIDoc, controller);
                // The rule sets a distance of 30. The nearest pair of doors, 902 and 903, are 25
                // apart (35 − 10), and the farther pair, 901 and 903, are 35 apart, so a reported
                // distance of 25 shows that the nearest doors decide the rule.
                var rule = new AdjacencyRule { AdjacencyType = AdjacencyType.Interior, RequirementType = RequirementType.TooFarApart, Distance = 30 };

                var result = checker.ValidateRule(s.Doc.GetElement(new ElementId(601L)), s.Doc.GetElement(new ElementId(602L)), rule);

                Assert.False(result.Passed);
                Assert.Equal(25, result.Distance, 3);
            }
        }

        [Fact]
        public void ConvertToRooms_MakesARoomFromAnArea()
        {
            // A 10 × 10 area spans x 80–90 with its point at x=85, and its RequirementId of 1 is
            // the exam requirement, as the unplaced-rooms test shows.
            string area = ",{\"id\":701,\"class\":\"Area\",\"category\":\"OST_Areas\",\"name\":\"Exam 2\",\"level\":311,\"point\":[85,5,0],\"boundary\":[[80,0],[90,0],[90,10],[80,10]],\"params\":[{\"name\":\"RequirementId\",\"integer\":1}]}";
            using (var s = new SpaceSession(_f, area))
            {
                Clarity.Tests.Client.ClientFixture.WhenShown<ConvertToRoomsForm>(form =>
                {
                    // The source list is set to Area before Convert, so the area is converted and
                    // not the existing rooms.
                    form._source.SelectedItem = ActualRoom.CADTypeEnum.Area;
                    form.Convert();
                    form.Close();
                });

                Assert.Equal(Result.Succeeded, s.Run(new ConvertToRoomsCommand()));

                var rooms = new FilteredElementCollector(s.Doc).OfClass(typeof(Room)).Cast<Room>().ToList();
                // Four rooms are the three seeded rooms, 601, 602 and 603, plus the converted one.
                // The converted room is found by excluding those three ids, and it keeps the
                // area's requirement and its x of 85.
                Assert.Equal(4, rooms.Count);
                var converted = rooms.Single(r => r.Id.Value != 601 && r.Id.Value != 602 && r.Id.Value != 603);
                Assert.Equal(1, converted.LookupParameter("RequirementId").AsInteger());
                Assert.Equal(85, ((LocationPoint)converted.Location).Point.X, 3);
            }
        }

        [Fact]
        public void CreateUnplacedRooms_AddsTheMissingExamRoom()
        {
            using (var s = new SpaceSession(_f))
            {
                // SpaceCommandRooms leaves CreateRoomsForm open, so the form is driven after Run
                // returns.
                Assert.Equal(Result.Succeeded, s.Run(new SpaceCommandRooms()));

                var form = openForm<CreateRoomsForm>();
                try
                {
                    // Only the second exam room is missing, so the form lists exactly one
                    // requirement.
                    Assert.Single(form._requirements.Items);
                    form.CreateChecked();
                }
                finally
                {
                    form.Close();
                }

                var rooms = new FilteredElementCollector(s.Doc).OfClass(typeof(Room)).Cast<Room>().ToList();
                Assert.Equal(4, rooms.Count);
                // After CreateChecked two rooms carry RequirementId 1: the existing exam room and
                // the new one.
                Assert.Equal(2, rooms.Count(r => r.LookupParameter("RequirementId").AsInteger() == 1));
            }
        }

        [Fact]
        public void CheckFFE_CountsTheExamTableInTheExamRoom()
        {
            // ExamTable adds a family, a type with Type Mark EX-TABLE and one instance, 803, at
            // (3,3) in room 601.
            using (var s = new SpaceSession(_f, ExamTable))
            {
                Clarity.Tests.Client.ClientFixture.WhenShown<FFEForm>(form => form.Check());

                Assert.Equal(Result.Succeeded, s.Run(new FFECommand()));

                var results = openForm<FFEResultForm>();
                try
                {
                    // The program asks for one EX-TABLE and the model has one, so the table
                    // appears once under Required and nothing is listed under NotRequired.
                    var row = Assert.Single(results.Required);
                    Assert.Equal("EX-TABLE", row.FFECode);
                    Assert.Equal(1, row.QuantityRequired);
                    Assert.Equal(1, row.ActualQuantity);
                    Assert.Empty(results.NotRequired);
                }
                finally
                {
                    results.Close();
                }
            }
        }

        [Fact]
        public void SyncFFE_SendsTheFurnitureCountOfTheSyncedRooms()
        {
            // The rooms are synced first, because the furniture sync sends counts for synced
            // rooms.
            using (var s = new SpaceSession(_f, ExamTable))
            {
                Clarity.Tests.Client.ClientFixture.WhenShown<SpaceSyncForm>(form => { form.Sync(); form.Close(); });
                Assert.Equal(Result.Succeeded, s.Run(new SyncCommand()));
                // Setting DialogResult on a modal form closes it, so the config dialog returns OK
                // and the command goes on to SyncFFE. Both actions are registered before Run, and
                // each acts on the first visible form of its own type.
                Clarity.Tests.Client.ClientFixture.WhenShown<SyncFFEFormConfig>(form => { form.DialogResult = DialogResult.OK; });
                Clarity.Tests.Client.ClientFixture.WhenShown<SyncFFE>(form => { form.Sync(); form.Close(); });

                Assert.Equal(Result.Succeeded, s.Run(new SyncFFECommand()));

                // One row is sent for the one table, and it carries the type's code and a quantity
                // of 1.
                var ffe = Assert.Single(s.Program.Lists["ActualsFFE"]);
                Assert.Equal("EX-TABLE", (string)ffe.GetValue("FFECode", StringComparison.OrdinalIgnoreCase));
                Assert.Equal(1, (int)ffe.GetValue("Quantity", StringComparison.OrdinalIgnoreCase));
            }
        }
            /// <summary>Clicks a designer button of a form as the user does (the button may sit on a tab not in view).</summary>
        private static void click(Control form, string name)
        {
            // The button is looked up first by its Name among all descendants; if none matches, it
            // is looked up by its Text (as "OK" in the align test), and then there must be exactly
            // one such button.
            var button = form.Controls.Find(name, true).OfType<Button>().SingleOrDefault()
                ?? all(form).OfType<Button>().Single(b => b.Text == name);
            // OnClick is protected, so it is called through reflection. Calling it raises Click
            // without PerformClick's check that the button can be selected, a check that a button
            // on a hidden tab fails.
            typeof(Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        private static System.Collections.Generic.IEnumerable<Control> all(Control parent)
        {
            // Lists every descendant depth first, each control before its own children, so buttons
            // nested in panels or tab pages are found.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(all(c)));
        }

        [Fact]
        public void Setup_LinksTheModelToTheChosenProject()
        {
            // With linked: false the model is not yet tied to a project, so the setup must make
            // the link.
            using (var s = new SpaceSession(_f, linked: false))
            {
                string shown = null;
                Clarity.Tests.Client.ClientFixture.WhenShown<SpaceSetupForm>(form =>
                {
                    var projects = (ComboBox)form.Controls.Find("cbProjectSelection", true).Single();
                    // The first item of the combo is skipped, and the project is matched by a Name
                    // property read through reflection, because the item type is not referenced
                    // here. Single fails if no project or more than one project is named "Hospital
                    // Wing".
                    projects.SelectedItem = projects.Items.Cast<object>().Skip(1).Single(p => (string)p.GetType().GetProperty("Name").GetValue(p) == "Hospital Wing");
                    shown = projects.GetItemText(projects.SelectedItem);
                    click(form, "btnConnect");
                    // OK saves the link, then opens the WPF dock pane, which Mono lacks: its error report is closed.
                    Clarity.Tests.Client.ClientFixture.WhenShown<Form>(report => report.Close(), report => !(report is SpaceSetupForm));
                    click(form, "btnOK");
                    form.Close();
                });

                Assert.Equal(Result.Succeeded, s.Run(new SpaceSetupCommand()));

                Assert.Equal("Hospital Wing", shown);
                var settings = new SpaceSettingsController().ReadSettingsFromModel(s.Doc);
                // The project id and name saved in the model, and the controller cached for the
                // document, are the evidence that OK stored the link.
                Assert.Equal(SpaceSession.ProjectId, settings.ProjectExternalId);
                Assert.Equal("Hospital Wing", settings.ProjectName);
                Assert.NotNull(SpaceController.GetFromCache(s.Doc));
            }
        }

        [Fact]
        public void Setup_DisconnectedAndConnectedToAnotherProject_ShowsThatProjectsLevels()
        {
            // A second project with one level is added to the shared server state, and the finally
            // block removes it so other tests see the original project list.
            var annex = new CentralServerStandIn.ProjectRecord { Id = "6b1d2e3f-4a5b-4c6d-8e7f-901a2b3c4d5e", Name = "Clinic Annex", ProjectType = "RevitServer", Active = true, Office = "Main Office" };
            annex.SpacePlanning.Lists["Levels"] = new System.Collections.Generic.List<Newtonsoft.Json.Linq.JObject> { Newtonsoft.Json.Linq.JObject.Parse("{\"ExternalId\":\"lev-annex\",\"Name\":\"Annex Ground\",\"Ordinal\":1}") };
            _f.Server.State.Projects.Add(annex);
            try
            {
                using (var s = new SpaceSession(_f))
                {
                    string[] levels = null;
                    Clarity.Tests.Client.ClientFixture.WhenShown<SpaceSetupForm>(form =>
                    {
                        // Connect is clicked once for the project already linked and again after
                        // Clinic Annex is chosen, so the levels grid must be refilled for the new
                        // project.
                        click(form, "btnConnect");
                        var projects = (ComboBox)form.Controls.Find("cbProjectSelection", true).Single();
                        projects.SelectedItem = projects.Items.Cast<object>().Skip(1).Single(p => (string)p.GetType().GetProperty("Name").GetValue(p) == "Clinic Annex");
                        click(form, "btnConnect");
                        var grid = form.Controls.Find("gridLevels", true).Single().Controls.OfType<DataGridView>().Single();
                        var name = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "ProgramLevelName");
                        // The grid's blank new row is left out, so only the program's levels are
                        // read.
                        levels = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[name.Index].Value).ToArray();
                        form.Close();
                    });

                    Assert.Equal(Result.Succeeded, s.Run(new SpaceSetupCommand()));

                    Assert.Equal(new[] { "Annex Ground" }, levels);
                    // The cached controller holds the new project's program, whose only level is
                    // Annex Ground.
                    Assert.Equal("Annex Ground", Assert.Single(SpaceController.GetFromCache(s.Doc).Program.Levels).Name);
                }
            }
            finally
            {
                _f.Server.State.Projects.Remove(annex);
            }
        }

        /// <summary>Closes, and counts, each error report and message box shown until it is disposed.</summary>
        private sealed class DialogCloser : IDisposable
        {
            /// <summary>
            /// Polls every 100 ms on the UI thread, so it also runs inside the message loop of a
            /// modal dialog.
            /// </summary>
            private readonly Timer _timer = new Timer { Interval = 100 };
            public int Reports, MessageBoxes;

            public DialogCloser()
            {
                _timer.Tick += (s, e) =>
                {
                    // A snapshot is taken with ToList because closing a form removes it from
                    // OpenForms, which would break a live enumeration.
                    foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    {
                        // A form whose type is declared inside MessageBox is counted as a message
                        // box. Any other form is skipped with continue, so the forms the test
                        // drives stay open.
                        if (form is Sytatra.Services.WinForms.CustomerErrorReportForm)
                            Reports++;
                        else if (form.GetType().DeclaringType == typeof(MessageBox))
                            MessageBoxes++;
                        else
                            continue;
                        form.Close();
                    }
                };
                _timer.Start();
            }

            /// <summary>
            /// Disposing the timer also stops it, so it closes no dialogs after the using block
            /// ends.
            /// </summary>
            public void Dispose() => _timer.Dispose();
        }

        [Fact]
        public void Setup_SavesTheMappingsOfAModelNotConnectedYet()
        {
            using (var s = new SpaceSession(_f, linked: false))
            using (var dialogs = new DialogCloser())
            {
                // The Parameters tab is brought into view and Rooms is chosen before the grid is
                // edited, so the new mapping is made for that category.
                Clarity.Tests.Client.ClientFixture.WhenShown<SpaceSetupForm>(form =>
                {
                    var tab = (TabPage)form.Controls.Find("tabParams", true).Single();
                    ((TabControl)tab.Parent).SelectedTab = tab;
                    ((ComboBox)form.Controls.Find("cbMappingCategory", true).Single()).SelectedItem = "Rooms";
                    var grid = form.Controls.Find("gridParameters", true).Single().Controls.OfType<DataGridView>().Single();
                    var clarityField = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "ClarityParam");
                    // The last row is the grid's blank row; giving it a Clarity field adds a
                    // mapping.
                    grid.Rows[grid.Rows.Count - 1].Cells[clarityField.Index].Value = "Department";
                    click(form, "btnOK");
                    form.Close();
                });

                Assert.Equal(Result.Succeeded, s.Run(new SpaceSetupCommand()));

                // No error report means that saving mappings on an unlinked model does not fail.
                Assert.Equal(0, dialogs.Reports);
                var settings = new SpaceSettingsController().ReadSettingsFromModel(s.Doc);
                Assert.Equal("Rooms", Assert.Single(settings.ParameterMappings, m => m.ClarityParam == "Department").CategoryName);
            }
        }

        [Fact]
        public void Setup_ParametersTab_ShowsAndAddsTheChosenCategorysMappings()
        {
            using (var s = new SpaceSession(_f))
            {
                string[] mass = null, areas = null, mappings = null;
                Clarity.Tests.Client.ClientFixture.WhenShown<SpaceSetupForm>(form =>
                {
                    // The form is closed in finally so that a failure inside the action does not
                    // leave the modal form open and block Run forever.
                    try
                    {
                        var tab = (TabPage)form.Controls.Find("tabParams", true).Single();
                        ((TabControl)tab.Parent).SelectedTab = tab;
                        var category = (ComboBox)form.Controls.Find("cbMappingCategory", true).Single();
                        var grid = form.Controls.Find("gridParameters", true).Single().Controls.OfType<DataGridView>().Single();
                        // The private gridView1 field turns a grid row index into the mapping
                        // object bound to that row; only visible rows are read, so the result is
                        // what the chosen category shows.
                        var view = (DevExpress.XtraGrid.Views.Grid.GridView)typeof(SpaceSetupForm).GetField("gridView1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                        Func<string[]> shown = () => grid.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => view.GetRow(r.Index))
                            .OfType<ClarityClient.Objects.Space.ParameterMapping>().Select(m => m.CategoryName).ToArray();
                        category.SelectedItem = "Mass";
                        mass = shown();
                        category.SelectedItem = "Areas";
                        areas = shown();
                        // A value given in the blank row adds a mapping of the chosen category.
                        category.SelectedItem = "Rooms";
                        var clarityField = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "ClarityParam");
                        grid.Rows[grid.Rows.Count - 1].Cells[clarityField.Index].Value = "TargetArea";
                        var settings = (ClarityClient.Objects.Space.SpaceSettings)typeof(SpaceSetupForm).GetField("_settings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                        mappings = settings.ParameterMappings.Select(m => m.CategoryName + "/" + m.ClarityParam).ToArray();
                    }
                    finally
                    {
                        form.Close();
                    }
                });

                Assert.Equal(Result.Succeeded, s.Run(new SpaceSetupCommand()));

                // No mapping exists for Mass, and one exists for Areas.
                Assert.Empty(mass);
                Assert.Equal(new[] { "Areas" }, areas);
                // The settings keep the mappings of every category, and the category choice only
                // filters the rows. The new Rooms/TargetArea mapping is added after the two
                // existing Department mappings.
                Assert.Equal(new[] { "Rooms/Department", "Areas/Department", "Rooms/TargetArea" }, mappings);
            }
        }

        /// <summary>A one-level mass family whose instances carry the requirement id.</summary>
        private const string MassFamily = ",{\"id\":811,\"class\":\"Family\",\"name\":\"Space Mass\",\"category\":\"OST_Mass\"}" +
            ",{\"id\":812,\"class\":\"FamilySymbol\",\"name\":\"Box\",\"family\":811,\"category\":\"OST_Mass\"}";

        [Fact]
        public void SpacesAsMasses_PlacesTheMissingExamRoomFromThePickedPoint()
        {
            // MassFamily supplies a mass type with no instance yet, so exactly one FamilyInstance
            // exists afterwards.
            using (var s = new SpaceSession(_f, MassFamily))
            {
                Assert.Equal(Result.Succeeded, s.Run(new SpaceCommand()));

                var form = openForm<CreateElements>();
                try
                {
                    // The point is queued before CreateChecked because the creation asks the user
                    // to pick one.
                    Autodesk.Revit.UI.Selection.Selection.QueuePoint(new XYZ(100, 0, 0));
                    form.CreateChecked();
                    Assert.DoesNotContain("Error", form._log.Text);
                }
                finally
                {
                    form.Close();
                }

                var mass = Assert.Single(new FilteredElementCollector(s.Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>());
                Assert.Equal(1, mass.LookupParameter("RequirementId").AsInteger());
                // The mass keeps the exam requirement, and its location lies to the positive-x
                // side of the picked x of 100.
                Assert.True(((LocationPoint)mass.Location).Point.X > 100);
            }
        }

        [Fact]
        public void SpacesAsAreas_DrawsTheMissingExamRoomInTheLevelsAreaPlan()
        {
            string areaPlan = ",{\"id\":501,\"class\":\"ViewPlan\",\"name\":\"Area Plan Level 1\",\"level\":311,\"viewType\":\"AreaPlan\"}";
            using (var s = new SpaceSession(_f, areaPlan))
            {
                // The area plan of Level 1 is made the active view before the command runs,
                // because the area is drawn in that plan.
                s.UIDoc.ActiveView = (Autodesk.Revit.DB.View)s.Doc.GetElement(new ElementId(501L));
                Assert.Equal(Result.Succeeded, s.Run(new SpaceCommandAreas()));

                var form = openForm<CreateAreaForm>();
                try
                {
                    Autodesk.Revit.UI.Selection.Selection.QueuePoint(new XYZ(100, 0, 0));
                    form.CreateChecked();
                    Assert.DoesNotContain("Error", form._log.Text);
                    // After creation the form lists no requirements, because the missing exam room
                    // now exists as an area.
                    Assert.Empty(form._requirements.Items);
                }
                finally
                {
                    form.Close();
                }

                var area = Assert.Single(new FilteredElementCollector(s.Doc).OfClass(typeof(Area)).Cast<Area>());
                Assert.Equal(1, area.LookupParameter("RequirementId").AsInteger());
                // The new area carries RequirementId 1, and its area is 120 to one decimal place.
                Assert.Equal(120, area.Area, 1);
            }
        }

        [Fact]
        public void AlignSpaces_LinesTheSelectedMassesUpFromTheFirstPickedPoint()
        {
            // Mass 821 has a box 10 wide and 10 deep (x 35–45, y 35–45), and mass 822 a box 8 × 8
            // (x −24 to −16, y 66–74). Each placement point is the centre of its box.
            string masses = MassFamily +
                ",{\"id\":821,\"class\":\"FamilyInstance\",\"name\":\"Box\",\"type\":812,\"level\":311,\"point\":[40,40,0],\"box\":[[35,35,0],[45,45,10]]}" +
                ",{\"id\":822,\"class\":\"FamilyInstance\",\"name\":\"Box\",\"type\":812,\"level\":311,\"point\":[-20,70,0],\"box\":[[-24,66,0],[-16,74,10]]}";
            using (var s = new SpaceSession(_f, masses))
            {
                // Both masses are selected, and two points are queued before Run for the command's
                // two picks; the form's OK button is clicked as soon as the form shows.
                s.UIDoc.Selection.SetElementIds(new[] { new ElementId(821L), new ElementId(822L) });
                Clarity.Tests.Client.ClientFixture.WhenShown<AlignSpacesForm>(form => click(form, "OK"));
                Autodesk.Revit.UI.Selection.Selection.QueuePoint(new XYZ(0, 0, 0));
                Autodesk.Revit.UI.Selection.Selection.QueuePoint(new XYZ(10, 0, 0));

                Assert.Equal(Result.Succeeded, s.Run(new AlignSpacesCommand()));

                var first = ((LocationPoint)((FamilyInstance)s.Doc.GetElement(new ElementId(821L))).Location).Point;
                var second = ((LocationPoint)((FamilyInstance)s.Doc.GetElement(new ElementId(822L))).Location).Point;
                // The boxes are laid side by side from the first pick at x=0 towards x=10. The
                // first box spans 0–10, with its centre at 5; the second spans 10–18, with its
                // centre at 14. Both boxes share a lower edge, so the centre of the 10-deep box
                // sits 1 higher than that of the 8-deep box (5 against 4).
                Assert.Equal(5, first.X, 3);
                Assert.Equal(14, second.X, 3);
                Assert.Equal(first.Y, second.Y + 1, 3);
            }
        }

        [Fact]
        public void UpdateProgramFromModel_AddsARequirementForAnUnassignedRoom()
        {
            // Room 604 has a Department of Clinic but no RequirementId, so comparing the model
            // with the program should propose a new requirement for it.
            string office = ",{\"id\":604,\"class\":\"Room\",\"category\":\"OST_Rooms\",\"name\":\"Office\",\"level\":311,\"phase\":321,\"point\":[105,5,0],\"boundary\":[[100,0],[110,0],[110,10],[100,10]],\"params\":[{\"name\":\"Department\",\"text\":\"Clinic\"}]}";
            using (var s = new SpaceSession(_f, office))
            {
                // The count is taken before the update so that the added requirement can be both
                // checked and removed afterwards.
                int before = s.Program.Lists["RoomRequirements"].Count;
                Clarity.Tests.Client.ClientFixture.WhenShown<UpdateProgramFromRevitForm>(form =>
                {
                    form._source.SelectedItem = ActualRoom.CADTypeEnum.Room;
                    form.Compare();
                    Assert.NotEmpty(form.ProgramUpdate.ProgramAdditions);
                    form.UpdateProgram();
                    form.Close();
                });

                Assert.Equal(Result.Succeeded, s.Run(new UpdateProgramCommand()));

                var requirements = s.Program.Lists["RoomRequirements"];
                try
                {
                    Assert.Equal(before + 1, requirements.Count);
                }
                finally
                {
                    // The added requirements are removed from the shared server list, so other
                    // tests see the original program.
                    requirements.RemoveRange(before, requirements.Count - before);
                }
            }
        }

        [Fact]
        public void SpaceCommands_OnAModelNotLinkedYet_AskForTheSetup()
        {
            using (var s = new SpaceSession(_f, linked: false))
            {
                // Eleven commands, each of which must fail on a model that is not linked to a
                // project.
                var commands = new IExternalCommand[] { new SyncCommand(), new SyncFFECommand(), new ActualsReportsCommand(), new ConvertToRoomsCommand(), new FFECommand(),
                    new AdjacencyRuleCheckCommand(), new UpdateProgramCommand(), new SpaceCommand(), new SpaceCommandRooms(), new SpaceCommandAreas(), new SpaceCommandGeneric() };
                var asked = new System.Collections.Generic.List<string>();
                // Only task dialogs carry a Message; for any other dialog null is recorded, which
                // the count below ignores.
                EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs> record = (o, e) => asked.Add((e as Autodesk.Revit.UI.Events.TaskDialogShowingEventArgs)?.Message);
                _f.UIApp.DialogBoxShowing += record;
                using (var dialogs = new DialogCloser())
                {
                    try
                    {
                        foreach (var command in commands)
                            Assert.Equal(Result.Failed, s.Run(command));
                    }
                    finally
                    {
                        // The handler is removed in finally so that it is not left on the
                        // fixture's shared UIApplication.
                        _f.UIApp.DialogBoxShowing -= record;
                    }

                    Assert.Equal(0, dialogs.Reports);
                    // The three creation commands show the hint in a message box, the others in a task dialog.
                    Assert.Equal(3, dialogs.MessageBoxes);
                }
                // The other eight commands, eleven minus the three creation commands, ask for the
                // setup in a task dialog.
                Assert.Equal(commands.Length - 3, asked.Count(m => m != null && m.StartsWith("Please run the setup command")));
            }
        }

        [Fact]
        public void SyncWithCentral_KeepsTheSyncedFurnitureWhenNoControllerIsCached()
        {
            // workshared: true makes the model one that can be synchronized with central, so the
            // sync handler can be triggered.
            using (var s = new SpaceSession(_f, ExamTable, workshared: true))
            {
                Clarity.Tests.Client.ClientFixture.WhenShown<SpaceSyncForm>(form => { form.Sync(); form.Close(); });
                Assert.Equal(Result.Succeeded, s.Run(new SyncCommand()));
                Clarity.Tests.Client.ClientFixture.WhenShown<SyncFFEFormConfig>(form => { form.DialogResult = DialogResult.OK; });
                Clarity.Tests.Client.ClientFixture.WhenShown<SyncFFE>(form => { form.Sync(); form.Close(); });
                Assert.Equal(Result.Succeeded, s.Run(new SyncFFECommand()));
                // The room id that the furniture row refers to after a normal sync, kept for
                // comparison after the sync with central.
                string room = (string)Assert.Single(s.Program.Lists["ActualsFFE"]).GetValue("ActualSpaceId", StringComparison.OrdinalIgnoreCase);
                Assert.False(string.IsNullOrEmpty(room));

                // As in a later session of the model: only the furniture is synced with central.
                SpaceController.ClearCache(s.Doc);
                // Only SyncFfeData is turned on and saved in the model, so the sync with central
                // sends only the furniture, while no controller is cached.
                var settingsController = new SpaceSettingsController();
                var settings = settingsController.ReadSettingsFromModel(s.Doc);
                settings.SyncFfeData = true;
                settingsController.SaveSettingsToModel(s.Doc, settings);
                // The handler is attached only around this sync and removed in finally, so later
                // tests on the shared application do not trigger it.
                _f.UIApp.Application.DocumentSynchronizedWithCentral += SpaceController.Application_DocumentSynchronizedWithCentral;
                try
                {
                    s.Doc.SynchronizeWithCentral();
                }
                finally
                {
                    _f.UIApp.Application.DocumentSynchronizedWithCentral -= SpaceController.Application_DocumentSynchronizedWithCentral;
                }

                var ffe = Assert.Single(s.Program.Lists["ActualsFFE"]);
                // The resent furniture row still refers to the same room, which shows that the
                // sync rebuilt the link to the room without a cached controller.
                Assert.Equal(room, (string)ffe.GetValue("ActualSpaceId", StringComparison.OrdinalIgnoreCase));
            }
        }

        [Fact]
        public void SyncWithCentral_SendsTheActualsWhenTheModelAsksForIt()
        {
            using (var s = new SpaceSession(_f, ExamTable, workshared: true))
            {
                var settingsController = new SpaceSettingsController();
                var settings = settingsController.ReadSettingsFromModel(s.Doc);
                // Both flags are saved in the model, so the sync with central sends the rooms and
                // the furniture.
                settings.SyncSpaceData = true;
                settings.SyncFfeData = true;
                settingsController.SaveSettingsToModel(s.Doc, settings);
                _f.UIApp.Application.DocumentSynchronizedWithCentral += SpaceController.Application_DocumentSynchronizedWithCentral;
                try
                {
                    s.Doc.SynchronizeWithCentral();
                }
                finally
                {
                    _f.UIApp.Application.DocumentSynchronizedWithCentral -= SpaceController.Application_DocumentSynchronizedWithCentral;
                }

                // The sync with central shows SpaceSyncForm without blocking and fills the lists
                // while the UI thread processes messages.
                var form = openForm<SpaceSyncForm>();
                try
                {
                    // Waits at most 100 × 50 ms, about 5 s, and calls DoEvents so the form's work
                    // can run on this thread, stopping as soon as an actual arrives.
                    for (int i = 0; i < 100 && s.Program.Lists["Actuals"].Count == 0; i++)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }
                    // The rooms sync produces three actuals, and the furniture sync produces one
                    // row for the one table.
                    Assert.Equal(3, s.Program.Lists["Actuals"].Count);
                    Assert.Single(s.Program.Lists["ActualsFFE"]);
                }
                finally
                {
                    form.Close();
                }
            }
        }
    }
}
