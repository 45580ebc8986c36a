/*
 * Parses the arguments and the plan, then, for each planned project, resolves each cloud folder id
 * to a path and passes the prefix-to-path map to DatabaseAccess. The union of all maps goes to the
 * post-task action update after the loop. A migration run backs up the database first and stops
 * the service around the writes, restarting it even if the loop throws.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Clarity.PathMigration.Access;
using Clarity.PathMigration.Helpers;
using Clarity.PathMigration.Interfaces;
using Clarity.PathMigration.Models;
using Refit;

namespace Clarity.PathMigration
{
    /// <summary>
    /// The start of the path migration. A plan file maps stored path prefixes of Clarity projects
    /// to cloud folders; each folder's path is read from the cloud document API and written over
    /// the prefix in task targets, file filters and "bim360 upload" post-task actions, and the
    /// project's working folder becomes the cloud project. Without --run nothing is saved.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The plan fields are used by index 0 to 4 below, and field 0 must parse as an integer.
        /// </summary>
        const string Usage = "Usage: ClarityPathMigration <plan file> --token <cloud token> [--run] [--no-backup] [--connection <connection string>]\n" +
            "  plan file lines: ClarityProjectId|HubId|CloudProjectId|OldPathPrefix|CloudFolderId";

        public static int Main(string[] args)
        {
            string planFile = null, token = null, conn = null;
            // Only --run turns off the test run, and the test-run flag also gates the backup and
            // the service stop.
            bool testRun = true, backup = true;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--run": testRun = false; break;
                    case "--no-backup": backup = false; break;
                    case "--token": token = args[++i]; break;
                    case "--connection": conn = args[++i]; break;
                    // Any argument that is not an option is taken as the plan file; when there are
                    // several, the last one wins.
                    default: planFile = args[i]; break;
                }
            }
            if (planFile == null || token == null)
            {
                Console.WriteLine(Usage);
                // Exit code 2 means bad arguments; the returns of 1 below mean the database cannot
                // be reached or the backup failed.
                return 2;
            }

            // The cloud API address is fixed in WebAccess; the CloudApiUrl setting replaces it.
            string api = ConfigurationManager.AppSettings["CloudApiUrl"];
            if (!string.IsNullOrEmpty(api)) WebAccess.autodeskApi = RestService.For<IAutodeskApi>(api);

            conn = conn ?? SQLHelper.FindConnectionString();
            if (!DatabaseAccess.ValidConnectionString(conn))
            {
                Logger.WriteLine("The Clarity database cannot be reached with the connection string found.");
                return 1;
            }

            // Blank lines and lines starting with '#' are dropped and each field is trimmed, so '
            // 12 | h1 | p1 | D:\Old | f9 ' gives 12, h1, p1, D:\Old, f9.
            var plan = File.ReadAllLines(planFile).Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#"))
                .Select(l => l.Split('|').Select(f => f.Trim()).ToArray()).ToList();
            Logger.WriteLine(testRun ? "=> TEST RUN: changes are shown, nothing is saved." : "=> MIGRATION RUN: changes are saved.");

            var service = new WindowsServiceController();
            if (!testRun)
            {
                if (backup)
                {
                    // The backup comes before the stop, so a failed backup returns with the
                    // service still running and nothing changed.
                    try { DatabaseAccess.PerformBackup(conn); }
                    catch (Exception e)
                    {
                        Logger.WriteLine("=> The database was not backed up, so nothing was changed: " + e.Message);
                        return 1;
                    }
                }
                service.Stop();
            }

            // A prefix planned for two projects keeps the later project's path here.
            var allMaps = new Dictionary<string, string>();
            try
            {
                // Hub and cloud project come from the group's first row only. A non-numeric
                // project id throws here, and the finally block still restarts the service.
                foreach (var rows in plan.GroupBy(r => int.Parse(r[0])))
                {
                    string hubId = rows.First()[1], cloudProjectId = rows.First()[2];
                    Logger.WriteLine($"=> Clarity project {rows.Key}: cloud project {cloudProjectId}");
                    ApiProject cloudProject = WebAccess.GetProject(hubId, cloudProjectId, token);
                    TopFolder topFolders = WebAccess.GetTopFolders(hubId, cloudProjectId, token);
                    if (cloudProject?.data == null || topFolders?.data == null)
                    {
                        Logger.WriteLine("     The cloud project cannot be read with this token. Skipped.");
                        continue;
                    }
                    var topIds = new HashSet<string>(topFolders.data.Select(f => f.id));

                    var map = new Dictionary<string, string>();
                    foreach (var row in rows)
                    {
                        string path = CloudFolderPath(cloudProjectId, row[4], topIds, token);
                        // An unresolved folder drops only its own row; the reason has already been
                        // logged.
                        if (path == null) continue;
                        Logger.WriteLine($"     '{row[3]}' => '{path}'");
                        map[row[3]] = allMaps[row[3]] = path;
                    }
                    if (!DatabaseAccess.UpdateTasksAndFilters(conn, map, rows.Key, testRun))
                        Logger.WriteLine("     Task targets and file filters could not be saved.");
                    // Runs even if the task update failed, and takes the cloud project's name
                    // attribute.
                    DatabaseAccess.UpdateWorkingFolder(conn, cloudProject.data.attributes.name, rows.Key, testRun);
                }
                DatabaseAccess.UpdatePostTaskActions(conn, allMaps, testRun);
            }
            finally
            {
                if (!testRun) service.Start();
            }
            Logger.WriteLine("=> Done.");
            return 0;
        }

        /// <summary>
        /// The folder's path from its top folder down, e.g. "Project Files\Towers\A", or null when
        /// the folder or one of its parents cannot be read.
        /// </summary>
        internal static string CloudFolderPath(string projectId, string folderId, HashSet<string> topFolderIds, string token)
        {
            var folder = WebAccess.GetFolder(projectId, folderId, token);
            // Item1 is the parsed body, and Item2 is the reason logged when the body is missing.
            if (folder.Item1?.data == null)
            {
                Logger.WriteLine($"     Cloud folder {folderId}: {folder.Item2}. Skipped.");
                return null;
            }
            var names = new List<string> { folder.Item1.data.attributes.displayName ?? folder.Item1.data.attributes.name };
            string id = folderId;
            // Climbs one parent per call until the id is a top folder, prepending each name. For A
            // under Towers under top folder Project Files, names go [A], then [Towers, A], then
            // [Project Files, Towers, A]. A folder that is itself a top folder yields just its own
            // name.
            while (!topFolderIds.Contains(id))
            {
                var parent = WebAccess.GetParentFolder(projectId, id, token);
                if (parent.Item1?.data == null)
                {
                    Logger.WriteLine($"     Parent of cloud folder {id}: {parent.Item2}. Skipped.");
                    return null;
                }
                id = parent.Item1.data.id;
                names.Insert(0, parent.Item1.data.attributes.displayName ?? parent.Item1.data.attributes.name);
            }
            return string.Join("\\", names);
        }
    }
}
