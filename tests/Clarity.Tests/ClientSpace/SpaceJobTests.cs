using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.ViewModels;
using ClarityClient.Commands.Space;
using ClarityClient.UI.Space;
using Xunit;

namespace Clarity.Tests.ClientSpace
{
    /// <summary>The space-programming commands, run as Revit runs them, against the central server stand-in.</summary>
    [Collection("ClarityClient")]
    public class SpaceJobTests
    {
        private readonly Clarity.Tests.Client.ClientFixture _f;

        public SpaceJobTests(Clarity.Tests.Client.ClientFixture f)
        {
            _f = f;
        }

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

                var actuals = s.Program.Lists["Actuals"];
                Assert.Equal(3, actuals.Count);
                Assert.Equal(new[] { "req-exam", "req-storage", "req-waiting" }, actuals.Select(a => (string)a.GetValue("RequirementId", System.StringComparison.OrdinalIgnoreCase)).OrderBy(x => x));
                Assert.Contains("Sync complete.", shown._log.Text);
                Assert.Single(s.Program.Lists["CADModels"]);
            }
        }

        /// <summary>A furniture family placed in the exam room, its type coded as the exam table the program asks for.</summary>
        private const string ExamTable = ",{\"id\":801,\"class\":\"Family\",\"name\":\"Exam Table\",\"category\":\"OST_Furniture\"}" +
            ",{\"id\":802,\"class\":\"FamilySymbol\",\"name\":\"Standard\",\"family\":801,\"category\":\"OST_Furniture\",\"params\":[{\"name\":\"Type Mark\",\"text\":\"EX-TABLE\"}]}" +
            ",{\"id\":803,\"class\":\"FamilyInstance\",\"name\":\"Exam Table\",\"type\":802,\"level\":311,\"phase\":321,\"point\":[3,3,0]}";

        private static T openForm<T>() where T : Form
        {
            return System.Windows.Forms.Application.OpenForms.OfType<T>().Single();
        }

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
        public void ConvertToRooms_MakesARoomFromAnArea()
        {
            string area = ",{\"id\":701,\"class\":\"Area\",\"category\":\"OST_Areas\",\"name\":\"Exam 2\",\"level\":311,\"point\":[85,5,0],\"boundary\":[[80,0],[90,0],[90,10],[80,10]],\"params\":[{\"name\":\"RequirementId\",\"integer\":1}]}";
            using (var s = new SpaceSession(_f, area))
            {
                Clarity.Tests.Client.ClientFixture.WhenShown<ConvertToRoomsForm>(form =>
                {
                    form._source.SelectedItem = ActualRoom.CADTypeEnum.Area;
                    form.Convert();
                    form.Close();
                });

                Assert.Equal(Result.Succeeded, s.Run(new ConvertToRoomsCommand()));

                var rooms = new FilteredElementCollector(s.Doc).OfClass(typeof(Room)).Cast<Room>().ToList();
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
                Assert.Equal(Result.Succeeded, s.Run(new SpaceCommandRooms()));

                var form = openForm<CreateRoomsForm>();
                try
                {
                    Assert.Single(form._requirements.Items);
                    form.CreateChecked();
                }
                finally
                {
                    form.Close();
                }

                var rooms = new FilteredElementCollector(s.Doc).OfClass(typeof(Room)).Cast<Room>().ToList();
                Assert.Equal(4, rooms.Count);
                Assert.Equal(2, rooms.Count(r => r.LookupParameter("RequirementId").AsInteger() == 1));
            }
        }

        [Fact]
        public void CheckFFE_CountsTheExamTableInTheExamRoom()
        {
            using (var s = new SpaceSession(_f, ExamTable))
            {
                Clarity.Tests.Client.ClientFixture.WhenShown<FFEForm>(form => form.Check());

                Assert.Equal(Result.Succeeded, s.Run(new FFECommand()));

                var results = openForm<FFEResultForm>();
                try
                {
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
            using (var s = new SpaceSession(_f, ExamTable))
            {
                Clarity.Tests.Client.ClientFixture.WhenShown<SpaceSyncForm>(form => { form.Sync(); form.Close(); });
                Assert.Equal(Result.Succeeded, s.Run(new SyncCommand()));
                Clarity.Tests.Client.ClientFixture.WhenShown<SyncFFEFormConfig>(form => { form.DialogResult = DialogResult.OK; });
                Clarity.Tests.Client.ClientFixture.WhenShown<SyncFFE>(form => { form.Sync(); form.Close(); });

                Assert.Equal(Result.Succeeded, s.Run(new SyncFFECommand()));

                var ffe = Assert.Single(s.Program.Lists["ActualsFFE"]);
                Assert.Equal("EX-TABLE", (string)ffe.GetValue("FFECode", StringComparison.OrdinalIgnoreCase));
                Assert.Equal(1, (int)ffe.GetValue("Quantity", StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
