/*
 * Loads the add-in's settings from an XML file deployed beside the assembly. While that file
 * leaves UserModifiable on, it then overlays the per-user copy under local application data, and
 * Save writes every setting back to that user copy. Reading, writing and CopyTo all go through
 * settingProperties, a reflection list of the public writable instance properties. So each
 * property becomes an element of the same name, and adding a property adds a setting. Values are
 * converted with the invariant culture in both directions, so 30.5 is stored and read back the
 * same on any locale. Settings missing from a file keep their initializer defaults.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace ClarityClient
{
    /// <summary>
    /// The add-in's settings. They are read from ClarityClient.settings.xml beside the add-in
    /// (what an administrator deploys); when UserModifiable is on, the user's own copy in
    /// %LocalAppData%\VelbeDor Technologies\Clarity\ClarityClient.settings.xml, written by Save,
    /// takes their place. Each setting is an element named after its property.
    /// </summary>
    public class ClaritySettings
    {
        public const string FileName = "ClarityClient.settings.xml";

        public bool AutoLogin { get; set; }
        public bool AllowSSO { get; set; } = true;
        public bool DefaultSSO { get; set; }
        public bool AllowSecure { get; set; } = true;
        public bool DefaultSecure { get; set; }
        public bool AllowRememberMe { get; set; } = true;
        public string DefaultServerForMetrics { get; set; } = string.Empty;
        public bool DefaultServerForMetricsUseSSL { get; set; }
        public bool SendRSErrors { get; set; }
        public bool SendRSMessages { get; set; }
        public bool SendOpenAndSaveTimes { get; set; }
        public bool SendOpenSaveImmediately { get; set; }
        public bool SendCADInfo { get; set; }
        public bool SendJournalFile { get; set; }
        public bool TrackModelTime { get; set; }
        public double TrackingMaxIdle { get; set; } = 30;
        public bool HandleRSMutex { get; set; }
        public bool EnableSelfSigned { get; set; }
        public string PDFDriver { get; set; } = string.Empty;
        public bool UserModifiable { get; set; } = true;
        public bool LogAssemblyLoading { get; set; }
        public bool DocumentAssemblyConflicts { get; set; }

        public ClaritySettings() : this(DeployedFile, UserFile)
        {
        }

        /// <summary>
        /// Order matters: the deployed file is read first so that its UserModifiable decides
        /// whether the user's file is read at all.
        /// </summary>
        internal ClaritySettings(string deployedFile, string userFile)
        {
            UserFilePath = userFile;
            read(deployedFile);
            // Reading the user's copy may set UserModifiable to false. Resetting it keeps, for
            // example, a user file containing UserModifiable=false from blocking Save on later
            // runs while the deployed file still allows changes.
            if (UserModifiable && read(userFile))
            {
                // the deployed file decides whether users may change the settings, not the user's copy
                UserModifiable = true;
            }
        }

        internal string UserFilePath { get; }

        internal static string DeployedFile
        {
            // Falls back to the current directory when Path.GetDirectoryName returns null.
            get { return Path.Combine(Path.GetDirectoryName(typeof(ClaritySettings).Assembly.Location) ?? ".", FileName); }
        }

        internal static string UserFile
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VelbeDor Technologies", "Clarity", FileName);
            }
        }

        /// <summary>Writes the user's copy; refused when the deployed settings don't allow changes.</summary>
        public void Save()
        {
            if (!UserModifiable)
            {
                throw new InvalidOperationException("The Clarity settings may not be changed on this machine.");
            }
            var root = new XElement("ClaritySettings");
            foreach (var p in settingProperties())
            {
                // Invariant conversion writes bools as True/False and doubles with a dot, which is
                // the form read() parses back.
                root.Add(new XElement(p.Name, Convert.ToString(p.GetValue(this), System.Globalization.CultureInfo.InvariantCulture)));
            }
            // Creates the folder chain on the first save; XDocument.Save replaces any existing
            // file.
            Directory.CreateDirectory(Path.GetDirectoryName(UserFilePath));
            new XDocument(root).Save(UserFilePath);
        }

        /// <summary>Copies every setting into other.</summary>
        internal void CopyTo(ClaritySettings other)
        {
            foreach (var p in settingProperties())
            {
                // UserModifiable is copied as well, so other ends up with the same permission to
                // Save.
                p.SetValue(other, p.GetValue(this));
            }
        }

        private bool read(string file)
        {
            // A missing file or empty path returns false and leaves the values untouched.
            // Malformed XML throws from XDocument.Load out of the constructor.
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return false;
            var root = XDocument.Load(file).Root;
            foreach (var p in settingProperties())
            {
                // Lookup by exact, case-sensitive property name. Elements that match no property
                // are ignored.
                var e = root?.Element(p.Name);
                if (e != null)
                {
                    // Text is trimmed, then parsed to the property type: "true" or "False" to
                    // bool, "30" to 30.0. Text that does not parse, such as "yes" for a bool,
                    // throws FormatException out of read.
                    p.SetValue(this, Convert.ChangeType(e.Value.Trim(), p.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return true;
        }

        private static PropertyInfo[] settingProperties()
        {
            // The CanWrite filter drops get-only properties. UserFilePath and the file-path
            // properties are not public, so they are never included.
            return Array.FindAll(typeof(ClaritySettings).GetProperties(BindingFlags.Public | BindingFlags.Instance), p => p.CanWrite);
        }
    }
}
