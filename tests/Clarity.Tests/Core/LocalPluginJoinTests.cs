using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using ClarityClient.Controllers;
using ClarityClient.Objects;
using Xunit;

namespace Clarity.Tests.Core
{
	/// <summary>
	/// The add-in's local task processing finds the core's task plug-ins (ITaskPlugin, 006's ITaskProcessor).
	/// It runs in an application domain over the add-in's own folder, whose RestSharp is the core's; not beside the
	/// task server's tests, whose domains Mono upsets when another one is unloaded meanwhile.
	/// </summary>
	[Collection("TaskServer")]
	public class LocalPluginJoinTests
	{
		[Fact]
		public void LocalProcessing_BindsFileScopedTasks_ToTheCoresPlugins()
		{
			var testFolder = new DirectoryInfo(Path.GetDirectoryName(typeof(LocalPluginJoinTests).Assembly.Location));
			var root = testFolder;
			while (!Directory.Exists(Path.Combine(root.FullName, "015_ClarityClient")))
				root = root.Parent;
			var addinFolder = Path.Combine(root.FullName, "015_ClarityClient", "bin", testFolder.Parent.Name, "net48");
			var domain = AppDomain.CreateDomain("AddIn", null, new AppDomainSetup { ApplicationBase = addinFolder });
			try
			{
				var runner = (LocalProcessingRunner)domain.CreateInstanceFromAndUnwrap(typeof(LocalProcessingRunner).Assembly.Location, typeof(LocalProcessingRunner).FullName);
				var bound = runner.Bind(out string journal);
				Assert.True(bound[0], journal);
				Assert.False(bound[1]);
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}
	}

	/// <summary>Binds a file-scoped PDF task and a project-wide Navisworks task to local processors.</summary>
	public class LocalProcessingRunner : MarshalByRefObject
	{
		public bool[] Bind(out string journal)
		{
			var doc = new Document(new Application(), "Tower", "/tmp/Tower.rvt");
			var pdf = new LaunchableTask { Id = 7, TaskType = "RVT.PDF", FileScoped = true };
			var projectWide = new LaunchableTask { Id = 8, TaskType = "Navisworks", FileScoped = false };
			new LocalTasksController("127.0.0.1:1", false, doc).InitLocalProcessedTasks(new List<LaunchableTask> { pdf, projectWide });
			journal = string.Join("\n", doc.Application.Journal);
			return new[] { pdf.IsLocalProcessed, projectWide.IsLocalProcessed };
		}
	}
}
