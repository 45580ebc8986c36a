/*
 * Holds a drive name with free and total space counts, and shows each count as whole gigabytes for
 * display. Both display properties divide by 1024 cubed with integer division, so any remainder is
 * dropped. A quotient of zero is shown as "< 1 GB".
 */
using System;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Free and Total space for a server drive.
    /// </summary>
    [System.Serializable()]
    public class ServerDrive
    {
        private string name;
        private long freeSpace;
        private long totalSpace;

        public ServerDrive()
        {
        }

        public ServerDrive(string name, long freeSpace, long totalSpace)
        {
            this.name = name;
            this.freeSpace = freeSpace;
            this.totalSpace = totalSpace;
        }

        /// <summary>
        /// Name of drive.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Kilobytes of free space.
        /// </summary>
        public long FreeSpace
        {
            get { return freeSpace; }
            set { freeSpace = value; }
        }

        /// <summary>
        /// Total Kilobytes of space.
        /// </summary>
        public long TotalSpace
        {
            get { return totalSpace; }
            set { totalSpace = value; }
        }

        public string FreeSpaceInGigs
        {
            get
            {
                // With integer division, 1,073,741,823 gives 0 and so "< 1 GB". 5,000,000,000
                // gives 4 GB, not 5, because 4.66 is truncated.
                if (freeSpace / (1024L * 1024 * 1024) < 1)
                {
                    return "< 1 GB";
                }
                else
                {
                    return (freeSpace / (1024L * 1024 * 1024)).ToString() + " GB";
                }
            }
        }

        public string TotalSpaceInGigs
        {
            get
            {
                // Same truncating division as FreeSpaceInGigs, so 2,147,483,648 gives "2 GB".
                if (totalSpace / (1024L * 1024 * 1024) < 1)
                {
                    return "< 1 GB";
                }
                else
                {
                    return (totalSpace / (1024L * 1024 * 1024)).ToString() + " GB";
                }
            }
        }
    }
}
