/*
 * Decides whether the installed application needs an update and starts the updater executable. The
 * constructor loads settings from an XML config file in the shared application-data folder.
 * IsTimeToCheckForUpdates consults a per-user registry timestamp, and CheckForAvailableUpdates
 * compares a local key file's version with a version text fetched over HTTP, setting UpdateNeeded.
 * PromptForUpdate or SetTryUpdate sets UpdateConfirmed, and LaunchUpdate reads both flags, so it
 * only has effect after those calls. Without the config file every setting keeps its type default:
 * strings null, numbers 0, flags false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace ClarityClient
{
    public class UpdateHandler
    {
        private string configPath;
        private bool configFileExists;

        public int ParentWaitTimeout { get; private set; }

        public string ApplicationName { get; private set; }
        public string UpdateLocation { get; private set; }
        public string KeyFile { get; private set; }
        public int DaysBetweenCheck { get; private set; }
        public int DaysSinceLastCheck { get; private set; }
        public bool PromptOnStartup { get; private set; }
        public bool AutoDeploy { get; private set; }
        public bool UpdateNeeded { get; private set; }
        public bool UpdateConfirmed { get; private set; }

        public UpdateHandler()
        {
            this.UpdateNeeded = false;
            this.configPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "VelbeDor Technologies", "ClarityClient", 
                "VelbeDor.Updater.exe.config");
            this.configFileExists = System.IO.File.Exists(this.configPath);
            if (configFileExists)
            {
                readConfigFile();
            }
        }
        /// <summary>
        /// Marks the update as confirmed without a prompt; LaunchUpdate then starts the updater
        /// even when UpdateNeeded is false.
        /// </summary>
        public void SetTryUpdate()
        {
            this.UpdateConfirmed = true;
        }

        private void readConfigFile()
        {
            var doc = new XmlDocument();
            doc.Load(configPath);
            // Each matching setting element supplies its name attribute as the key and its first
            // child's text as the value.
            XmlNodeList settingNodes = doc.SelectNodes("/configuration/applicationSettings/VelbeDor.Updater.Properties.Settings/setting");

            var settings = new Dictionary<string, string>();
            foreach(XmlNode node in settingNodes)
            {
                XmlAttribute nameAttr = node.Attributes["name"];
                XmlNode valueNode = node.FirstChild;

                // A repeated setting name makes Add throw, and a setting without a name attribute
                // or child fails on the null access.
                settings.Add(nameAttr.InnerText, valueNode.InnerText);
            }  

            // Missing keys fall back to defaults, but a present non-numeric value makes
            // Convert.ToInt32 throw out of the constructor.
            this.ParentWaitTimeout = settings.ContainsKey("ParentWaitTimeout") ? Convert.ToInt32(settings["ParentWaitTimeout"]) : 0;
            this.DaysBetweenCheck = settings.ContainsKey("DaysBetweenCheck") ? Convert.ToInt32(settings["DaysBetweenCheck"]) : 0;
            this.ApplicationName = settings.ContainsKey("ApplicationName") ? settings["ApplicationName"] : "";
            this.UpdateLocation = settings.ContainsKey("UpdateLocation") ? settings["UpdateLocation"] : "";
            this.KeyFile = settings.ContainsKey("KeyFile") ? settings["KeyFile"] : "";
            // Flags compare case-insensitively against TRUE; an absent PromptOnStartup counts as
            // true and an absent AutoDeploy as false.
            this.PromptOnStartup = settings.ContainsKey("PromptOnStartup") ? settings["PromptOnStartup"]?.ToUpper() == "TRUE" : true;
            this.AutoDeploy = settings.ContainsKey("AutoDeploy") ? settings["AutoDeploy"]?.ToUpper() == "TRUE" : false;
        }

        /// <summary>
        /// Returns when the last check happened and records now as the new last check only when a
        /// check is due, so the interval runs from the last actual check.
        /// </summary>
        private DateTime lookupLastCheckDate()
        {
            try
            {
                var lastCheckDate = DateTime.UtcNow;

                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(@"Software\VelbeDor\LastUpdateCheck");

                // With no stored value the fallback is DateTime.MinValue as text, which parses
                // back to MinValue, so the elapsed days are huge and the first call counts as due.
                var registryValue = registryKey.GetValue(this.ApplicationName, DateTime.MinValue.ToString(CultureInfo.InvariantCulture));

                if (registryValue != null)
                {
                    lastCheckDate = DateTime.UtcNow;
                    DateTime.TryParse(registryValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out lastCheckDate);
                }

                // Strict comparison: with DaysBetweenCheck 7, a check 7 days ago is not due and
                // one 8 days ago is; only then is now stored.
                if (this.DaysBetweenCheck < DateTime.UtcNow.Subtract(lastCheckDate).Days)
                    registryKey.SetValue(this.ApplicationName, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture), RegistryValueKind.String);

                // The old date is returned even after now is stored, so IsTimeToCheckForUpdates
                // repeats the same comparison and agrees with the write.
                return lastCheckDate;
            }
            catch { }

            // Any registry failure lands here, and MinValue makes the caller treat the check as
            // due.
            return DateTime.MinValue;
        }
        /// <summary>
        /// Reads the installed version from the first line of the key file. A missing or empty file
        /// yields an empty string, which CheckForAvailableUpdates treats as no update.
        /// </summary>
        private string getCurrentVersion(string keyFile)
        {
            string filePath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "VelbeDor Technologies", "ClarityClient", keyFile);

            if (File.Exists(filePath))
            {
                // read the first line of the file
                StreamReader sr = new StreamReader(filePath);
                string currentVersion = sr.ReadLine();
                if (currentVersion == null) currentVersion = string.Empty;
                sr.Close();

                return currentVersion;
            }

            return string.Empty;
        }

        private string getLatestVersion(string applicationName, string updateLocation)
        {
            // Trailing slashes are trimmed so exactly one separates base and name: base x/updates/
            // and name App give x/updates/App.txt.
            string url = updateLocation.TrimEnd('/') + "/" + applicationName + ".txt";
            string latestVersion = "";
            var httpClient = WebRequest.Create(url) as HttpWebRequest;
            // A null proxy makes the request connect directly; network or HTTP errors from
            // GetResponse propagate to the caller.
            httpClient.Proxy = null;
            using (var resp = httpClient.GetResponse())
            using (var stream = new StreamReader(resp.GetResponseStream()))
                latestVersion = stream.ReadToEnd().Trim();

            return latestVersion;
        }

        public bool IsTimeToCheckForUpdates()
        {
            // Stores the day count as a side effect, and lookupLastCheckDate may also record now
            // in the registry.
            this.DaysSinceLastCheck = DateTime.UtcNow.Subtract(lookupLastCheckDate()).Days;

            return this.DaysBetweenCheck < this.DaysSinceLastCheck;
        }
        public bool CheckForAvailableUpdates()
        {
            string latestVersion = getLatestVersion(this.ApplicationName, this.UpdateLocation);
            string currentVersion = getCurrentVersion(this.KeyFile);

            // Either version missing means no update, leaving UpdateNeeded unchanged.
            if (string.IsNullOrEmpty(latestVersion) || string.IsNullOrEmpty(currentVersion)) return false;
            
            Version latestVersionObject = null;
            Version currentVersionObject = null;

            // Versions compare numerically per component, so 1.2.3 is older than 1.10.0. Text that
            // is not 2 to 4 dot-separated numbers returns false.
            if (!Version.TryParse(latestVersion, out latestVersionObject)) return false;
            if (!Version.TryParse(currentVersion, out currentVersionObject)) return false;

            this.UpdateNeeded = currentVersionObject < latestVersionObject;

            return this.UpdateNeeded;
        }
        internal void PromptForUpdate()
        {
            // No dialog appears until CheckForAvailableUpdates has set UpdateNeeded; answering No
            // leaves UpdateConfirmed as it was.
            if (this.UpdateNeeded)
            {
                var result = MessageBox.Show(
                    "A new version of the VelbeDor Clarity Client software exists." + Environment.NewLine +
                    "Do you want to install the update when Revit exits?",
                    "Update Available",
                    MessageBoxButtons.YesNo);

                if (result == DialogResult.Yes)
                {
                    this.UpdateConfirmed = true;
                }
            }
        }
        public void LaunchUpdate()
        {
            // Runs on explicit confirmation, or without asking when an update is needed and
            // AutoDeploy is on.
            if (this.UpdateConfirmed || (this.UpdateNeeded && this.AutoDeploy))
            {
                try
                {

                    string filePath = Path.Combine(
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            "VelbeDor Technologies", "ClarityClient"),
                        "VelbeDor.Updater.exe");

                    if (File.Exists(filePath))
                    {
                        // Starts the updater with -WAIT and returns at once. A missing executable
                        // does nothing, and start failures are swallowed below.
                        new Process { StartInfo = { UseShellExecute = true, FileName = filePath, Arguments = "-WAIT" } }.Start();
                    }
                }
                catch { }
            }
        }
    }
}
