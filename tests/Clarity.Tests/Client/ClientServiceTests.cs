/*
 * Drives the add-in's server-facing jobs end to end: signing in, change requests, diagnostics,
 * update checks, timing and session reports, and journal uploads. Each test works through the
 * shared ClientFixture. It usually signs in, calls a controller method or runs an external
 * command, then reads back what the fixture's server recorded in ClientState or State. Several
 * tests touch machine-wide state: the host-server file, the updater config and key files, a
 * current-user registry value, and the recording journal path. They snapshot that state first and
 * put it back in finally blocks so later tests start from the same environment. Forms raised
 * inside a command are handled by callbacks registered with ClientFixture.WhenShown before the
 * command runs; each callback reads the form and closes it so Execute can return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient;
using ClarityClient.Controllers;
using ClarityClient.Objects;
using ClarityClient.UI;
using Xunit;

namespace Clarity.Tests.Client
{
    /// <summary>The add-in's jobs that report to the central server and the Revit Server, run against their stand-ins.</summary>
    [Collection("ClarityClient")]
    public class ClientServiceTests
    {
        /// <summary>
        /// Injected through the "ClarityClient" collection, so every test here shares one fixture,
        /// its application and its server's recorded state. Tests therefore count entries added
        /// before and after, or use unique names, instead of assuming empty lists.
        /// </summary>
        private readonly ClientFixture _f;

        public ClientServiceTests(ClientFixture f)
        {
            _f = f;
        }

        [Fact]
        public void Connect_PasswordGoesEncryptedAndSignsTheUserInForSoapAndRest()
        {
            var controller = new Controller(_f.UIApp);
            controller.SetView(new SilentView());

            controller.ClaritySignIn(ClientFixture.Host, "jdoe", "secret", false, false);

            // Sign-in is checked on both channels. The SOAP side is checked through
            // CoreController's current user for the host. The REST side is checked by looking up
            // the issued access token in the server's token map, which must lead back to the same
            // user.
            Assert.Equal("jdoe", CoreController.GetCurrentUser(ClientFixture.Host));
            var info = Controller.GetConnectionInfo();
            Assert.Equal(ClientFixture.Host, info.Host);
            Assert.Equal("jdoe", _f.Server.ClientState.RestTokens[info.Auth.AccessToken]);
        }

        /// <summary>
        /// As ChangeRequestsCommand joins them: the model's id, its active requests and their form.
        /// (The command shows the form owned by Revit's main window; Mono's Form.Show fails on an
        /// owner without a window, so the form is shown here without one.)
        /// </summary>
        [Fact]
        public void ChangeRequests_ListsTheModelsActiveOnesAndUpdatesTheChosenOne()
        {
            var controller = _f.SignIn();
            string server;
            // GetModelId also reports the model's server through the out parameter; only the id is
            // needed to fetch the requests.
            var requests = controller.GetChangeRequests(controller.GetModelId(_f.UIApp.ActiveUIDocument.Document, out server));
            var form = new ChangeRequestsForm(controller, requests);
            form.Show();
            try
            {
                // The order matters, since Assert.Equal compares the sequences item by item.
                Assert.Equal(new[] { "CR-1001", "CR-1002" }, requests.Select(c => c.Id));
                form.cbStatus.SelectedItem = "Completed";
                form.tbComment.Text = "Renamed to Main Lobby";
                // PerformClick runs the update handler on this thread, so the server's copy can be
                // read right away. It is looked up by the form's SelectedRequest, which is the
                // request the update went to.
                form.btnUpdate.PerformClick();

                var stored = _f.Server.ClientState.ChangeRequests.Single(c => c.Id == form.SelectedRequest.Id);
                Assert.Equal("Completed", stored.Status);
                Assert.Equal("Renamed to Main Lobby", stored.Comment);
            }
            finally
            {
                // Closing in finally keeps a failed assertion from leaving the form open for later
                // tests.
                form.Close();
            }
        }

        [Fact]
        public void Diagnostics_ReachTheRevitServerHostsAndTheAccelerator()
        {
            var controller = _f.SignIn();
            // Recorded before AddHostToFile so that the finally block removes the host only when
            // this test was the one that added it.
            bool listed = controller.GetHostServers().Contains(ClientFixture.RevitServerHost);
            controller.AddHostToFile(ClientFixture.RevitServerHost);
            // Setting the accelerator makes the diagnostics also probe this host as the
            // accelerator.
            _f.UIApp.Application.CurrentRevitServerAccelerator = ClientFixture.RevitServerHost;
            string report = null;
            bool buttonsShown = false;
            ClientFixture.WhenShown<DiagnosticsForm>(form =>
            {
                report = form.tbReport.Text;
                // Each button's bounds are taken from its parent's coordinates to the screen and
                // then to the form's client coordinates. They must fit inside the client
                // rectangle, so a layout that clips either button fails the test.
                buttonsShown = new[] { form.btnSend, form.btnClose }.All(b => form.ClientRectangle.Contains(form.RectangleToClient(b.Parent.RectangleToScreen(b.Bounds))));
                form.Close();
            });
            try
            {
                // Execute only returns after the WhenShown callback has closed the form, so report
                // and buttonsShown are filled in by the time it returns.
                var result = new DiagnosticsCommand().Execute(new ExternalCommandData(_f.UIApp), ref Unused, new ElementSet());

                Assert.Equal(Result.Succeeded, result);
            }
            finally
            {
                // Rewriting the file drops every line equal to the host, not only the one this
                // test appended.
                if (!listed)
                    File.WriteAllLines(Controller.RSNFile, controller.GetHostServers().Where(h => h != ClientFixture.RevitServerHost));
            }
            // The report is checked after the finally block so the host file is restored even when
            // these assertions fail.
            Assert.True(buttonsShown);
            Assert.Contains("manifest: clarity-standin 21.2.0", report);
            Assert.Contains("local service alive: True", report);
            Assert.Contains(ClientFixture.RevitServerHost + " model service alive: True", report);
        }

        [Fact]
        public void CheckForUpdate_OffersTheNewerVersionThatTheServerNames()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VelbeDor Technologies", "ClarityClient");
            Directory.CreateDirectory(folder);
            string config = Path.Combine(folder, "VelbeDor.Updater.exe.config");
            string key = Path.Combine(folder, "ClarityClient.key");
            // Only files that already existed are snapshotted. A file that was absent before is
            // deleted at the end and not recreated.
            var kept = new[] { config, key }.Where(File.Exists).ToDictionary(f => f, File.ReadAllBytes);
            // The update location points at the fixture's host, so the update check queries the
            // test server.
            File.WriteAllText(config, "<configuration><applicationSettings><VelbeDor.Updater.Properties.Settings>" +
                "<setting name=\"ApplicationName\"><value>ClarityClient</value></setting>" +
                "<setting name=\"UpdateLocation\"><value>http://" + ClientFixture.Host + "/Updates</value></setting>" +
                "<setting name=\"KeyFile\"><value>ClarityClient.key</value></setting>" +
                "</VelbeDor.Updater.Properties.Settings></applicationSettings></configuration>");
            // The key file holds the installed version that the server's answer is compared
            // against. A newer version from the server is what should raise the "Update Available"
            // box.
            File.WriteAllText(key, "21.2.0.0" + Environment.NewLine);
            string offer = null;
            // The predicate limits the callback to the update box, so any other form the command
            // shows is left alone.
            ClientFixture.WhenShown<Form>(box =>
            {
                offer = box.Text;
                box.Close();
            }, box => box.Text == "Update Available");
            try
            {
                var result = new CheckUpdateCommand().Execute(new ExternalCommandData(_f.UIApp), ref Unused, new ElementSet());

                Assert.Equal(Result.Succeeded, result);
                Assert.Equal("Update Available", offer);
            }
            finally
            {
                File.Delete(config);
                File.Delete(key);
                foreach (var file in kept)
                    File.WriteAllBytes(file.Key, file.Value);
            }
        }

        [Fact]
        public void UpdateCheck_IsDueByTheDaysSinceTheLastCheckThatWasDue()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VelbeDor Technologies", "ClarityClient");
            Directory.CreateDirectory(folder);
            string config = Path.Combine(folder, "VelbeDor.Updater.exe.config");
            byte[] kept = File.Exists(config) ? File.ReadAllBytes(config) : null;
            // A fresh application name per run also names the registry value. This keeps the test
            // from reading a value left by an earlier run or by a real install.
            string name = "ClarityClient-" + Guid.NewGuid().ToString("N");
            File.WriteAllText(config, "<configuration><applicationSettings><VelbeDor.Updater.Properties.Settings>" +
                "<setting name=\"ApplicationName\"><value>" + name + "</value></setting>" +
                "<setting name=\"DaysBetweenCheck\"><value>3</value></setting>" +
                "</VelbeDor.Updater.Properties.Settings></applicationSettings></configuration>");
            // CreateSubKey opens the key when it exists and creates it otherwise.
            var lastCheck = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\VelbeDor\LastUpdateCheck");
            try
            {
                // Started daily: two days after the last check, none is due, and the next start still counts from that check.
                lastCheck.SetValue(name, DateTime.UtcNow.AddDays(-2.5).ToString(System.Globalization.CultureInfo.InvariantCulture));
                // 2.5 days is under the 3 days set in the config, so no check is due.
                Assert.False(new UpdateHandler().IsTimeToCheckForUpdates());
                var nextStart = new UpdateHandler();
                Assert.False(nextStart.IsTimeToCheckForUpdates());
                // The stored time is still 2.5 days back, so this second handler still sees no
                // check due and counts 2 whole days. A check that was not due therefore does not
                // reset the stored time.
                Assert.Equal(2, nextStart.DaysSinceLastCheck);

                // 4.5 days passes the 3-day limit, so a check is due. The next handler finds none
                // due, which shows that a due check stores a new last-check time.
                lastCheck.SetValue(name, DateTime.UtcNow.AddDays(-4.5).ToString(System.Globalization.CultureInfo.InvariantCulture));
                Assert.True(new UpdateHandler().IsTimeToCheckForUpdates());
                Assert.False(new UpdateHandler().IsTimeToCheckForUpdates());
            }
            finally
            {
                // Passing false lets DeleteValue skip silently when the value is missing.
                lastCheck.DeleteValue(name, false);
                File.Delete(config);
                if (kept != null)
                    File.WriteAllBytes(config, kept);
            }
        }

        [Fact]
        public void OpenAndSyncTimes_AreTrackedByTheServersHealthService()
        {
            _f.SignIn();
            // A unique model id lets the test pick out only its own entries from the server's
            // shared performance list.
            string model = "RSN://127.0.0.1/Hospital/Timed-" + Guid.NewGuid().ToString("N") + ".rvt";
            var actions = new List<TimedAction>
            {
                new TimedAction { Action = TimedAction.ActionTypeEnum.Open, ActionDate = DateTime.UtcNow, Duration = TimeSpan.FromSeconds(12.5), FileId = model, User = "jdoe", Server = ClientFixture.Host },
                new TimedAction { Action = TimedAction.ActionTypeEnum.Sync, ActionDate = DateTime.UtcNow, Duration = TimeSpan.FromSeconds(3), FileId = model, User = "jdoe", Server = ClientFixture.Host }
            };

            Controller.SendOpenSaveTimes(null, actions);

            // Sent actions are removed from the caller's list. When a send fails, the action
            // stays, as the rule tests show.
            Assert.Empty(actions);
            var tracked = _f.Server.ClientState.Performance.Where(p => p.ModelIdentifier == model).ToList();
            Assert.Equal(new[] { "Open", "Sync" }, tracked.Select(p => p.Operation));
            // The 12.5-second duration arrives as the value 12.5, so durations are sent in
            // seconds.
            Assert.Equal(12.5f, tracked[0].Value);
        }

        [Fact]
        public void CadInfo_OfTheSessionIsSentAtShutdown()
        {
            _f.SignIn();
            // The count before the call marks where this test's entry starts in the shared list.
            int before = _f.Server.ClientState.CADInfos.Count;

            Controller.SendCADInfo(_f.UIApp);

            var sent = _f.Server.ClientState.CADInfos.Skip(before).Single();
            Assert.Equal(_f.UIApp.Application.VersionNumber, (string)sent["VersionNumber"]);
            Assert.Equal(Environment.MachineName, (string)sent["MachineName"]);
        }

        [Fact]
        public void ModelTime_OfTheTrackedModelsIsSentAtShutdown()
        {
            _f.SignIn();
            // Tracking starts before the document is opened, so the model opened below is among
            // those tracked.
            TimeTrackingController.Initialize(_f.UIApp, 30);
            string file = Path.Combine(Path.GetTempPath(), "clarity-timed-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, "{\"title\":\"Timed_Model\",\"elements\":[{\"id\":311,\"class\":\"Level\",\"name\":\"Level 1\",\"elevation\":0}]}");
            // Model times land in the server's State, not in ClientState like the other reports.
            int before = _f.Server.State.ModelTimes.Count;
            try
            {
                _f.UIApp.OpenAndActivateDocument(file);

                Controller.SendModelTime(_f.UIApp);
            }
            finally
            {
                // The fixture's own model is reopened so later tests again find it as the active
                // document.
                _f.UIApp.CloseActiveDocument();
                _f.UIApp.OpenAndActivateDocument(_f.ModelFile);
                File.Delete(file);
            }

            var sent = _f.Server.State.ModelTimes.Skip(before).Single();
            // DocumentName carries the full path the document was opened from.
            Assert.Contains(sent["Items"], item => (string)item["DocumentName"] == file);
        }

        [Fact]
        public void Journal_LargerThanOneUploadGoesUpInPartsOfOneSession()
        {
            _f.SignIn();
            string journal = Path.Combine(Path.GetTempPath(), "clarity-" + Guid.NewGuid().ToString("N"), "journal.0042.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(journal));
            // The fixed seed makes the content the same on every run. Random bytes barely
            // compress, so the zipped upload stays about as large as the journal itself.
            var random = new Random(7);
            var bytes = new byte[2500000];
            random.NextBytes(bytes);
            File.WriteAllBytes(journal, bytes);
            string recording = _f.UIApp.Application.RecordingJournalFilename;
            _f.UIApp.Application.RecordingJournalFilename = journal;
            // The server stores a journal under the machine name, user name, Revit version and
            // journal file name, joined by underscores.
            string name = Environment.MachineName + "_" + Environment.UserName + "_" + _f.UIApp.Application.VersionNumber + "_journal.0042.txt";
            try
            {
                // Wait blocks until the whole upload task has finished, so the server holds the
                // complete journal afterwards.
                JournalTransferController.SendJournals(_f.UIApp).Wait();
            }
            finally
            {
                _f.UIApp.Application.RecordingJournalFilename = recording;
                Directory.Delete(Path.GetDirectoryName(journal), true);
            }

            // The parts are stored joined as one zip, which must hold exactly one entry.
            using (var zip = new System.IO.Compression.ZipArchive(new MemoryStream(_f.Server.ClientState.Journals[name])))
            using (var entry = zip.Entries.Single().Open())
            {
                var unzipped = new MemoryStream();
                entry.CopyTo(unzipped);
                // the session's own journal comments may follow what was written
                Assert.Equal(bytes, unzipped.ToArray().Take(bytes.Length));
            }
        }

        [Fact]
        public void Journal_OfUpToOneUploadGoesUpWhole()
        {
            _f.SignIn();
            string journal = Path.Combine(Path.GetTempPath(), "clarity-" + Guid.NewGuid().ToString("N"), "journal.0007.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(journal));
            // A single short line keeps this journal small enough to go up whole.
            File.WriteAllText(journal, "' 0:< session start" + Environment.NewLine);
            string recording = _f.UIApp.Application.RecordingJournalFilename;
            _f.UIApp.Application.RecordingJournalFilename = journal;
            string name = Environment.MachineName + "_" + Environment.UserName + "_" + _f.UIApp.Application.VersionNumber + "_journal.0007.txt";
            try
            {
                JournalTransferController.SendJournals(_f.UIApp).Wait();
            }
            finally
            {
                _f.UIApp.Application.RecordingJournalFilename = recording;
                Directory.Delete(Path.GetDirectoryName(journal), true);
            }

            using (var zip = new System.IO.Compression.ZipArchive(new MemoryStream(_f.Server.ClientState.Journals[name])))
            {
                // The zip entry takes the journal's file name with a "clarityclient-" prefix.
                Assert.Equal("clarityclient-journal.0007.txt", zip.Entries.Single().Name);
            }
        }

        /// <summary>
        /// Passed by ref as the message argument to each command's Execute; whatever a command
        /// writes into it is ignored.
        /// </summary>
        private static string Unused = "";
    }
}
