/*
 * Tests the Navisworks export plug-in. One test opens a small JSON model from a fresh temp folder,
 * runs a full export and checks the .nwc and metadata XML written to its Navisworks subfolder. The
 * other reads the plug-in's embedded parameter list through TaskParameterConverter.
 */
using System;
using System.IO;
using System.Xml;
using Autodesk.Revit.ApplicationServices;
using Telsavia.RevitTaskPlugins;
using Xunit;

namespace Clarity.Tests.Core
{
	public class NavisworksExportTests
	{
		private const string Model = @"{
  ""title"": ""Tower"",
  ""projectInfo"": [ { ""name"": ""CLIENT_NAME"", ""text"": ""ACME"" } ],
  ""elements"": [
    { ""id"": 10, ""class"": ""Level"", ""name"": ""Level 1"", ""elevation"": 0, ""category"": ""OST_Levels"" },
    { ""id"": 20, ""class"": ""ViewFamilyType"", ""name"": ""3D View"", ""viewFamily"": ""ThreeDimensional"" },
    { ""id"": 21, ""class"": ""ViewFamilyType"", ""name"": ""Floor Plan"", ""viewFamily"": ""FloorPlan"" },
    { ""id"": 30, ""class"": ""ViewPlan"", ""name"": ""Level 1"", ""level"": 10, ""type"": 21 },
    { ""id"": 32, ""class"": ""View3D"", ""name"": ""{3D}"", ""type"": 20 },
    { ""id"": 50, ""class"": ""WallType"", ""name"": ""Generic 200"", ""category"": ""OST_Walls"" },
    { ""id"": 51, ""class"": ""Wall"", ""name"": ""Generic 200"", ""type"": 50, ""level"": 10, ""category"": ""OST_Walls"", ""curve"": [[0,0,0],[10,0,0]] }
  ]
}";

		[Fact]
		public void NamedViews_AreExportedToTheArtifactFolder_WithTheirMetadata()
		{
			var dir = Path.Combine(Path.GetTempPath(), "nwc-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var file = Path.Combine(dir, "Tower.json");
			File.WriteAllText(file, Model);
			var doc = new Application().OpenDocumentFile(file);
			// "Missing" names no view in the model, yet Execute must still succeed with the other
			// two. [document] in the file name becomes Tower, giving Tower-x.nwc.
			var t = CoreTestTasks.Create(9, null, ("View(s) To Export", "{3D}, Level 1, Missing"), ("NWC Filename", "[document]-x.nwc"), ("Include Metadata file", "Yes"));
			t.OriginalPath = Path.Combine(dir, "Tower.rvt");

			var plugin = new NavisworksExport();
			// Initialize must precede Execute, and output lands in the Navisworks subfolder of the
			// folder given here.
			plugin.Initialize(doc, dir, null);
			Assert.True(plugin.Execute(t));

			var outDir = Path.Combine(dir, "Navisworks");
			var nwc = File.ReadAllText(Path.Combine(outDir, "Tower-x.nwc"));
			// The wall type's name in the .nwc text shows the model's geometry was exported.
			Assert.Contains("Generic 200", nwc);
			var xml = new XmlDocument();
			xml.Load(Path.Combine(outDir, "Tower-x.xml"));
			// The model's CLIENT_NAME project parameter appears as "Client Name" in the metadata
			// XML.
			Assert.Equal("ACME", xml.SelectSingleNode("/Document/ProjectInfo/Parameter[@Name='Client Name']/@Value")?.Value);
		}

		[Fact]
		public void Configuration_IsTheEmbeddedTaskParameterList()
		{
			var xml = new NavisworksExport().GetConfiguration();
			Assert.NotNull(xml);
			System.Collections.Generic.IList<string> notFound = new System.Collections.Generic.List<string>();
			// notFound collects attribute names the converter does not know, so an empty list
			// means the embedded XML uses only known ones.
			var config = Clarity.DistributedTasks.Helpers.TaskParameterConverter.TaskParametersAsJSON(xml, null, ref notFound);
			Assert.Contains(config.TaskParameters, p => p.Name == "View(s) To Export" && p.Default == "[WholeModel]");
			Assert.Empty(notFound);
		}
	}
}
