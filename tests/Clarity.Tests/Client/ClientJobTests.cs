using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient;
using ClarityClient.UI;
using Xunit;

namespace Clarity.Tests.Client
{
    /// <summary>The add-in's commands, run as Revit runs them, against the central server stand-in.</summary>
    [Collection("ClarityClient")]
    public class ClientJobTests
    {
        private readonly ClientFixture _f;

        public ClientJobTests(ClientFixture f)
        {
            _f = f;
        }

        [Fact]
        public void Connect_WrongPasswordIsRefused()
        {
            var controller = new Controller(_f.UIApp);
            controller.SetView(new SilentView());

            // A wrong password makes ClaritySignIn throw SecurityException with this message.
            var ex = Assert.Throws<SecurityException>(() => controller.ClaritySignIn(ClientFixture.Host, "jdoe", "wrong", false, false));

            Assert.Equal("Problem with UserID/Password", ex.Message);
            // No token is recorded for a host that was never signed into.
            Assert.Null(CoreController.GetCurrentToken("unknown-host"));
        }

        [Fact]
        public void Connect_SingleSignOnSignsTheUserIn()
        {
            // SignIn records the SSO user under the controller's request id in the server's
            // SamlResponses, then signs in.
            _f.SignIn();

            // These are static calls, so the signed-in state outlives the controller that made it.
            Assert.True(CoreController.IsServerSignedIn(ClientFixture.Host));
            Assert.Equal("jdoe", CoreController.GetCurrentUser(ClientFixture.Host));
            Assert.Equal(ClientFixture.Host, CoreController.GetLastHost());
        }

        [Fact]
        public void LaunchTask_ListsTheProjectsTasksAndLaunchesOneForTheModel()
        {
            _f.SignIn();
            // Task count before the launch, to check that exactly one task is added.
            int before = _f.Server.State.Tasks.Count;
            LaunchTaskForm shown = null;
            // The callback runs on a timer tick while the modal dialog is up; selecting the first
            // task, launching it and closing the form lets Execute return.
            ClientFixture.WhenShown<LaunchTaskForm>(form =>
            {
                shown = form;
                form.lbTasks.SelectedIndex = 0;
                form.Launch();
                form.Close();
            });

            // Unused is passed as the command's ref message argument.
            var result = new TaskCommand().Execute(new ExternalCommandData(_f.UIApp), ref Unused, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            // The form is kept so its contents can be read after it has closed.
            Assert.Equal(new[] { "Export PDF sheets", "Nightly backup" }, shown.lbTasks.Items.Cast<object>().Select(o => o.ToString()));
            Assert.Equal("PaperSize", shown.gridParameters.Rows[0].Cells[0].Value);
            Assert.Equal(before + 1, _f.Server.State.Tasks.Count);
            // The task last added on the server is the one the form launched.
            Assert.Equal(shown.LastLaunchedId, _f.Server.State.Tasks.Last().Id);
            // The status button is at least as wide as its text measured with TextRenderer, so the
            // text is not clipped.
            Assert.True(shown.btnStatus.Width >= TextRenderer.MeasureText(shown.btnStatus.Text, shown.btnStatus.Font).Width);
        }

        [Fact]
        public void ModelEvent_IsReportedToTheModelsProject()
        {
            _f.SignIn();
            // Fills in the event type and detail, then presses OK to end the dialog.
            ClientFixture.WhenShown<ModelEventForm>(form =>
            {
                form.cbEventType.Text = "Issue";
                form.tbDetail.Text = "Clash in the lobby";
                form.btnOK.PerformClick();
            });

            var result = new ModelEventCommand().Execute(new ExternalCommandData(_f.UIApp), ref Unused, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            var reported = _f.Server.State.ModelEvents.Last();
            Assert.Equal("Clash in the lobby", (string)reported["Detail"]);
            Assert.Equal(ClientFixture.ModelPath, (string)reported["ModelPath"]);
            // The project id is found from the model path, as the project the model belongs to.
            Assert.Equal("0f8fad5b-d9cb-469f-a165-70867728950e", (string)reported["ProjectId"]);
        }

        [Fact]
        public void ShowProject_TheModelsProjectPageOnItsServer()
        {
            var controller = _f.SignIn();
            string server;
            // GetModelId also returns the model's server through the out parameter.
            string modelId = controller.GetModelId(_f.UIApp.ActiveUIDocument.Document, out server);

            string projectId = controller.GetModelProject(modelId, null);

            Assert.Equal(ClientFixture.Host, server);
            // The project page URL is built from the signed-in host and the project id.
            Assert.Equal("http://127.0.0.1/CentralAdministrator/Project/Main/0f8fad5b-d9cb-469f-a165-70867728950e", controller.GetProjectURL(projectId, null));
        }

        [Fact]
        public void ClientIssues_AreSentToTheServerLogAtShutdown()
        {
            _f.SignIn();
            // AddLog only queues the issue; SendLogs sends the queue, as at shutdown.
            Controller.AddLog(new ClientIssue { Date = DateTime.Now, User = "jdoe", InfoType = "Failure", ProjectName = "Hospital", Model = "Hospital_ARCH.rvt", Detail = "Element lost" });

            Controller.SendLogs();

            // On the server the model and detail are joined as "Model : Detail".
            Assert.Contains(_f.Server.State.ServerLogs, l => l.Detail == "Hospital_ARCH.rvt : Element lost" && l.Username == "jdoe");
        }

        [Fact]
        public void RemoveAccelerator_ClearsTheSessionsAccelerator()
        {
            _f.UIApp.Application.CurrentRevitServerAccelerator = "rs-accel";
            // Answers the confirmation task dialog before the command shows it.
            TaskDialog.QueueAnswer(TaskDialogResult.Ok);

            var result = new RemoveAccelCommand().Execute(new ExternalCommandData(_f.UIApp), ref Unused, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            // The command clears the accelerator to an empty string.
            Assert.Equal("", _f.UIApp.Application.CurrentRevitServerAccelerator);
        }

        [Fact]
        public void ModelMetrics_CountTheModelsRoomsNameTheUnplacedOnesAndAreStoredOnTheServer()
        {
            var controller = _f.SignIn();
            var form = new MetricsResultsForm(controller, _f.UIApp, _f.UIApp.ActiveUIDocument.Document, true, ClientFixture.ModelPath, false, true);

            form.RunMetrics();

            // Two rooms exist; Storage (402) has no point in the model file, so it is the only
            // unplaced one, while Lobby (401) has one.
            Assert.Equal(2, form.Results.Single(r => r.Name == "# of Rooms").Value);
            Assert.Equal(new[] { 402L }, form.Results.Single(r => r.Name == "# of Unplaced Rooms").Elements.Select(e => e.Id.Value));
            // Metrics are kept in the server's ClientState; the latest entry for this model and
            // metric is checked, its value 2 stored as a float.
            var stored = _f.Server.ClientState.Metrics.Last(m => m.ModelIdentifier == ClientFixture.ModelPath && m.Operation == "# of Rooms");
            Assert.Equal(2f, stored.Value);
            Assert.Equal("jdoe", stored.User);
            // Each button is at least as wide as its text; the button's text is the failure
            // message.
            Assert.All(new[] { form.btnShow, form.btnSave }, b => Assert.True(b.Width >= TextRenderer.MeasureText(b.Text, b.Font).Width, b.Text));
        }

        [Fact]
        public void ModelMetrics_ASchedulePlacedOnASheetIsNoViewNotOnSheets()
        {
            // View 500 is placed on sheet 520, and schedule 510 is placed through the
            // ScheduleSheetInstance 530 whose type is 510.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "clarity-sheets-" + Guid.NewGuid().ToString("N") + ".json");
            System.IO.File.WriteAllText(file, "{\"title\":\"Sheets\",\"elements\":[" +
                "{\"id\":311,\"class\":\"Level\",\"name\":\"Level 1\",\"elevation\":0}," +
                "{\"id\":500,\"class\":\"ViewPlan\",\"name\":\"Level 1\",\"level\":311,\"viewType\":\"FloorPlan\"}," +
                "{\"id\":510,\"class\":\"ViewSchedule\",\"name\":\"Door Schedule\"}," +
                "{\"id\":520,\"class\":\"ViewSheet\",\"name\":\"Plans\",\"sheetNumber\":\"A-101\",\"views\":[500]}," +
                "{\"id\":530,\"class\":\"ScheduleSheetInstance\",\"name\":\"Door Schedule\",\"type\":510}]}");
            // Opened as another document without activating it; the finally block closes it
            // unsaved and deletes the file even when an assertion fails.
            var doc = _f.UIApp.Application.OpenDocumentFile(file);
            try
            {
                var form = new MetricsResultsForm(_f.SignIn(), _f.UIApp, doc, false, null, false, true);

                form.RunMetrics();

                // Neither the plan nor the schedule counts as a view not on a sheet.
                Assert.Empty(form.Results.Single(r => r.Name == "# of Views Not On Sheets").Elements);
            }
            finally
            {
                doc.Close(false);
                System.IO.File.Delete(file);
            }
        }

        /// <summary>
        /// Static string passed by ref as the message argument of each Execute call.
        /// </summary>
        private static string Unused = "";
    }
}
