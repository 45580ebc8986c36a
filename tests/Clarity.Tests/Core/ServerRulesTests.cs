/*
 * Tests server-side rules: retrying with exponential backoff in RestClientBase, reading the task
 * service's JSON config file, filtering offered tasks by model version, and building relative
 * paths. Config tests write uniquely named temp files and delete them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Clarity.DistributedTasks;
using Clarity.SysUtils;
using Xunit;
using static Clarity.DistributedTasks.ProjectSystemFilter;

namespace Clarity.Tests.Core
{
	public class ServerRulesTests
	{
		/// <summary>
		/// Gives the test access to the protected static RetryWithExponentialBackoffAsync, with log
		/// overridden as a no-op.
		/// </summary>
		private sealed class Client : RestClientBase
		{
			protected override void log(string msg) { }

			public static Task<T> Retry<T>(Func<Task<T>> action, int maxRetries) =>
				RetryWithExponentialBackoffAsync(action, maxRetries, TimeSpan.FromMilliseconds(1));
		}

		[Fact]
		public async Task Retry_RepeatsOnlyTransientFailures_UpToTheLimit()
		{
			int calls = 0;
			// Calls 1 and 2 throw a transient error and call 3 returns 3, so the result is 3.
			var result = await Client.Retry(() => ++calls < 3 ? throw new TransientRetryException() : Task.FromResult(calls), 3);
			Assert.Equal(3, result);

			calls = 0;
			// maxRetries counts retries after the first attempt: 2 retries give 3 calls before the
			// transient error escapes.
			await Assert.ThrowsAsync<TransientRetryException>(() => Client.Retry<int>(() => { calls++; throw new TransientRetryException(); }, 2));
			Assert.Equal(3, calls);

			calls = 0;
			// A non-transient exception escapes after the first call, with no retry.
			await Assert.ThrowsAsync<InvalidOperationException>(() => Client.Retry<int>(() => { calls++; throw new InvalidOperationException(); }, 5));
			Assert.Equal(1, calls);
		}

		[Fact]
		public void Settings_AreReadFromTheConfigFile()
		{
			var file = Path.Combine(Path.GetTempPath(), "ClarityTaskService-" + Guid.NewGuid().ToString("N") + ".config");
			File.WriteAllText(file,
				"{ \"Office\": \"London\", \"MaxInstancesOfRevit\": 2, \"MaxRevitMemoryConsumptionPercentage\": 75.5," +
				"  \"AllowMultipleHostAppSessions\": true," +
				"  \"WhichRevit\": { \"2024\": \"C:\\\\Revit 2024\\\\Revit.exe\" }," +
				"  \"HostConfigs\": [ { \"HostName\": \"central01\", \"UserName\": \"svc\", \"Secure\": true, \"DisabledTasks\": [\"RVT.PDF\"] } ] }");
			try
			{
				var config = TaskServerConfig.Deserialize(file, null);

				Assert.Equal("London", config.Office);
				// 75.5 yields 75, so the fraction is dropped rather than rounded.
				Assert.Equal(75, config.MaxRevitMemoryConsumptionPercentageAsInt);
				Assert.Equal(@"C:\Revit 2024\Revit.exe", config.WhichRevit["2024"]);
				var host = config.HostConfigs.Single();
				Assert.True(host.Secure);
				// Values the file leaves out fall back to defaults: EncryptionType is -1 and
				// ClarityCloudLocationUrl is PROD.
				Assert.Equal(-1, host.EncryptionType);
				Assert.Equal(new[] { "RVT.PDF" }, host.DisabledTasks);
				Assert.Equal("PROD", config.ClarityCloudLocationUrl);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void UnreadableSettings_GiveNoConfigAndAMessage()
		{
			var file = Path.Combine(Path.GetTempPath(), "ClarityTaskService-" + Guid.NewGuid().ToString("N") + ".config");
			// XML text is not the JSON the reader expects, so Deserialize returns null and reports
			// exactly one message through the callback.
			File.WriteAllText(file, "<TaskServerConfig/>");
			try
			{
				var messages = new List<string>();
				Assert.Null(TaskServerConfig.Deserialize(file, messages.Add));
				Assert.Single(messages);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void OfferedTasks_AreFilteredByModelVersion()
		{
			// A local function gives each check a fresh list, because the filter changes the list
			// passed by ref.
			List<ProjectSystemTask> offered() => new List<ProjectSystemTask>
			{
				new ProjectSystemTask(1, "File", "2024", "RVT", "RVT.PDF"),
				new ProjectSystemTask(2, "File", "2022", "RVT", "RVT.PDF"),
				new ProjectSystemTask(3, "File", "2025", "RVT", "RVT.PDF"),
				new ProjectSystemTask(4, "Project", "2025", "", "PROJECT.REPORT"),
				new ProjectSystemTask(5, "File", "", "RVT", "RVT.NWC"),
			};
			var revit = TaskServerContracts.TaskServerProcessingTypes.ClarityRevitTaskServer;

			var tasks = offered();
			// For version 2024 without the flag, the 2022 and 2025 file tasks go. Project task 4
			// stays despite its 2025 version, and versionless task 5 stays too.
			Assert.Equal(RetrieveOption.Filtered, FilterByProjectSystemVersion("2024", revit, false, ref tasks));
			Assert.Equal(new[] { 1, 4, 5 }, tasks.Select(x => x.Id));

			tasks = offered();
			// With the flag true, the older 2022 task is also kept, but the newer 2025 file task
			// still is not.
			FilterByProjectSystemVersion("2024", revit, true, ref tasks);
			Assert.Equal(new[] { 1, 2, 4, 5 }, tasks.Select(x => x.Id));

			tasks = offered();
			Assert.Equal(RetrieveOption.NoFilteringOrNoneApply, FilterByProjectSystemVersion("", revit, false, ref tasks));
			// An empty version skips filtering, and a cloud server type returns CloudChoice;
			// neither call removes any of the five tasks.
			Assert.Equal(RetrieveOption.CloudChoice, FilterByProjectSystemVersion("2024", TaskServerContracts.TaskServerProcessingTypes.ClarityCloudTaskServer, false, ref tasks));
			Assert.Equal(5, tasks.Count);
		}

		[Fact]
		public void RelativePath_BetweenFoldersOfOneRoot()
		{
			var root = Path.GetPathRoot(Path.GetTempPath());
			var from = Path.Combine(root, "models", "tower");
			var sep = Path.DirectorySeparatorChar;

			// A result ends with a separator and reaches a sibling through "..". An empty source
			// path throws ArgumentNullException.
			Assert.Equal("links" + sep + "site" + sep, PathHelper.GetRelativePath(from, Path.Combine(from, "links", "site")));
			Assert.Equal(".." + sep + "podium" + sep, PathHelper.GetRelativePath(from, Path.Combine(root, "models", "podium")));
			Assert.Throws<ArgumentNullException>(() => PathHelper.GetRelativePath("", from));
		}
	}
}
