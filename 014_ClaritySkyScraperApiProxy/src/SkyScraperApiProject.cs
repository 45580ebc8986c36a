/*
 * Represents a project, or a folder built through the same type, from a hub listing. Identity
 * fields are fixed at construction; RevitVersion, the settings dictionary and TopFolders stay
 * mutable. The three static factories differ only in which of name, root folder and hub fields
 * they fill, and each substitutes a default project type when the type is empty. The settings
 * flags read true/false or yes/no strings from the dictionary passed to SetSettings.
 * RootIsForbidden needs SetTopFolders called first, since it compares RootFolder with the top
 * folder ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.SkyScraperApiProxy
{
    public class SkyScraperApiProject : IEquatable<SkyScraperApiProject>
    {
        public string Id { get; private set; }
        public string HubId { get; private set; }
        public string HubName { get; private set; }
        public string Region { get; private set; }
        public string Name { get; private set; }
        public string RootFolder { get; private set; }

        public string Guid { get; private set; }

        public string HubType { get; private set; }
    
        /// <summary>
        /// Starts empty, so the settings lookups return their fallbacks until SetSettings runs.
        /// SetSettings stores the caller's dictionary by reference.
        /// </summary>
        private IDictionary<string, string> _settings = new Dictionary<string, string>();

        public bool Hidden { get; private set; }

        public bool HasTopFolders
        {
            get
            {
                // An empty list counts as having no top folders, the same as null.
                return (TopFolders != null && TopFolders.Count() > 0);
            }
        }

        public List<SkyScraperApiProject> TopFolders
        {
            get; private set;
        }

        public override string ToString()
        {
            return Name + " - " + Id;
        }

        public SkyScraperApiProject(string id, string hubId, string hubName, string region, string n, string root,
            string type, bool hidden = false)
        {
            Id = id;
            HubId = hubId;
            HubName = hubName;
            Name = n;
            Region = region;
            RootFolder = root;
            HubType = type;

            // Null until SetTopFolders runs, so on a fresh project HasTopFolders is false and
            // RootIsForbidden throws.
            TopFolders = null;
            Hidden = hidden;
            RevitVersion = "";
        }

        public bool Equals(SkyScraperApiProject other)
        {
            var otherProject = other;
            if (otherProject == null)
            {
                return false;
            }

            // Only fields that other has filled are compared, using case-sensitive string
            // equality. An empty HubName, HubType or Id on other matches anything, so a.Equals(b)
            // can be true while b.Equals(a) is false. For example, an other with Id "p1" and empty
            // hub fields equals any project whose Id is "p1".
            if (!string.IsNullOrEmpty(otherProject.HubName))
            {
                if (HubName != otherProject.HubName)
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(otherProject.HubType))
            {
                if (HubType != otherProject.HubType)
                {
                    return false;
                }
            }
            if (!string.IsNullOrEmpty(otherProject.Id))
            {
                if (Id != otherProject.Id)
                {
                    return false;
                }
            }

            return true;
        }
    
        /// <summary>
        /// Builds a folder entry: only id, name, type and hidden are set, and the hub fields and
        /// root folder stay empty.
        /// </summary>
        public static SkyScraperApiProject createBIM360Folder(string id, string folderName, string type, bool hidden = false)
        {
            if (string.IsNullOrEmpty(type))
            {
                type = "projects:autodesk.core:Project";
            }

            return new SkyScraperApiProject(id, "", "", "", folderName, "", type, hidden);
        }

        public static SkyScraperApiProject createBIM360ProjectNoRoot(string id, string hubId, string hubName, string region, string n, string type, bool hidden = false)
        {
            if (string.IsNullOrEmpty(type))
            {
                type = "projects:autodesk.core:Project";
            }

            return new SkyScraperApiProject(id, hubId, hubName, region, n, "", type, hidden);
        }
        /// <summary>
        /// Sets the root folder but leaves Name empty, so ToString gives " - " followed by the id.
        /// </summary>
        public static SkyScraperApiProject createBIM360ProjectRoot(string id, string hubId, string hubName, string region, string root, string type, bool hidden = false)
        {
            if (string.IsNullOrEmpty(type))
            {
                type = "projects:autodesk.core:Project";
            }

            return new SkyScraperApiProject(id, hubId, hubName, region, "", root, type, hidden);
        }
        public string RevitVersion { get; set; }

        internal void SetSettings(IDictionary<string, string> set)
        {
            _settings = set;
        }

        public static bool IsManagedProjectType(string type)
        {
            // The input is lowercased, so the type strings match in any case; a null type throws.
            return (type.ToLower() == "folders:autodesk.core:folder") ||
                (type.ToLower() == "projects:autodesk.bim360:project") ||
                (type.ToLower() == "folders:autodesk.bim360:folder");
        }

        internal bool IsBIM360()
        {
            return HubType.ToLower() == "projects:autodesk.bim360:project";
        }

        internal bool SupportsWorkingCopyBIM360()
        {
            // Exact string match: only "2019" qualifies, and the constructor's empty default never
            // does.
            return RevitVersion == "2019";
        }

        internal bool UseNextGenWorkingCopy()
        {
            var val = "false";

            // TryGetValue overwrites val, so the initial value plays no part. A missing key, or
            // any value other than true, false, yes or no in any case, returns false.
            var exists = _settings.TryGetValue("Use Working Copy in BIM360", out val);
            if (exists)
            {
                if (val.ToUpper() == true.ToString().ToUpper())
                {
                    return true;
                }
                else if (val.ToUpper() == false.ToString().ToUpper())
                {
                    return false;
                }
                else if (val.ToUpper() == "YES")
                {
                    return true;
                }
                else if (val.ToUpper() == "NO")
                {
                    return false;
                }
            }

            return false;
        }

        internal bool IncludeUploadedFiles(bool defaultValue = false)
        {
            var val = defaultValue.ToString();

            // Returns defaultValue when the key is missing or holds an unrecognised value. A
            // recognised value overrides the default, so "no" returns false even when defaultValue
            // is true.
            var exists = _settings.TryGetValue("Include Uploaded Models", out val);
            if (exists)
            {
                if (val.ToUpper() == true.ToString().ToUpper())
                {
                    return true;
                }
                else if (val.ToUpper() == false.ToString().ToUpper())
                {
                    return false;
                }
                else if (val.ToUpper() == "YES")
                {
                    return true;
                }
                else if (val.ToUpper() == "NO")
                {
                    return false;
                }
            }

            return defaultValue;
        }

        internal bool HideShareConsumedInBIM360()
        {
            var val = "false";

            // Parses the value the same way as UseNextGenWorkingCopy, with false as the fallback.
            var exists = _settings.TryGetValue("Hide Shared/Consumed in BIM360", out val);
            if (exists)
            {
                if (val.ToUpper() == true.ToString().ToUpper())
                {
                    return true;
                }
                else if (val.ToUpper() == false.ToString().ToUpper())
                {
                    return false;
                }
                else if (val.ToUpper() == "YES")
                {
                    return true;
                }
                else if (val.ToUpper() == "NO")
                {
                    return false;
                }
            }

            return false;
        }

        internal string HubTypeFormatted()
        {
            // Every hub type other than the one IsBIM360 matches, folder types included, is
            // reported as "BIM360 Team".
            if (HubType.ToLower() == "projects:autodesk.bim360:project")
            {
                return "BIM360 Docs";
            }
            else
            {
                return "BIM360 Team";
            }
        }

        internal void SetTopFolders(List<SkyScraperApiProject> topFldr)
        {
            TopFolders = topFldr;
        }

        // this method checks the list of folders to determine if the 
        // root folder exists, if it does not then we are forbidden from
        // seeing the contents of the project.
        internal bool RootIsForbidden()
        {
            if (!HasTopFolders)
            {
                throw new ApplicationException("Need top folders to query for root is forbidden!");
            }

            // The root counts as accessible as soon as any top folder id equals RootFolder. For
            // example, RootFolder "r1" with top folders "a" and "b" returns true.
            foreach (var f in TopFolders)
            {
                if (f.Id == RootFolder)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
