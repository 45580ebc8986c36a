/*
 * Rewrites stored paths in the database for a migration and can take a disk backup first. Each
 * update method opens its own context from a connection string, loads matching rows and edits them
 * in memory so the context tracks the changes. It logs what changed and calls SaveChanges only
 * when testRun is false, so a test run reports the same changes without writing them.
 * ValidConnectionString checks a connection string before any update. PerformBackup reads the
 * backup folder from a settings row and then runs the backup over a separate SQL connection.
 */
using Clarity.PathMigration.Helpers.DatabaseHelper;
using Clarity.PathMigration.Models;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using SelvaTiaContext = Clarity.PathMigration.Helpers.DatabaseHelper.SelvaTiaContext;

namespace Clarity.PathMigration.Access
{
    public class DatabaseAccess
    {
        /// <summary>
        /// Runs a one-row query only to reach the database; an empty result still counts as
        /// success, and any exception from connecting or querying yields false.
        /// </summary>
        public static bool ValidConnectionString(string conn)
        {
            using (SelvaTiaContext context = new SelvaTiaContext(conn))
            {
                try
                {
                    context.CollatedProject.Where(project => project.Id == 1).Select(project => new { project.Id }).ToList();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// For each map entry, rewrites the leading part of task targets and file filter texts in
        /// one project, then saves every entry in one SaveChanges call. Returns true after a test
        /// run or a successful save and false if saving throws; exceptions while querying
        /// propagate.
        /// </summary>
        public static bool UpdateTasksAndFilters(string conn, Dictionary<string, string> map, int id, bool testRun)
        {
            using (SelvaTiaContext context = new SelvaTiaContext(conn)) //Pass connection string here
            {
                // One context spans all map entries, so a row returned again for a later key is
                // the instance already tracked, and that key's replacement acts on text edited by
                // earlier keys, while the Contains filter still runs on stored values.
                foreach (var item in map)
                {
                    List<string> tasksimpacted = new List<string>();
                    List<string> filtersimpacted = new List<string>();

                    // Leading slashes and backslashes are stripped from the key, and Regex.Escape
                    // makes dots and backslashes in it literal, so the ^ pattern matches only a
                    // path that starts with the key text, ignoring case.
                    string cleanKey = item.Key.TrimStart(new[] { '/', '\\' });
                    string toReplace = @"^" + Regex.Escape(cleanKey);

                    // tasks
                    List<TaskSchedule> taskschedule = context.TaskSchedules.Where(p => p.Target.Contains(cleanKey)).Where(v => v.ProjectId == id).ToList();


                    if (taskschedule.Count > 0)
                    {
                        foreach (var a in taskschedule)
                        {
                            var source = a.Target;
                            // A target holds paths joined by '|'; each is rewritten alone, trimmed
                            // of leading slashes, and rejoined. Example: key '/old', value 'new',
                            // target 'old/a.rvt|x/old/b.rvt' gives 'new/a.rvt|x/old/b.rvt', since
                            // the second path does not start with the key.
                            var arr = source.Split(new[] { "|" }, StringSplitOptions.None);

                            List<string> targets = new List<string>();
                            foreach (var path in arr) {
                                var target = Regex.Replace(path, toReplace, item.Value, RegexOptions.IgnoreCase);
                                targets.Add(target.TrimStart(new[] { '/', '\\' }));
                            }

                            a.Target = string.Join("|", targets);
                            // Only changed rows are listed; a row loaded because the key occurs
                            // later in a path can end unchanged. Per key, only the count and the
                            // first change are logged.
                            if (a.Target != source) tasksimpacted.Add("REPLACING " + source + " --WITH-- " + a.Target);
                        }

                        if (tasksimpacted.Count > 0)
                        {
                            Logger.WriteLine($"     Task Target Migrate Summary: {tasksimpacted.Count} target paths to modify");
                            Logger.WriteLine("     Example: " + tasksimpacted.First());
                        }
                    }

                    // filters
                    List<FileFilter> filefilters = context.FileFilter.Where(p => p.Text.Contains(cleanKey)).Where(v => v.ProjectId == id).ToList();


                    if (filefilters.Count > 0)
                    {
                        foreach (var a in filefilters)
                        {
                            var source = a.Text;
                            // A file filter holds one path, so the anchored replacement and trim
                            // apply to the whole text without splitting on '|'.
                            a.Text = Regex.Replace(a.Text, toReplace, item.Value, RegexOptions.IgnoreCase);
                            a.Text = a.Text.TrimStart(new[] { '/', '\\' });
                            if (a.Text != source) filtersimpacted.Add("REPLACING " + source + " --WITH-- " + a.Text);
                        }

                        if (filtersimpacted.Count > 0)
                        {
                            Logger.WriteLine($"     File Filter Migrate Summary: {filtersimpacted.Count} file filters to modify");
                            Logger.WriteLine("     Example: " + filtersimpacted.First());
                        }
                    }

                }
                try
                {
                    if (!testRun) context.SaveChanges();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Replaces the key with the value in parameter values of post-task actions using
        /// String.Replace, which is ordinal and case-sensitive, changes every occurrence anywhere
        /// and trims nothing. Parameters are chosen by a fixed upload action type or, for other
        /// types, by a name containing that text. SaveChanges exceptions are not caught.
        /// </summary>
        public static void UpdatePostTaskActions(string conn, Dictionary<string, string> map, bool testRun)
        {
            using (SelvaTiaContext context = new SelvaTiaContext(conn))
            {
                foreach (var kvp in map)
                {
                    foreach (TaskActionParameter param in context.TaskActionParameter.Where(p => p.ParameterValue.Contains(kvp.Key)).Where(v => v.ActionType.ToLower() == "bim360 upload").ToList())
                    {
                        Logger.WriteLine("     Post Task Action Old Value '" + param.ParameterValue + "'");
                        param.ParameterValue = param.ParameterValue.Replace(kvp.Key, kvp.Value);
                        Logger.WriteLine("     Post Task Action New Value '" + param.ParameterValue + "'");
                    }

                    // A parameter already handled by the query above is skipped here, so its value
                    // is replaced only once.
                    foreach (TaskActionParameter param in context.TaskActionParameter.Where(p => p.ParameterValue.Contains(kvp.Key)).Where(v => v.ParameterName.ToLower().Contains("bim360 upload")).Where(v => v.ActionType.ToLower() != "bim360 upload").ToList())
                    {
                        Logger.WriteLine("     Post Task Action Old Value '" + param.ParameterValue + "'");
                        param.ParameterValue = param.ParameterValue.Replace(kvp.Key, kvp.Value);
                        Logger.WriteLine("     Post Task Action New Value '" + param.ParameterValue + "'");
                    }
                }

                if (!testRun) context.SaveChanges();
            }
        }

        /// <summary>
        /// Sets the working folder of the project with the given id and queues a server process row
        /// with status New requesting a monitoring rescan, timestamped in local time; in a test run
        /// neither change is saved.
        /// </summary>
        public static void UpdateWorkingFolder(string conn, string path, int id, bool testRun)
        {
            
            using (SelvaTiaContext context = new SelvaTiaContext(conn))
            {
                foreach (Project project in context.Project.Where(v => v.Id == id).ToList())
                {
                    project.WorkingFolder = path;
                    context.ServerProcess.Add(new ServerProcess { ProjectId = project.Id, Created = DateTime.Now, ActionType = "MonitoringRescan", CreatedBy = "migration@company.example", Status = "New", Log = "Re-scan triggered by changes in path migration tool" });
                }
                if (!testRun) context.SaveChanges();
            }
        }

        /// <summary>
        /// Builds a file name from the backups location setting and today's date, then asks the
        /// database server for a full backup there; the server resolves the path on its own
        /// machine. Errors are logged and rethrown, so the caller sees the failure.
        /// </summary>
        internal static void PerformBackup(string connectionString)
        {
            //Determine the Backup File path in the configured Backups Location
            string backuppath = "";
            using (SelvaTiaContext ctx = new SelvaTiaContext(connectionString))
            {
                // Throws NullReferenceException if there is no "Backups Location" setting; the
                // date format "yMMdd" gives e.g. "selvatia_240315.bak" on 15 March 2024.
                backuppath = ctx.SystemSettings.FirstOrDefault(s => s.Name == "Backups Location").Value + "\\selvatia_" + DateTime.Now.ToString("yMMdd") + ".bak";
            }




            using (var connection = new SqlConnection(connectionString))
            {
                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    // Allows the backup up to 600 seconds, ten minutes, instead of the 30-second
                    // default.
                    cmd.CommandTimeout = 600;
                    cmd.CommandText = @"BACKUP DATABASE SelvaTia TO DISK=@BackupLocation;";
                    cmd.Parameters.Add(new SqlParameter("@BackupLocation", backuppath));

                    try
                    {
                        Logger.WriteLine($"=> Backing up database to " + backuppath);
                        if (cmd.Connection.State != ConnectionState.Open)
                        {
                            cmd.Connection.Open();
                        }
                        cmd.ExecuteNonQuery();
                        Logger.WriteLine($"=> Backup Request Submitted");
                        Logger.WriteLine($"");
                    }
                    catch (Exception e)
                    {
                        Logger.WriteException($"PerformBackup(: An exception occured while backing up the database.", e);
                        throw;
                    }
                    finally
                    {
                        if (cmd.Connection.State == ConnectionState.Open)
                        {
                            cmd.Connection.Close();
                        }
                    }
                }
            }
        }
    }
}
