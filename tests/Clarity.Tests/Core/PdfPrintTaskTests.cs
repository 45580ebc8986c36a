/*
 * Tests the PDF task plug-in against a one-level JSON model with a plan, a view template, a sheet
 * and a sheet set. Prepare writes the model to a fresh temp folder and opens it. It wraps a
 * ScheduledTask built from the given parameters in a TaskProxy. It then initializes the plug-in
 * with that document and folder. Tests either run Execute or call the print helper directly on a
 * separately opened copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.TaskService;
using Clarity.TaskServerWinService;
using Telsavia.PluginAPI;
using Telsavia.RevitTaskPlugins;
using Telsavia.RevitTaskPlugins.Print_Helpers;
using Xunit;

namespace Clarity.Tests.Core
{
	/// <summary>The PDF task's print step: the plug-in prints through the Revit stand-in's PrintManager to the CUSTPDF Writer driver.</summary>
	public class PdfPrintTaskTests
	{
		/// <summary>
		/// Template 31 is named "Issue Plan". Sheet 34 (A101) holds plan 30, and the set "To Issue"
		/// lists 30 and then 34.
		/// </summary>
		private const string Model = @"{
  ""title"": ""Tower"",
  ""elements"": [
    { ""id"": 10, ""class"": ""Level"", ""name"": ""Level 1"", ""elevation"": 0, ""category"": ""OST_Levels"" },
    { ""id"": 21, ""class"": ""ViewFamilyType"", ""name"": ""Floor Plan"", ""viewFamily"": ""FloorPlan"" },
    { ""id"": 30, ""class"": ""ViewPlan"", ""name"": ""Level 1"", ""level"": 10, ""type"": 21 },
    { ""id"": 31, ""class"": ""ViewPlan"", ""name"": ""Issue Plan"", ""template"": true, ""type"": 21 },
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
			// This proxy gets a PluginLogger and the Revit environment type. The first test reads
			// its entries back through task.Logs.
			var task = new TaskProxy(DistributedTask.CreateOnPremiseTask(scheduled), new PluginLogger(), TaskProxy.EnvironmentType.Revit) { OriginalPath = Path.Combine(dir, "Tower.rvt") };
			var plugin = new PDFClarityFileType();
			plugin.Initialize(doc, dir, new TaskRunOptions(null, null));
			return (plugin, task, dir);
		}

		// The views are printed one by one and then combined into one file, under a "Contents" outline with an
		// entry per view.
		[Fact]
		public void ViewSheetSet_IsPrintedViewByView_AndCombinedIntoOneFile()
		{
			var (plugin, task, dir) = Prepare(("View/Sheet Set To Print", "To Issue"));

			// CanProcess must accept the task's own type name, RVT.PDF.
			Assert.True(plugin.CanProcess(task.TypeName));
			Assert.True(plugin.Execute(task), task.ErrorMessage);

			Assert.Contains(task.Logs, l => l.Message == "Print Success: View: Level 1 success: True");
			Assert.Contains(task.Logs, l => l.Message == "Print Success: View: Plans success: True");
			// Single() requires exactly one PDF anywhere under the folder, so no per-view file may
			// be left beside the combined one.
			var combined = new global::Core.BelleTor.Merger.MergeDocument(Directory.GetFiles(dir, "*.pdf", SearchOption.AllDirectories).Single());
			Assert.Equal(2, combined.Pages.Count);
			var entries = combined.Outlines[0].ChildOutlines;
			// Entries follow the set's order: a sheet's entry reads "number _ name", and a plain
			// view's is just its name.
			Assert.Equal(new[] { "Level 1", "A101 _ Plans" }, Enumerable.Range(0, entries.Count).Select(i => entries[i].Text));
		}

		[Fact]
		public void NoMatchingView_EndsWithError102()
		{
			// A name matching no view or set makes Execute return false with error 102 and Error
			// status.
			var (plugin, task, _) = Prepare(("View/Sheet Set To Print", "No Such View"));

			Assert.False(plugin.Execute(task));
			Assert.Equal(102, task.ErrorNumber);
			Assert.Equal(TaskProxy.TaskStatusEnum.Error, task.Status);
		}

		// With no transaction open, the template is applied and regenerated in the helper's own transaction.
		[Fact]
		public void ForcedViewTemplate_OutsideATransaction_IsAppliedAndCommitted()
		{
			var (_, task, dir) = Prepare(("Force Apply View Template", "issue plan"));
			// A second copy of the model is opened, so the helper runs on a document with no
			// transaction open.
			var doc = new Application().OpenDocumentFile(Path.Combine(dir, "Tower.json"));
			var view = (View)doc.GetElement(new ElementId(30));

			// "issue plan" finds the template despite its case. Assigning template 31 leaves the
			// document modified, which shows the change was committed.
			PDFUtilities.CheckForceViewTemplate(doc, task, new List<View> { view });

			Assert.Equal(new ElementId(31), view.ViewTemplateId);
			Assert.True(doc.IsModified);
		}
	}
}
