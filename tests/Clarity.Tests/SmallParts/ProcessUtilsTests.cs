using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Clarity.ProcessUtils;
using Clarity.ProcessUtils.Utilities;
using Xunit;

namespace Clarity.Tests.SmallParts
{
    public class ProcessUtilsTests
    {
        [Fact]
        public void UserLaunchChecker_CountsLaunchesPerUserInTheLaunchDataFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "launchdata-" + Guid.NewGuid().ToString("N"));
            try
            {
                var checker = new UserLaunchChecker(dir, "winuser", null);
                // A new folder has no launch data yet.
                Assert.False(checker.Any());

                checker.SetOrAdd("alice");
                checker.SetOrAdd("bob");
                // User names match without case. Alice's count becomes 2, and the line takes the
                // latest spelling.
                checker.SetOrAdd("ALICE");

                Assert.True(checker.Any());
                string[] lines = File.ReadAllLines(Path.Combine(dir, DesktopConnectorConsts.LAUNCHED_USER_TASKS_FILE));
                Assert.Equal(2, lines.Length);
                // Each line is name, count, another field, then the Windows user given to the
                // checker.
                Assert.StartsWith("ALICE\t2\t", lines[0]);
                Assert.EndsWith("\twinuser", lines[0]);
                Assert.StartsWith("bob\t1\t", lines[1]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ProcessLaunchOptions_BuildsTheCommandLineAndKeepsTheExitCode()
        {
            var options = new ProcessLaunchOptions { AppPath = "tool.exe", CommandLine = " -x 1" };
            Assert.Equal("tool.exe -x 1", options.CommandLine);
            options.IsImpersonating = true;
            // While impersonating, CommandLine is the app path alone.
            Assert.Equal("tool.exe", options.CommandLine);
            // -1 until the launched process has ended.
            Assert.Equal(-1, options.HolderProcessExitCode);

            // A process that exits with code 3.
            using (Process p = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"exit 3\"") { UseShellExecute = false }))
            {
                p.WaitForExit();
                options.ProcessEnded(p, EventArgs.Empty);
            }

            Assert.Equal(3, options.HolderProcessExitCode);
        }

        [Fact]
        public void ProcessFinder_FindsARunningProcessByName()
        {
            using (Process sleeper = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
            {
                try
                {
                    // The name is given with ".exe", which matches the running "sleep".
                    Process[] found = ProcessFinder.FindRunningProcessAsCurrentSession("sleep.exe");

                    Assert.Contains(found, p => p.Id == sleeper.Id);
                    Assert.True(ProcessFinder.IsProcessRunningInMySession("sleep"));
                    Assert.False(ProcessFinder.IsProcessRunningInMySession("no-such-process-" + Guid.NewGuid().ToString("N")));
                }
                finally
                {
                    sleeper.Kill();
                }
            }
        }
    }
}
