/*
 * Tests how a task configuration XML becomes the cloud registration form through
 * TaskParameterConverter. Also covers how cloud and on-premise tasks expose typed parameters
 * through TaskProxy, and how ValidateErrors turns an error message into an error number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.ClarityCloud.Models;
using Clarity.DistributedTasks.Helpers;
using Xunit;

namespace Clarity.Tests.Core
{
	public class TaskParameterTests
	{
		/// <summary>
		/// The comment, empty Validation and repeated A1 item must all be tolerated. Paper also
		/// carries autocomplete and colour attributes.
		/// </summary>
		private const string Config =
			"<?xml version=\"1.0\"?>" +
			"<TaskConfiguration>" +
			"<!-- a comment -->" +
			"<Validation></Validation>" +
			"<TaskParameter type=\"combo\" name=\"Paper\" default=\"A1\" hintTip=\"Sheet size\" autocomplete=\"x\" colour=\"red\">" +
			"<Item name=\"A1\"/><Item name=\"A0\"/><Item name=\"A1\"/>" +
			"</TaskParameter>" +
			"<TaskParameter type=\"bool\" name=\"Zip File(s)\"/>" +
			"</TaskConfiguration>";

		[Fact]
		public void TaskConfigurationXml_BecomesTheCloudRegistrationForm()
		{
			IList<string> notFound = new List<string>();
			// The second argument adds a third parameter named CLARITY.USERSPECIFICRESOURCES, with
			// that argument as its default.
			var config = TaskParameterConverter.TaskParametersAsJSON(Config, "yes", ref notFound);

			// An empty Validation element reads as NONE.
			Assert.Equal("NONE", config.Validation);
			Assert.Equal(3, config.TaskParameters.Count);
			var paper = config.TaskParameters[0];
			Assert.Equal(("combo", "Paper", "A1", "Sheet size"), (paper.Type, paper.Name, paper.Default, paper.HintTip));
			// The repeated A1 item appears once, and first-seen order is kept.
			Assert.Equal(new[] { "A1", "A0" }, paper.Items);
			// Attributes that are left out read as empty, never null.
			Assert.Equal("", config.TaskParameters[1].Default);
			// Only colour is reported, upper-cased, so autocomplete counts as a known attribute.
			Assert.Equal(new[] { "COLOUR" }, notFound);
			Assert.Equal(("CLARITY.USERSPECIFICRESOURCES", "yes"), (config.TaskParameters[2].Name, config.TaskParameters[2].Default));
		}

		[Fact]
		public void TaskConfigurationXml_WithAnUnknownElement_IsRejected()
		{
			IList<string> notFound = new List<string>();
			Assert.Throws<ApplicationException>(() =>
				TaskParameterConverter.TaskParametersAsJSON("<?xml version=\"1.0\"?><C><Option/></C>", null, ref notFound));
		}

		[Fact]
		public void TaskConfigurationXml_WithoutADeclaration_IsRead()
		{
			IList<string> notFound = new List<string>();
			var config = TaskParameterConverter.TaskParametersAsJSON(Config.Substring("<?xml version=\"1.0\"?>".Length), null, ref notFound);

			// A null second argument adds no extra parameter, so only the two declared names come
			// back.
			Assert.Equal(new[] { "Paper", "Zip File(s)" }, config.TaskParameters.Select(p => p.Name));
		}

		[Fact]
		public void CloudTask_GetsRegionAndProjectDefaults_UnlessItSetsThem()
		{
			var cloud = new CloudTask
			{
				Id = 5,
				ExternalId = "e5",
				TypeName = "RVT.NWC",
				ProjectExternalId = "p-1",
				TaskParameters = new List<Clarity.DistributedTasks.ClarityCloud.Models.TaskParameter>
				{
					new Clarity.DistributedTasks.ClarityCloud.Models.TaskParameter { Name = "Clarity.Bim360Region", Value = "EMEA" }
				}
			};
			var task = new Telsavia.PluginAPI.TaskProxy(DistributedTask.CreateCloudTask(cloud));

			// Names are matched regardless of case. The project's external id is added as a
			// parameter, giving two in all. The region the task sets is kept.
			Assert.Equal("EMEA", task.GetParameterValue("CLARITY.BIM360REGION"));
			Assert.Equal("p-1", task.GetParameterValue("clarity.projectexternalid"));
			Assert.Equal(2, task.TaskParameters.Count);
			Assert.Equal(Telsavia.PluginAPI.TaskProxy.HostServerType.Cloud, task.HostServerLocation);
		}

		[Fact]
		public void OnPremiseTask_ParametersReadByName_AndTypedWithDefaults()
		{
			var t = CoreTestTasks.Create(3, null, ("Copies", "4"), ("Color", "YES"), ("Draft", "maybe"));

			// A missing name returns the supplied default.
			Assert.Equal(4, t.GetParameterInt("copies", 1));
			Assert.Equal(1, t.GetParameterInt("missing", 1));
			Assert.True(t.GetParameterBool("color"));
			// "YES" reads as true, while "maybe" reads as false even with default true; the
			// default applies only when the parameter is absent.
			Assert.False(t.GetParameterBool("draft", true));
			Assert.True(t.GetParameterBool("missing", true));
		}

		[Fact]
		public void DoubleParameter_WithADecimalComma_IsRefused()
		{
			var t = CoreTestTasks.Create(3, null, ("Faceting Factor", "1,5"));

			// A decimal comma throws ArgumentException instead of being read as a number.
			Assert.Throws<ArgumentException>(() => t.GetParameterDouble("Faceting Factor", 1.0));
		}

		// A known problem followed by its details gets the problem's code, not the general one.
		[Fact]
		public void ErrorMessage_StartingWithAKnownProblem_GetsItsCode()
		{
			var t = CoreTestTasks.Create(3, null);
			t.ErrorMessage = "Missing Model Problem. Unable to continue task: " + Environment.NewLine + @"Links\Site.rvt";

			// Here the Missing Model Problem prefix, followed by a path on a new line, yields 202.
			t.ValidateErrors();

			Assert.Equal(202, t.ErrorNumber);
		}
	}
}
