using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using CentralServerWebServices.Models.SOAP;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Clarity.Tests.TaskServer
{
	/// <summary>The task server's loop (TaskServerService) against the central server and cloud stand-ins.</summary>
	[Collection("TaskServer")]
	public class TaskServerJobTests
	{
		/// <summary>
		/// The fixture is shared by the whole "TaskServer" collection, so each test queues its own
		/// tasks on models with distinct names.
		/// </summary>
		private readonly TaskServerFixture _fx;

		public TaskServerJobTests(TaskServerFixture fx)
		{
			_fx = fx;
		}

		private string Model(string name)
		{
			var path = Path.Combine(_fx.Folder, name);
			File.WriteAllText(path, "model");
			return path;
		}

		[Fact]
		public void QueuedTask_IsClaimedRunAndCompleted_WithItsArtifactUploaded()
		{
			var task = _fx.Queue(FileExportPlugin.Type, Model("Tower.rvt"), ("Text", "sheet list"));
			using (var server = _fx.TaskServer(false))
			{
				// The first poll runs the one queued task. The second finds nothing, so a finished
				// task is never handed out again.
				Assert.Equal(1, server.Poll());
				Assert.Equal(0, server.Poll());
			}

			Assert.Equal(WebTaskStatus.Completed, task.Status);
			Assert.Equal("ClarityRevitTaskServer", task.Processor);
			Assert.Equal("sheet list", File.ReadAllText(Path.Combine(_fx.Artifacts, "Artifacts", task.Id.ToString(), "Tower.txt")));
			Assert.Contains(task.Logs, l => l.LogEntry.StartsWith("Wrote "));
		}

		[Fact]
		public void TaskWhoseModelIsMissing_EndsErrored_WithItsLogOnTheServer()
		{
			// This model file is never written, so the task must end with a System error naming
			// it.
			var task = _fx.Queue(FileExportPlugin.Type, Path.Combine(_fx.Folder, "Missing.rvt"), ("Text", "x"));

			using (var server = _fx.TaskServer(false))
				server.Poll();

			Assert.Equal(WebTaskStatus.Error, task.Status);
			Assert.Equal(TaskErrorType.System, task.ErrorType);
			Assert.Contains("Missing.rvt", task.ErrorMessage);
			Assert.Contains(task.Logs, l => l.LogEntry.Contains("Missing.rvt"));
		}

		[Fact]
		public void TaskThatThePluginDoesNotFinish_IsGivenBack_AndOtherTypesAreLeftAlone()
		{
			// Without a Text parameter the plug-in does not finish, and the task must go back to
			// New. The Navisworks task is a type this server does not take, so it is never
			// claimed.
			var unfinished = _fx.Queue(FileExportPlugin.Type, Model("Podium.rvt"));
			var other = _fx.Queue("Navisworks", Model("Site.rvt"));

			using (var server = _fx.TaskServer(false))
				server.Poll();

			Assert.Equal(WebTaskStatus.New, unfinished.Status);
			Assert.Equal(WebTaskStatus.New, other.Status);
			Assert.Null(other.Processor);
		}

		// The core reads the host's settings again (TaskServerConfig.Read) to sign in for the task API and to
		// find the cloud, from the settings file that the program names (TaskManagerHelper.ConfigFile).
		[Fact]
		public void Plugin_CreatesATask_ThroughTheTaskCreationApi()
		{
			var template = _fx.Queue(FileExportPlugin.Type, Model("Core.rvt"), ("Text", "x"));

			// The extra argument is the target that the created task is expected to carry.
			using (var server = _fx.TaskServer(false, "Tower.rvt"))
				server.Poll();

			Assert.Equal(WebTaskStatus.Completed, template.Status);
			// 13 is the length of "Created task ", so the rest of the entry is the new task's id.
			var created = int.Parse(template.Logs.Single(l => l.LogEntry.StartsWith("Created task ")).LogEntry.Substring(13));
			var task = _fx.Central.State.Tasks.Single(t => t.Id == created);
			Assert.Equal((FileExportPlugin.Type, "Tower.rvt", WebTaskStatus.New), (task.TypeName, task.Target, task.Status));
		}

		// The PDF plug-in divides a large task (TaskDivider): the views beyond its first batch go to sub-tasks that it
		// creates through the task API on the task's schedule, and the next poll runs each on its own views. Each then
		// combines its prints and uploads one PDF.
		[Fact]
		public void LargePdfTask_IsDividedIntoSubTasks_ThatTheNextPollRuns()
		{
			File.WriteAllText(_fx.PlansModel, @"{ ""title"": ""Plans"", ""elements"": [
  { ""id"": 10, ""class"": ""Level"", ""name"": ""Level 1"", ""elevation"": 0, ""category"": ""OST_Levels"" },
  { ""id"": 21, ""class"": ""ViewFamilyType"", ""name"": ""Floor Plan"", ""viewFamily"": ""FloorPlan"" },
  { ""id"": 30, ""class"": ""ViewPlan"", ""name"": ""Level 1"", ""level"": 10, ""type"": 21 },
  { ""id"": 34, ""class"": ""ViewSheet"", ""name"": ""Plans"", ""sheetNumber"": ""A101"", ""views"": [ 30 ], ""category"": ""OST_Sheets"" },
  { ""id"": 95, ""class"": ""ViewSheetSet"", ""name"": ""To Issue"", ""views"": [ 30, 34 ] } ] }");
			// The set holds two items (view 30 and sheet 34), which is more than the threshold of
			// 1. With batches of 1, the parent prints Level 1 and one sub-task gets sheet A101.
			// The schedule id is needed because sub-tasks are created on the parent's schedule.
			var parent = _fx.Queue("RVT.PDF", _fx.PlansModel, ("View/Sheet Set To Print", "To Issue"), ("Clarity.ScheduleId", TaskServerFixture.PdfScheduleId),
				("Split Large Tasks?", "Yes"), ("Split if larger than X items:", "1"), ("Split into batches of:", "1"));
			// The sub-task copies this relative target, as the assertion below checks.
			parent.Target = "Plans.json";

			using (var server = _fx.CoreTaskServer())
			{
				Assert.Equal(1, server.Poll());
				var created = int.Parse(Regex.Match(parent.Logs.Single(l => l.LogEntry.Contains("sub task:")).LogEntry, @"sub task: (\d+)").Groups[1].Value);
				var sub = _fx.Central.State.Tasks.Single(t => t.Id == created);
				Assert.Equal(("RVT.PDF", "Plans.json", _fx.PlansModel, WebTaskStatus.New), (sub.TypeName, sub.Target, sub.AbsoluteTarget, sub.Status));
				// The sub-task carries the parent's parameters beside its own SubTask.* ones.
				Assert.Contains(sub.TaskParameters, p => p.Name == "View/Sheet Set To Print" && p.Value == "To Issue");
				Assert.Contains(parent.Logs, l => l.LogEntry == "Printing View (1/1): Level 1");

				// The second poll runs only the sub-task, which prints the sheet and not the
				// parent's view.
				Assert.Equal(1, server.Poll());
				Assert.Contains(sub.Logs, l => l.LogEntry == "Printing view (1/1): A101: Plans");
				Assert.DoesNotContain(sub.Logs, l => l.LogEntry.Contains("Level 1"));
				Assert.Equal((WebTaskStatus.Completed, WebTaskStatus.Completed), (parent.Status, sub.Status));
				Assert.Single(Directory.GetFiles(Path.Combine(_fx.Artifacts, "Artifacts", sub.Id.ToString()), "*.pdf"));
			}
		}

		[Fact]
		public void CloudTask_IsClaimedRun_AndItsZippedArtifactUploaded()
		{
			var cloudTask = new JObject
			{
				["Id"] = 701, ["ExternalId"] = "e701", ["TypeName"] = FileExportPlugin.Type, ["Target"] = "Tower.rvt", ["AbsoluteTarget"] = Model("CloudTower.rvt"),
				["TargetType"] = "File", ["Scope"] = "File", ["Status"] = "New", ["Server"] = "claritycloud",
				["TaskParameters"] = new JArray(new JObject { ["Name"] = "Text", ["Value"] = "cloud sheets" }),
			};
			_fx.Cloud.Tasks.Add(cloudTask);

			using (var server = _fx.TaskServer(true))
				Assert.Equal(1, server.Poll());

			// A cloud task ends in PostProcess rather than Completed.
			Assert.Equal("PostProcess", (string)cloudTask["Status"]);
			// It registered as a Revit task server.
			using (var web = new System.Net.WebClient())
			{
				web.Headers["Authorization"] = "Bearer " + (string)JObject.Parse(web.UploadString(_fx.Cloud.BaseAddress + "Authentication/Authenticate", "{ \"ApiKey\": \"key\", \"ApiSecret\": \"secret\" }"))["accessToken"];
				Assert.Equal(new[] { "Revit" }, JArray.Parse(web.DownloadString(_fx.Cloud.BaseAddress + "TaskServer")).Select(s => (string)s["serverType"]).Distinct());
			}
			Assert.Contains(((JArray)cloudTask["Logs"]).Select(l => (string)l), l => l.StartsWith("Wrote "));
			// A zip under one chunk (4 MB) is sent without waiting for the answer.
			var zipFile = Path.Combine(_fx.Folder, "cloud-uploads", "701", "701.zip");
			// The upload below one chunk is not awaited, so the test waits up to 50 × 100 ms for
			// the zip, then a little longer for it to be complete.
			for (int i = 0; i < 50 && !File.Exists(zipFile); i++)
				System.Threading.Thread.Sleep(100);
			System.Threading.Thread.Sleep(200);
			using (var zip = ZipFile.OpenRead(zipFile))
			using (var reader = new StreamReader(zip.Entries.Single().Open()))
				Assert.Equal("cloud sheets", reader.ReadToEnd());
		}

		[Fact]
		public void CloudArtifactOverOneChunk_IsUploadedInChunks_AndArrivesWhole()
		{
			// 6,000,000 random bytes become 8,000,000 base64 characters. Random data does not
			// compress well, so the zip stays over 4 MB and is sent in chunks. The fixed seed
			// keeps the run repeatable.
			var random = new byte[6000000];
			new System.Random(11).NextBytes(random);
			var text = System.Convert.ToBase64String(random);
			var cloudTask = new JObject
			{
				["Id"] = 702, ["ExternalId"] = "e702", ["TypeName"] = FileExportPlugin.Type, ["Target"] = "Big.rvt", ["AbsoluteTarget"] = Model("Big.rvt"),
				["TargetType"] = "File", ["Scope"] = "File", ["Status"] = "New", ["Server"] = "claritycloud",
				["TaskParameters"] = new JArray(new JObject { ["Name"] = "Text", ["Value"] = text }),
			};
			_fx.Cloud.Tasks.Add(cloudTask);

			using (var server = _fx.TaskServer(true))
				Assert.Equal(1, server.Poll());

			// Over 4 MB the zip goes up in parts, each waited for, so it is whole when the poll ends.
			var zipFile = Path.Combine(_fx.Folder, "cloud-uploads", "702", "702.zip");
			// This confirms the zip really exceeded one chunk, so the chunked path was taken.
			Assert.True(new FileInfo(zipFile).Length > 4000000);
			using (var zip = ZipFile.OpenRead(zipFile))
			using (var reader = new StreamReader(zip.Entries.Single().Open()))
				Assert.Equal(text, reader.ReadToEnd());
		}
	}
}
