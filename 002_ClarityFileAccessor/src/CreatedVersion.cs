/*
 * Holds the details of a created file version, with the version number and size stored as strings
 * and parsed back to numbers on demand.
 */
using System;

namespace Clarity.FileAccessor
{
    public class CreatedVersion
    {
        public CreatedVersion(string name, string version, string id, int versionNo,uint size, System.DateTime fileUpdateTime)
        {
            Name = name;
            VersionId = version;
            Id = id;
            // For example, versionNo 3 and size 2048 are stored as "3" and "2048".
            VersionNo = versionNo.ToString();
            Size = size.ToString();
            ModificationDate = fileUpdateTime;
        }

        public string Name { get; internal set; }
        public string VersionId { get; internal set; }
        public string VersionNo { get; internal set; }
        public DateTime ModificationDate { get; internal set; }
        public string Id { get; internal set; }
        public string Size { get; internal set; }

        public long SizeL
        {
            get
            {
                // Gives 0 if Size is not a valid long.
                long val = 0;
                long.TryParse(Size, out val);
                return val;
            }
        }

        public long VersionL
        {
            get
            {
                // Gives 0 if VersionNo is not a valid long.
                long val = 0;
                long.TryParse(VersionNo, out val);
                return val;
            }
        }
    }
}
