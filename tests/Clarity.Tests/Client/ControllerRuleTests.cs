/*
 * Checks the controller's rules that need no server or Revit session: the host taken from an RSN
 * path, drive-to-UNC conversion, which documents get a model id, the local cache of timed actions
 * that could not be sent, and settings split between a deployed file and a user file. Only the
 * cache test touches the network, through a send that is expected to fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using ClarityClient;
using ClarityClient.Objects;
using ClarityClient.UI;
using Xunit;

namespace Clarity.Tests.Client
{
    /// <summary>The controller's rules: model ids and paths, the offline caches, the settings file.</summary>
    [Collection("ClarityClient")]
    public class ControllerRuleTests
    {
        /// <summary>
        /// The scheme is matched regardless of case, and the host keeps any port. UNC paths and the
        /// empty string give null.
        /// </summary>
        [Theory]
        [InlineData("RSN://rs1/Projects/A.rvt", "rs1")]
        [InlineData("rsn://RS2:808/A.rvt", "RS2:808")]
        [InlineData(@"\\srv\share\A.rvt", null)]
        [InlineData("", null)]
        public void HostFromLocation_IsTheHostOfAnRsnPathOnly(string location, string host)
        {
            Assert.Equal(host, Controller.GetHostFromLocation(location));
        }

        [Fact]
        public void UncModelId_ReplacesAMappedDriveAndKeepsEverythingElse()
        {
            // Stands in for the drive lookup: it knows one mapped drive and throws for any other.
            // As the C: case shows, GetUNCModelId then leaves the path unchanged.
            Func<string, string> shares = drive => drive == "X:" ? @"\\srv\share\" : throw new SystemException("not mapped");

            Assert.Equal(@"\\srv\share\Proj\A.rvt", Controller.GetUNCModelId(@"X:\Proj\A.rvt", shares));
            Assert.Equal(@"C:\Proj\A.rvt", Controller.GetUNCModelId(@"C:\Proj\A.rvt", shares));
            Assert.Equal(@"\\other\A.rvt", Controller.GetUNCModelId(@"\\other\A.rvt", shares));
        }

        [Fact]
        public void ModelId_IsTheCentralPath_NoneForDetachedOrUnsavedModels()
        {
            // A null application is enough here, because GetModelId works only on the document it
            // is given.
            var controller = new Controller(null);
            var app = new Application();
            var central = new Document(app, "A", @"C:\local\A_jdoe.rvt") { IsWorkshared = true, CentralPath = "RSN://rs1/Projects/A.rvt" };
            var detached = new Document(app, "B", @"C:\local\B.rvt") { IsWorkshared = true, IsDetached = true, CentralPath = "RSN://rs1/Projects/B.rvt" };
            var unsaved = new Document(app, "Project1", "");
            string server;

            Assert.Equal("RSN://rs1/Projects/A.rvt", controller.GetModelId(central, out server));
            Assert.Equal("rs1", server);
            // A detached document gets no id even though it still carries a central path. An
            // unsaved document, with an empty path, gets none either.
            Assert.Null(controller.GetModelId(detached, out server));
            Assert.Null(controller.GetModelId(unsaved, out server));
        }

        [Fact]
        public void UnsentOpenTimes_AreCachedAndReadBackNextSession()
        {
            var action = new TimedAction
            {
                Action = TimedAction.ActionTypeEnum.Open, ActionDate = DateTime.UtcNow, Duration = TimeSpan.FromSeconds(42.5),
                FileId = "RSN://rs1/Projects/Cache-" + Guid.NewGuid().ToString("N") + ".rvt", User = "jdoe", Server = "127.0.0.1:1"
            };
            var queued = new List<TimedAction> { action };

            Controller.SendOpenSaveTimes(null, queued);
            var read = new List<TimedAction>();
            Controller.ReadTimedActions(read);
            var back = read.Single(a => a.FileId == action.FileId);
            // Each cached action knows its own cache file; deleting it keeps the cache from
            // growing across runs.
            File.Delete(back.Filename);

            Assert.Single(queued);
            Assert.Equal(TimeSpan.FromSeconds(42.5), back.Duration);
            Assert.Equal("127.0.0.1:1", back.Server);
        }

        [Fact]
        public void Settings_AreKeptInTheUsersFile_OnlyWhenTheDeployedFileAllows()
        {
            string dir = Path.Combine(Path.GetTempPath(), "clarity-settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string deployed = Path.Combine(dir, "deployed.xml"), user = Path.Combine(dir, "user", "user.xml");
            var live = new ClaritySettings(deployed, user);
            // The edited copy plays the form's working settings, while live plays the settings the
            // running add-in already holds.
            var edited = new ClaritySettings(deployed, user) { DefaultServerForMetrics = "metrics-host", TrackModelTime = true };

            // Saving writes the edited values to the user file and also copies them into live, as
            // the assertions below check.
            new SettingsForm(edited, live).SaveSettings();
            var reread = new ClaritySettings(deployed, user);
            // With UserModifiable set to False, the user file is ignored. The metrics server falls
            // back to empty, TrackingMaxIdle comes from the deployed file, and Save refuses to
            // write.
            File.WriteAllText(deployed, "<ClaritySettings><UserModifiable>False</UserModifiable><TrackingMaxIdle>12.5</TrackingMaxIdle></ClaritySettings>");
            var locked = new ClaritySettings(deployed, user);

            Assert.Equal("metrics-host", reread.DefaultServerForMetrics);
            Assert.True(reread.TrackModelTime);
            Assert.Equal("metrics-host", live.DefaultServerForMetrics);
            Assert.Equal("", locked.DefaultServerForMetrics);
            Assert.Equal(12.5, locked.TrackingMaxIdle);
            Assert.Throws<InvalidOperationException>(() => locked.Save());
            Directory.Delete(dir, true);
        }
    }
}
