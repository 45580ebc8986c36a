using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LicenseRequester;
using VelbeDor.LicensingRLM;
using Xunit;

namespace Clarity.Tests.LicenseRequester
{
	public class LicenseRequesterTests
	{
		// Copies the tool beside a config of the test's own and runs it as a user would.
		private static (string output, string dir) RunTool(string appSettings, params string[] args)
		{
			string dir = Path.Combine(Path.GetTempPath(), "licreq-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// The tool and its library come from the folder of the test assembly.
			string bin = Path.GetDirectoryName(typeof(DllConfig).Assembly.Location);
			foreach (string f in new[] { "LicenseRequester.exe", "VelbeDor.License.dll" })
				File.Copy(Path.Combine(bin, f), Path.Combine(dir, f));
			File.WriteAllText(Path.Combine(dir, "LicenseRequester.exe.config"),
				"<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
			// Runs under mono. Output is read to the end before waiting, so a full pipe cannot
			// stall the tool.
			var psi = new ProcessStartInfo("mono", "LicenseRequester.exe " + string.Join(" ", args))
			{
				WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true
			};
			using (Process p = Process.Start(psi))
			{
				string output = p.StandardOutput.ReadToEnd();
				// A one-minute limit: a hung tool fails the test instead of blocking it.
				Assert.True(p.WaitForExit(60000));
				return (output, dir);
			}
		}

		[Fact]
		public void SilentModeTriesEveryFeatureThenTheCodeAndLogsTheRefusal()
		{
			// Two features in a comma list, each tried in turn, then the authorization code. "/s"
			// runs silently.
			var (output, dir) = RunTool("<add key=\"Feature\" value=\"ClarityServer,ClarityTaskServer\" /><add key=\"Version\" value=\"2024.0\" />",
				"AUTH-1", "/s");

			Assert.Contains("No license is available for ClarityServer v2024.0", output);
			Assert.Contains("No license is available for ClarityTaskServer v2024.0", output);
			Assert.Contains("The authorization code AUTH-1 was not accepted", output);
			Assert.EndsWith("Success: False", output.Trim());
			// The log is written to the working folder. Its name has a variable part, so it is
			// found by pattern.
			string log = File.ReadAllText(Directory.GetFiles(dir, "VelbeDor_Licensing_*.log").Single());
			Assert.Contains("Error: The authorization code AUTH-1 was not accepted", log);
			Assert.EndsWith("Message: Success: False", log);
		}

		[Fact]
		public void ExtraModulesAreReadFromTheConfigWithAttributesMatchedWithoutCase()
		{
			string bin = Path.GetDirectoryName(typeof(DllConfig).Assembly.Location);
			// The file is written beside the test assembly, and setFile gets only its name.
			File.WriteAllText(Path.Combine(bin, "extra-modules.config"),
				"<configuration><appSettings><add key=\"Feature\" value=\"Main\" />" +
				"<ExtraModule displayname=\"Viewer\" LICENSEFEATURE=\"ClarityViewer\" Version=\"2\" />" +
				"<ExtraModule DisplayName=\"Tasks\" LicenseFeature=\"ClarityTasks\" /></appSettings></configuration>");
			DllConfig.setFile("extra-modules.config");

			var modules = DllConfig.GetConfigObjects<RequestedLicense>("ExtraModule", false);

			Assert.Equal("Main", DllConfig.getValue("Feature"));
			// Attribute names match without case. A missing Version reads as empty.
			Assert.Equal(new[] { "Viewer:ClarityViewer:2", "Tasks:ClarityTasks:" },
				modules.Select(m => m.DisplayName + ":" + m.LicenseFeature + ":" + m.Version));
		}
	}
}
