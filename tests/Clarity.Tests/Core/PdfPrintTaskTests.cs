using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.TaskService;
using Clarity.TaskServerWinService;
using Telsavia.PluginAPI;
using Telsavia.RevitTaskPlugins;
using Xunit;

namespace Clarity.Tests.Core
{
	/// <summary>The PDF task's print step: the plug-in prints through the Revit stand-in's PrintManager to the CUSTPDF Writer driver.</summary>
	public class PdfPrintTaskTests
	{
		private const string Model = @"{
  ""title"": ""Tower"",
  ""elements"": [
    { ""id"": 10, ""class"": ""Level"", ""name"": ""Level 1"", ""elevation"": 0, ""category"": ""OST_Levels"" },
    { ""id"": 21, ""class"": ""ViewFamilyType"", ""name"": ""Floor Plan"", ""viewFamily"": ""FloorPlan"" },
    { ""id"": 30, ""class"": ""ViewPlan"", ""name"": ""Level 1"", ""level"": 10, ""type"": 21 },
    { ""id"": 34, ""class"": ""ViewSheet"", ""name"": ""Plans"", ""sheetNumber"": ""A101"", ""views"": [ 30 ], ""category"": ""OST_Sheets"" },
    { ""id"": 95, ""class"": ""ViewSheetSet"", ""name"": ""To Issue"", ""views"": [ 30, 34 ] }
  ]
}";

		private static (PDFClarityFileType plugin, TaskProxy task, string dir) Prepare(params (string Name, string Value)[] parameters)
		{
			var dir = Path.Combine(Path.GetTempPath(), "pdf-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var file = Path.Combine(dir, "Tower.json");
			File.WriteAllText(file, Model);
			var doc = new Application().OpenDocumentFile(file);
			var scheduled = new ScheduledTask
			{
				Id = 12,
				Server = "central01",
				TypeName = "RVT.PDF",
				Target = "Tower.rvt",
				TaskParameters = parameters.Select(p => new TaskParameterData { Name = p.Name, Value = p.Value }).ToArray()
			};
			var task = new TaskProxy(DistributedTask.CreateOnPremiseTask(scheduled), new PluginLogger(), TaskProxy.EnvironmentType.Revit) { OriginalPath = Path.Combine(dir, "Tower.rvt") };
			var plugin = new PDFClarityFileType();
			plugin.Initialize(doc, dir, new TaskRunOptions(null, null));
			return (plugin, task, dir);
		}

		[Fact]
		public void ViewSheetSet_IsPrintedToOnePdfPerView_ThroughTheDriver()
		{
			var (plugin, task, dir) = Prepare(("View/Sheet Set To Print", "To Issue"), ("PDF Output", "Multiple Files"));

			Assert.True(plugin.CanProcess(task.TypeName));
			Assert.True(plugin.Execute(task), task.ErrorMessage);

			var pdfDir = Path.Combine(dir, "PDF");
			var expected = new[] { Path.Combine(pdfDir, "Tower - Level 1.pdf"), Path.Combine(pdfDir, "Tower - A101 - Plans.pdf") };
			Assert.Equal(expected, task.OutputFiles);
			foreach (var pdf in expected)
				Assert.StartsWith("%PDF-", File.ReadAllText(pdf));
			Assert.Contains("A101 - Plans", File.ReadAllText(expected[1]));
		}

		[Fact]
		public void NoMatchingView_EndsWithError102()
		{
			var (plugin, task, _) = Prepare(("View/Sheet Set To Print", "No Such View"), ("PDF Output", "Multiple Files"));

			Assert.False(plugin.Execute(task));
			Assert.Equal(102, task.ErrorNumber);
			Assert.Equal(TaskProxy.TaskStatusEnum.Error, task.Status);
		}
	}
}
