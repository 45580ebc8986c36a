using System.Collections.Generic;
using System.IO;
using Clarity.PathMigration;
using Clarity.PathMigration.Access;
using Clarity.PathMigration.Interfaces;
using Refit;
using Xunit;

namespace Clarity.Tests.PathMigration
{
    /// <summary>
    /// The migration against the PostgreSQL test database and the CloudDocs stand-in.
    /// </summary>
    public class PathMigrationTests
    {
        /// <summary>
        /// Project 2's task, the Archive target and the Backups setting fall outside every plan
        /// prefix.
        /// </summary>
        const string Seed = @"
INSERT INTO ""Project"" (""Id"", ""WorkingFolder"") VALUES (1, '\\fs01\Projects\Alpha'), (2, '\\fs01\Projects\Beta');
INSERT INTO ""TaskSchedule"" (""ProjectId"", ""Target"") VALUES
 (1, 'Models\Architecture\Tower.rvt|Models\MEP\Tower-MEP.rvt'), (1, 'Archive\Models\Architecture\Old.rvt'), (2, 'Models\Architecture\Other.rvt');
INSERT INTO ""FileFilter"" (""ProjectId"", ""Text"") VALUES (1, 'Sheets\*.pdf');
INSERT INTO ""TaskActionParameter"" (""ActionType"", ""ParameterName"", ""ParameterValue"") VALUES ('BIM360 Upload', 'Destination', 'Models\MEP\Exports');
INSERT INTO ""SystemSetting"" (""Name"", ""Value"") VALUES ('Backups Location', '/var/backups/clarity');";

        /// <summary>
        /// Rows of every table the migration touches, tagged by table letter and sorted. Any change
        /// gives a different string.
        /// </summary>
        static string Snapshot() => SelvaTiaDb.Rows(
            @"SELECT 'P', ""Id""::text, ""WorkingFolder"" FROM ""Project"" UNION ALL SELECT 'T', ""Id""::text, ""Target"" FROM ""TaskSchedule""
              UNION ALL SELECT 'F', ""Id""::text, ""Text"" FROM ""FileFilter"" UNION ALL SELECT 'A', ""Id""::text, ""ParameterValue"" FROM ""TaskActionParameter""
              UNION ALL SELECT 'S', ""ProjectId""::text, ""ActionType"" FROM ""ServerProcess"" ORDER BY 1, 2");

        [Fact]
        public void Migration_TestRunAndFailedBackupSaveNothing_RealRunRewritesMatchingPrefixes()
        {
            SelvaTiaDb.Reset(Seed);
            string plan = Path.GetTempFileName();
            // Each line is project id, hub, cloud project, old path prefix and cloud folder. The
            // '#' line is a header.
            File.WriteAllLines(plan, new[]
            {
                "# ClarityProjectId|HubId|CloudProjectId|OldPathPrefix|CloudFolderId",
                @"1|b.hub-1|b.proj-alpha|Models\Architecture|urn:folder:alpha-arch",
                @"1|b.hub-1|b.proj-alpha|Models\MEP|urn:folder:alpha-mep",
                @"1|b.hub-1|b.proj-alpha|Sheets|urn:folder:alpha-issued",
            });
            using (var cloud = new CloudDocsHost())
            {
                // Points the API client at the local server.
                WebAccess.autodeskApi = RestService.For<IAutodeskApi>(cloud.BaseUrl);
                string[] args = { plan, "--token", CloudDocsHost.Token, "--connection", SelvaTiaDb.Conn };
                string before = Snapshot();

                // Without "--run" this is a test run: it exits 0 and the database is unchanged.
                Assert.Equal(0, Program.Main(args));
                Assert.Equal(before, Snapshot());

                // The backup is T-SQL, which PostgreSQL cannot run: the run stops before any change.
                Assert.Equal(1, Program.Main(new List<string>(args) { "--run" }.ToArray()));
                Assert.Equal(before, Snapshot());

                // Project 1's working folder becomes the cloud project's name, and matching
                // prefixes become cloud folder paths. Project 2 is untouched. A MonitoringRescan
                // process is added for project 1.
                Assert.Equal(0, Program.Main(new List<string>(args) { "--run", "--no-backup" }.ToArray()));
                Assert.Equal(
                    "A | 1 | Project Files\\MEP\\Exports\n" +
                    "F | 1 | Plans\\Issued\\*.pdf\n" +
                    "P | 1 | Alpha Tower\n" +
                    "P | 2 | \\\\fs01\\Projects\\Beta\n" +
                    "S | 1 | MonitoringRescan\n" +
                    "T | 1 | Project Files\\Architecture\\Tower.rvt|Project Files\\MEP\\Tower-MEP.rvt\n" +
                    "T | 2 | Archive\\Models\\Architecture\\Old.rvt\n" +
                    "T | 3 | Models\\Architecture\\Other.rvt\n", Snapshot());
            }
        }

        [Fact]
        public void PrefixRules_AnchoredCaseInsensitivePerPath_PostActionsReplacedAnywhere()
        {
            SelvaTiaDb.Reset(@"
INSERT INTO ""Project"" (""Id"", ""WorkingFolder"") VALUES (1, 'a'), (2, 'b');
INSERT INTO ""TaskSchedule"" (""ProjectId"", ""Target"") VALUES
 (1, 'Models\Arch\a.rvt|models\ARCH\b.rvt|Old\Models\Arch\c.rvt'), (1, 'Sheets\x.pdf'), (2, 'Models\Arch\d.rvt');
INSERT INTO ""FileFilter"" (""ProjectId"", ""Text"") VALUES (1, 'Models\Arch\*.rvt'), (1, 'Other\*.rvt');
INSERT INTO ""TaskActionParameter"" (""ActionType"", ""ParameterName"", ""ParameterValue"") VALUES
 ('bim360 upload', 'Destination', 'Out\Models\Arch'), ('Print', 'BIM360 Upload Folder', 'Models\Arch'), ('Print', 'Printer', 'Models\Arch');");

            // A leading slash on a key is ignored for tasks and filters, and one on a new value is dropped.
            var map = new Dictionary<string, string> { { @"\Models\Arch", @"Project Files\Arch" }, { "Sheets", @"\Plans" } };
            // Only project 1's rows change, so project 2's d.rvt keeps its path.
            Assert.True(DatabaseAccess.UpdateTasksAndFilters(SelvaTiaDb.Conn, map, 1, false));
            // Post-actions take the rule anywhere in the value ("Out\Models\Arch" becomes
            // "Out\Cloud"). Only upload parameters change, so the Printer value stays. The action
            // type matches without case.
            DatabaseAccess.UpdatePostTaskActions(SelvaTiaDb.Conn, new Dictionary<string, string> { { @"Models\Arch", "Cloud" } }, false);

            // Each '|' path matches on its own and without case. "Old\Models\Arch" is left because
            // its prefix is not at the start.
            Assert.Equal(
                "Project Files\\Arch\\a.rvt|Project Files\\Arch\\b.rvt|Old\\Models\\Arch\\c.rvt\nPlans\\x.pdf\nModels\\Arch\\d.rvt\n",
                SelvaTiaDb.Rows(@"SELECT ""Target"" FROM ""TaskSchedule"" ORDER BY ""Id"""));
            Assert.Equal("Project Files\\Arch\\*.rvt\nOther\\*.rvt\n", SelvaTiaDb.Rows(@"SELECT ""Text"" FROM ""FileFilter"" ORDER BY ""Id"""));
            Assert.Equal("Out\\Cloud\nCloud\nModels\\Arch\n", SelvaTiaDb.Rows(@"SELECT ""ParameterValue"" FROM ""TaskActionParameter"" ORDER BY ""Id"""));
        }

        // An upload action's "BIM360 Upload ..." parameter matches both post-action rules and is rewritten once.
        [Fact]
        public void PostAction_MatchedByBothRules_IsRewrittenOnce()
        {
            SelvaTiaDb.Reset(@"
INSERT INTO ""TaskActionParameter"" (""ActionType"", ""ParameterName"", ""ParameterValue"") VALUES ('BIM360 Upload', 'BIM360 Upload Folder', 'Models\Arch');");

            // The new value starts with the old one, so a second pass would give
            // "Models\Arch\Cloud\Cloud".
            DatabaseAccess.UpdatePostTaskActions(SelvaTiaDb.Conn, new Dictionary<string, string> { { @"Models\Arch", @"Models\Arch\Cloud" } }, false);

            Assert.Equal("Models\\Arch\\Cloud\n", SelvaTiaDb.Rows(@"SELECT ""ParameterValue"" FROM ""TaskActionParameter"""));
        }

        [Fact]
        public void CloudFolderPath_WalksParentsToTopFolder_UnreadableFolderOrTokenGivesNothing()
        {
            using (var cloud = new CloudDocsHost())
            {
                WebAccess.autodeskApi = RestService.For<IAutodeskApi>(cloud.BaseUrl);
                // The walk up the parents stops at these folders. The path starts from the top
                // folder's name.
                var top = new HashSet<string> { "urn:folder:alpha-pf", "urn:folder:alpha-plans" };

                Assert.Equal(@"Project Files\Architecture", Program.CloudFolderPath("b.proj-alpha", "urn:folder:alpha-arch", top, CloudDocsHost.Token));
                Assert.Equal("Plans", Program.CloudFolderPath("b.proj-alpha", "urn:folder:alpha-plans", top, CloudDocsHost.Token));
                // A folder the server does not know gives null.
                Assert.Null(Program.CloudFolderPath("b.proj-alpha", "urn:folder:missing", top, CloudDocsHost.Token));
                // Item2 holds the error text.
                Assert.Equal("Unauthorized", WebAccess.GetFolder("b.proj-alpha", "urn:folder:alpha-arch", "expired").Item2);
                // A refused token makes GetProject return null.
                Assert.Null(WebAccess.GetProject("b.hub-1", "b.proj-alpha", "expired"));
                Assert.Equal("Alpha Tower", WebAccess.GetProject("b.hub-1", "b.proj-alpha", CloudDocsHost.Token).data.attributes.name);
            }
        }
    }
}
