/*
 * Gathers file-system and text helpers for task plugins. These list files, expand bracketed
 * placeholders in folder templates from task and environment data, and build TaskParameter XML
 * elements. They also confine a subfolder to an artifact folder, delete, copy or unlock files,
 * clean file names, and render a DataTable as HTML. ParseFolder applies its replacements in a
 * fixed order, so values inserted early are visible to the later custom, environment-variable and
 * ClarityProject expansions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Telsavia.PluginAPI;
using Clarity.SysUtils;
using Clarity.DistributedTasks.Proxies;
using TaskProxy = Telsavia.PluginAPI.TaskProxy;
using System.Text.RegularExpressions;
using System.Security.AccessControl;
using System.Runtime.InteropServices;
using System.Data;
using System.Xml;
using System.IO;
using System.Linq;
using System.Collections;

namespace Clarity.TaskPlugInUtility
{
    internal static class FileHelper
    {
        /// <summary>
        /// Returns null, not an empty list, when the folder holds no files. Only top-level files
        /// are listed.
        /// </summary>
        public static List<string> RetrieveFiles(string folder)
        {
            string[] filePaths = Directory.GetFiles(folder);
            if (filePaths == null || filePaths.Length == 0) return null;

            return new List<string>(filePaths);
        }

        internal static List<string> RetrieveFiles(string folder, string extension)
        {
            // The extension argument is used as a GetFiles search pattern, so callers pass a
            // wildcard pattern such as "*.xml".
            string[] filePaths = Directory.GetFiles(folder, extension);
            if (filePaths == null || filePaths.Length == 0) return null;

            return new List<string>(filePaths);
        }

        public static List<string> RetrieveFilesSince(string folder, DateTime since)
        {
            // Unlike RetrieveFiles, this returns an empty list when nothing matches. LastWriteTime
            // is local time, so since is compared as local time.
            var dirInfo = new DirectoryInfo(folder);
            return dirInfo.GetFiles().Where(f => f.LastWriteTime >= since).Select(f => f.FullName).ToList();
        }


        public static string ParseFolder(string inputFolder, TaskProxy t, string artifactPath)
        {
            // A null template stays null and an empty one stays empty, so callers can tell "not
            // configured" apart from "blank".
            if (inputFolder == null) return null;
            if (inputFolder == string.Empty) return string.Empty;

            string outFolder = inputFolder;
            // The project name comes from the task parameter and is passed through CleanFileName,
            // so invalid path characters in it become underscores before it enters the path.
            outFolder = outFolder.ReplaceKeyword("[project]", CleanFileName(t.GetParameterValue("Clarity.Project", "Project")));
            outFolder = outFolder.ReplaceKeyword("[date]", DateTime.Now.ToString("yyyyMMdd"));
            if (!string.IsNullOrEmpty(artifactPath))
            {
                // When artifactPath is empty, the [artifactfolder] placeholder is left in the
                // result unchanged.
                outFolder = outFolder.ReplaceKeyword("[artifactfolder]", artifactPath);
            }
            if (outFolder.ToUpper().Contains("[CUSTOM"))
            {
                // Continues from outFolder, keeping the project, date and artifact
                // replacements made above.
                outFolder = KeywordReplacer.ReplaceCustomDate(outFolder, null);
            }
            // Each call builds a new name from the current tick count under the system temp
            // folder, so two calls give different paths. The folder is not created here.
            outFolder = outFolder.ReplaceKeyword("[temp]", System.IO.Path.Combine(Path.GetTempPath(), "Clarity" + DateTime.Now.Ticks.ToString()));
            outFolder = outFolder.ReplaceKeyword("[user]", Environment.UserName);
            outFolder = outFolder.ReplaceKeyword("[taskId]", t.Id.ToString());
            // A task with no parent uses its own id for [parenttaskId].
            outFolder = outFolder.ReplaceKeyword("[parenttaskId]", t.ParentId == null ? t.Id.ToString() : t.ParentId.Value.ToString());


            // Expansion runs after the keyword replacements, so %VAR% text carried in by an
            // inserted value, such as a project name, is also expanded.
            if (outFolder.Contains("%"))
            {
                outFolder = Environment.ExpandEnvironmentVariables(outFolder);
            }

            // All task parameters are copied into the dictionary by name; if a name repeats, the
            // later value wins.
            if (outFolder.ToUpper().Contains("[CLARITYPROJECT"))
            {
                t.AddToLog("Parsing ClarityProject settings into " + (outFolder), false);
                Dictionary<string, string> projectGlobals = new Dictionary<string, string>();
                foreach (TaskParameterProxy p in t.TaskParameters)
                {
                    projectGlobals[p.Name] = p.Value;
                }
                outFolder = outFolder.ReplaceClarityProjectSetting(projectGlobals, msg => { t.AddToLog(msg, false); });
            }

            return outFolder;
        }

        /// <summary>
        /// The element is created in doc but not appended; the caller must insert it. The
        /// attributes are created first so they can then be set by name.
        /// </summary>
        public static System.Xml.XmlElement CreateComboParam(XmlDocument doc, string name, string defValue, IList<string> options, string hintTip)
        {
            XmlElement tp = doc.CreateElement("TaskParameter");
            tp.Attributes.Append(doc.CreateAttribute("type"));
            tp.Attributes.Append(doc.CreateAttribute("name"));
            tp.Attributes.Append(doc.CreateAttribute("default"));
            tp.Attributes.Append(doc.CreateAttribute("hintTip"));

            tp.Attributes["type"].Value = "Combobox";
            tp.Attributes["name"].Value = name;
            tp.Attributes["default"].Value = defValue;
            tp.Attributes["hintTip"].Value = hintTip;
            // One Item child is added per option, in list order.
            foreach (var o in options)
            {
                var item = doc.CreateElement("Item");
                item.Attributes.Append(doc.CreateAttribute("name"));
                item.Attributes["name"].Value = o;
                tp.AppendChild(item);
            }
            return tp;
        }

        public static System.Xml.XmlElement CreateTextParam(XmlDocument doc, string name, string defValue, string hintTip, string autocomplete)
        {
            XmlElement tp = doc.CreateElement("TaskParameter");
            tp.Attributes.Append(doc.CreateAttribute("type"));
            tp.Attributes.Append(doc.CreateAttribute("name"));
            tp.Attributes.Append(doc.CreateAttribute("default"));
            tp.Attributes.Append(doc.CreateAttribute("hintTip"));

            tp.Attributes["type"].Value = "Textbox";
            tp.Attributes["name"].Value = name;
            tp.Attributes["default"].Value = defValue;
            tp.Attributes["hintTip"].Value = hintTip;
            // The autocomplete attribute is written only when a value is given, so its absence
            // means no autocomplete.
            if (!string.IsNullOrEmpty(autocomplete))
            {
                tp.Attributes.Append(doc.CreateAttribute("autocomplete"));
                tp.Attributes["autocomplete"].Value = autocomplete;
            }
            return tp;
        }

        public static string getArtifactSubFolder(TaskProxy t, string curTargetFolder, string subFolder, Action<string> log)
        {
            // ArgumentNullException receives the text as its parameter name, not as its message.
            if (string.IsNullOrEmpty(curTargetFolder))
            {
                throw new ArgumentNullException("Null target folder found.");
            }

            // If the subfolder is empty, or t or log is null, the base folder is returned and the
            // subfolder is not applied.
            if(string.IsNullOrEmpty(subFolder) || t == null || log == null)
            {
                return curTargetFolder;
            }

            // Path.Combine returns subFolder itself when subFolder is absolute, and
            // DirectoryInfo.FullName resolves ".." segments. For example, base C:\Art with
            // "..\Other" becomes C:\Other, which the prefix test then rejects.
            var targetPath = System.IO.Path.Combine(curTargetFolder, subFolder);
            var di = new DirectoryInfo(targetPath);
            var baseArtifactFolder = new DirectoryInfo(curTargetFolder);

            // The prefix test includes a trailing separator so sibling folders whose names begin
            // with the base name are rejected.
            var basePath = baseArtifactFolder.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // A separator is appended to the candidate too, so a subfolder that resolves to the
            // base itself (such as ".") still passes. The test ignores case.
            if (!(di.FullName + Path.DirectorySeparatorChar).StartsWith(basePath, StringComparison.InvariantCultureIgnoreCase))
            {
                log($"Invalid artifact subfolder path {di.FullName}.  Subfolder must be inside the artifact folder.");
                return curTargetFolder;  // since path bad, use default
            }

            // The normalized full path is returned; the directory is not created.
            return di.FullName;
        }

        public static void CleanTarget(TaskProxy t, string targetFolder)
        {
            // Deletion happens only when the task's server name differs from this machine's name,
            // ignoring case.
            if (t.Server.ToUpper() != Environment.MachineName.ToUpper() && System.IO.Directory.Exists(targetFolder))
            {
                // Files in every subdirectory are deleted, but the directories themselves are
                // kept.
                string[] curFiles = System.IO.Directory.GetFiles(targetFolder, "*.*", System.IO.SearchOption.AllDirectories);
                if (curFiles != null && curFiles.Length > 0)
                { // clean up remove files
                    foreach (var f in curFiles)
                    {
                        try
                        {
                            System.IO.File.Delete(f);
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        /// <summary>
        /// A null name becomes an empty string. Invalid file-name characters and '/' become '_', so
        /// "a:b" becomes "a_b". Then characters in the Unicode Format category, such as zero-width
        /// joiners, are removed.
        /// </summary>
        public static string CleanFileName(string inputFile)
        {
            if (inputFile == null) return string.Empty;
            string newName = inputFile;
            foreach (char c in Path.GetInvalidFileNameChars())
                newName = newName.Replace(c, '_');
            newName = newName.Replace("/", "_");
            // remove formatting chars
            var s = newName.ToCharArray();
            // Despite its name, this list holds the characters themselves, not their positions. A
            // repeated character appears more than once, which is harmless because each pass
            // removes every occurrence.
            var removeIndex = new System.Collections.Generic.List<char>();
            for (int i = 0; i < s.Length; i++)
            {
                if (char.GetUnicodeCategory(s[i]) == System.Globalization.UnicodeCategory.Format) removeIndex.Add(s[i]);
            }
            if (removeIndex.Count > 0)
            {
                foreach (char i in removeIndex)
                {
                    // l starts at 1 only to enter the loop. Each pass removes the first
                    // occurrence, until IndexOf reports -1.
                    int l = 1;
                    while (l >= 0)
                    {
                        l = newName.IndexOf(i);
                        if (l >= 0) newName = newName.Remove(l, 1);
                    }
                }
            }

            return newName;
        }

        public static bool CleanupFile(string filename, string description)
        {
            if (System.IO.File.Exists(filename)) { }
            return true;
        }

        /// <summary>
        /// Copy a folder and all its sub folders.
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="targetFolder"></param>
        /// <param name="filters">semi-colon list of filters to apply to filenames when copying.</param>
        public static void CopyFolderOnDisk(string sourceFolder, string targetFolder, string filters = "")
        {
            // A missing source throws. A missing target is created, so each recursive call also
            // creates the matching empty subfolders.
            if (!Directory.Exists(sourceFolder)) throw new DirectoryNotFoundException();
            if (!Directory.Exists(targetFolder)) Directory.CreateDirectory(targetFolder);

            // The default empty filter splits into one empty entry, which means all files.
            // "*.txt;*.xml" makes two passes, and a file matched by both patterns is copied twice.
            foreach (var f in filters.Split(';'))
            {
                // Get the files and copy them to the target folder
                string[] srcFiles = null;
                if (string.IsNullOrEmpty(f))
                {
                    srcFiles = Directory.GetFiles(sourceFolder);
                }
                else
                {
                    srcFiles = Directory.GetFiles(sourceFolder, f);
                }
                foreach (string fileName in srcFiles)
                {
                    // Existing target files are overwritten.
                    File.Copy(fileName, System.IO.Path.Combine(targetFolder, System.IO.Path.GetFileName(fileName)), true);
                }
            }
            // loop through the sub folders and call method recursively
            string[] subDirs = Directory.GetDirectories(sourceFolder);
            // Subfolders are always recursed into whatever the filters are, and they receive the
            // same filters.
            foreach (string subDir in subDirs)
            {
                DirectoryInfo subDirInfo = new DirectoryInfo(subDir);
                CopyFolderOnDisk(subDir, System.IO.Path.Combine(targetFolder, subDirInfo.Name), filters);
            }
        }

        /// <summary>
        /// Makes a file writable.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool MakeFileWritable(string filename)
        {
            try
            {
                // Returns false for a missing file and for any exception, such as denied access.
                if (!File.Exists(filename)) return false;

                FileInfo file = new FileInfo(filename);
                // Clears the read-only attribute.
                file.IsReadOnly = false;
                return true;
            }
            catch (Exception)
            { return false; }
        }

        public static bool ContainsKeyword(string input, string keyword)
        {
            // The keyword is escaped, so characters such as '[' are matched literally. Case is
            // ignored.
            return Regex.IsMatch(input, Regex.Escape(keyword),
                     RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The pattern is greedy, so "[a] and [b]" yields the single token "a] and [b", not two
        /// tokens.
        /// </summary>
        private static Regex _Tokens = new Regex(@"\[(.+)\]", RegexOptions.Compiled);
        public static string[] FindTokens(string input)
        {
            MatchCollection m = _Tokens.Matches(input);
            if (m == null) return new string[0];
            var l = new List<string>();
            foreach (Match mm in m)
            {
                if (!mm.Success) continue;
                // Group 1 is the text between the outer brackets, without the brackets.
                string val = mm.Groups[1].Value;
                l.Add(val);
            }
            return l.ToArray();
        }
        public static bool IsHostNameCurrentMachine(string hostName)
        {
            // Compares without case after trimming. "localhost" always matches, and a dotted name
            // is cut to its first label, so "build01.corp.local" is compared as "BUILD01".
            string m = Environment.MachineName.ToUpper();
            string h = hostName.ToUpper().Trim();
            if (h == "LOCALHOST") return true;
            if (h == m) return true;

            int s = h.IndexOf('.');
            if (s > 0) h = h.Substring(0, s);
            if (h == m) return true;

            return false;
        }

        /// <summary>
        /// The style strings are inserted into the attribute as given, followed by ';'. Captions
        /// and cell text are encoded.
        /// </summary>
        public static string RenderTableToHTML(DataTable dt, string thStyle = null, string tdStyle = null)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("<table border='1' style='border-collapse:collapse;'><thead><tr>");
            foreach (DataColumn dc in dt.Columns)
            {
                // Captions and cell values are HTML-encoded before being written.
                sb.Append("<th" + (string.IsNullOrEmpty(thStyle) ? "" : " style='" + thStyle + ";'") + ">" + System.Net.WebUtility.HtmlEncode(dc.Caption) + "</th>");
            }
            sb.Append("</tr></thead><tbody>");
            foreach (DataRow dr in dt.Rows)
            {
                sb.Append("<tr>");
                foreach (DataColumn dc in dt.Columns)
                {
                    object o = dr[dc];
                    // DBNull cells are not null, so they reach escapeVal, where their empty text
                    // becomes "&nbsp;".
                    if (o == null) o = "";
                    sb.Append("<td" + (string.IsNullOrEmpty(tdStyle) ? "" : " style='" + tdStyle + ";'") + ">" + escapeVal(o) + "</td>");
                }
                sb.Append("</tr>");
            }
            sb.AppendLine("</tbody></table>");
            return sb.ToString();
        }

        private static string escapeVal(object o)
        {
            var s = o.ToString();
            // An empty cell gets a non-breaking space so the cell still renders with a border and
            // height.
            if (string.IsNullOrEmpty(s)) return "&nbsp;";
            return System.Net.WebUtility.HtmlEncode(s);
        }
    }
}
