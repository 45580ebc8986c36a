/*
 * Carries the metadata of one stored model as strings: identity, folder, size, version dates,
 * storage and GUIDs. The default constructor fills every field with an empty string plus a default
 * MIME type, so a fresh instance never returns null. The copy constructor duplicates another model
 * field by field. Urn keeps the raw value but returns it with the lineage prefix added by
 * FormatUrn, and FullName joins FolderPath and Name. Static helpers normalise URNs and parse date
 * strings with fallbacks.
 */
using System;
using System.Globalization;
using System.IO;

namespace Clarity.SkyScraperApiProxy
{
    public class SkyScraperApiModel
    {
        public string FolderId { get; set; }
        public string ProjectId { get; set; }

        public string Id { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }

        public string Size { get; set; }

        public string Version { get; set; }
        public string Created { get; set; }
        public string LastUpdated { get; set; }
        /// <summary>
        /// Stored exactly as given. Only the getter adds the prefix, so setting a bare id and then
        /// reading Urn yields the prefixed form.
        /// </summary>
        private string _urn;
        public string Urn
        {
            get
            {
                // Null or empty is returned unchanged, which also keeps FormatUrn from being
                // called on null.
                if (string.IsNullOrEmpty(_urn))
                {
                    return _urn;
                }

                return FormatUrn(_urn);
            }
            set { _urn = value; }
        }
        public string Guid { get; set; }
        public string FolderPath { get; set; }
        public string ProjectGuid { get; set; }
        public string StorageLocation { get; set; }
        public string FullName
        {
            get
            {
                if (string.IsNullOrEmpty(FolderPath))
                {
                    return Name;
                }

                // Path.Combine inserts the platform directory separator between folder path and
                // name.
                return Path.Combine(FolderPath, Name);
            }
        }

        /// <summary>
        /// default constructor.
        /// </summary>
        public SkyScraperApiModel()
        {
            MimeType = "application/vnd.autodesk.r360";

            FolderId = FolderPath = ""; Size = ""; Version = "";
            LastUpdated = Created = ""; ProjectId = "";
            Id = _urn = Name = "";
            Guid = ProjectGuid = StorageLocation = "";
        }

        /// <summary>
        /// copy constructor.
        /// </summary>
        /// <param name="m">model to copy.</param>
        public SkyScraperApiModel(SkyScraperApiModel m)
        {
            // ToString is called on ProjectId and Version, so both must be non-null on the source
            // or this throws NullReferenceException.
            ProjectId = m.ProjectId.ToString();
            Id = m.Id;
            // Reads the formatted Urn, so the copy stores the prefixed value. Reading it again
            // returns it unchanged, because FormatUrn leaves prefixed strings alone.
            Urn = m.Urn;
            Name = m.Name;
            FolderId = m.FolderId;
            FolderPath = m.FolderPath;
            MimeType = m.MimeType;
            Version = m.Version.ToString();
            Size = m.Size;
            Created = m.Created;
            LastUpdated = m.LastUpdated;
            Guid = m.Guid;
            ProjectGuid = m.ProjectGuid;
            StorageLocation = m.StorageLocation;
        }
        /// <summary>
        /// set Size.
        /// </summary>
        /// <param name="s">long value.</param>
        public void SetSizeL(long s)
        {
            var existingSize = Size;

            long convSize;
            // Non-numeric or empty Size parses to 0 and is then treated as unknown and replaced.
            // For example, Size "0" with s = 2048 becomes "2048", while Size "512" stays "512".
            long.TryParse(Size, out convSize);
            if (string.IsNullOrEmpty(existingSize) || convSize == 0)
            {
                existingSize = s.ToString();
            }

            Size = existingSize;
        }

        /// <summary>
        /// Takes the urn without the urn:adsk.wipprod:dm.lineage: prefix and
        /// adds it back if not found.  Throws exception if it gets a bad urn.
        /// </summary>
        /// <param name="urn">urn to add prefix to.</param>
        /// <returns>urn with prefix.</returns>
        public static string FormatUrn(string urn)
        {
            // The prefix test is case-sensitive, and null input throws here.
            if (urn.StartsWith("urn:adsk.wipprod:dm.lineage:"))
            {
                return urn;
            }

            return string.Format("urn:adsk.wipprod:dm.lineage:{0}", urn);
        }

        /// <summary>
        /// builds a text description of the model.
        /// </summary>
        internal void LogToOutput()
        {
            var strVal = "Syscraper Api Model: " + Name + " : " + Id;
            strVal += Environment.NewLine + " => Project: " + ProjectId;
            strVal += Environment.NewLine + " => Urn: " + Urn;
            strVal += Environment.NewLine + " => Folder: " + FolderId + " : " + FolderPath;
            strVal += Environment.NewLine + " => Guid: " + Guid;
            strVal += Environment.NewLine + " => ProjectGuid: " + ProjectGuid;
            strVal += Environment.NewLine + " => Size: " + Size;
            strVal += Environment.NewLine + " => MimeType: " + MimeType;
        }

        /// <summary>
        /// parse mm/dd/yyyy h:mm:ss{ am| pm} into datetime.
        /// </summary>
        /// <param name="lastUpdatedDate">string to parse.</param>
        /// <returns>datetime.</returns>
        internal static DateTime GetLastUpdated(string lastUpdatedDate, Action<string> log)
        {
            // Preset to the current UTC time, which is also the result when both parses fail and a
            // log is supplied.
            DateTime lastUpdated = DateTime.UtcNow;

            try
            {
                // Accepts month/day order with 12-hour time, with or without leading zeros, or the
                // round-trip "o" format; trailing whitespace is allowed.
                lastUpdated = DateTime.ParseExact(lastUpdatedDate,
                              new[] {"MM/dd/yyyy h:mm:ss tt", "M/dd/yyyy h:mm:ss tt", "MM/d/yyyy h:mm:ss tt",
                                    "M/d/yyyy h:mm:ss tt", "o"},
                              System.Globalization.CultureInfo.InvariantCulture,
                              System.Globalization.DateTimeStyles.AllowTrailingWhite);

            }
            catch (Exception)
            {
                // Without a log delegate, the first failure throws ApplicationException, so the
                // Convert.ToDateTime fallback runs only when log is supplied.
                if (log != null)
                {
                    log("Unable to parse date time: " + lastUpdatedDate + ". Trying the old way to parse.");
                }
                else
                {
                    throw new ApplicationException("Unable to parse date time: " + lastUpdatedDate + ". Trying the old way to parse.");
                }

                try
                {
                    // Convert.ToDateTime uses the current culture, so this result can depend on
                    // the machine's regional settings.
                    lastUpdated = Convert.ToDateTime(lastUpdatedDate);
                }
                catch (Exception)
                {
                    if (log != null)
                    {
                        log("Unable to parse date time: " + lastUpdatedDate + ". Forcing to update always.");
                    }
                    else
                    {
                        throw new ApplicationException("Unable to parse date time: " + lastUpdatedDate + ". Forcing to update always");
                    }
                    lastUpdated = DateTime.UtcNow;
                }
            }

            return lastUpdated;
        }

        /// <summary>
        /// Do we actually know about a size.
        /// </summary>
        /// <returns>if size value is set and is not 0.</returns>
        public bool HasSize()
        {
            if (string.IsNullOrEmpty(Size))
            {
                return false;
            }

            var val = 0;

            // TryParse leaves 0 on failure, so non-numeric text counts as no size, the same as
            // "0".
            Int32.TryParse(Size, out val);

            return (val != 0);
        }
    }
}
