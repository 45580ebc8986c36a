/*
 * Describes one model file found by a file accessor: identifiers, folder location, size, version
 * and modification time. Both public constructors chain to the private one for Name and Id.
 * FullPath derives a path from the folder, the name and an optional explicit path.
 */
using System;
using System.IO;

namespace Clarity.IProjectMonitor
{
    public class FileAccessorModelData
    {
        /// <summary>
        /// Private, so Name and Id are always set through one of the public constructors.
        /// </summary>
        private FileAccessorModelData(string name, string id)
        {
            Name = name;
            Id = id;
        }
        public FileAccessorModelData(string pId, 
                                     string mId, 
                                     string mUrn, 
                                     string n, 
                                     string folderId,
                                     string fullFolderPath,
                                     string guid,
                                     string pGuid) : this(n, mId)
        {
            ProjectId = pId;
            Urn = mUrn;
            FolderId = folderId;
            FolderPath = fullFolderPath;
            Guid = guid;
            ProjectGuid = pGuid;
        }

        public FileAccessorModelData(string pId,
                                     string mId,
                                     string n,
                                     string fullFolderPath,
                                     string guid, 
                                     string pGuid,
                                     string fullPath) : this(n, mId)
        {
            ProjectId = pId;
            FolderPath = fullFolderPath;
            Guid = guid;
            ProjectGuid = pGuid;
        }

        public long Version { get; set; }
        public DateTime ModificationDate { get; set; }
        public long Size { get; set; }
        public string Name { get; set; }
        public string ProjectName { get; private set; }
        public string ProjectId { get; private set; }
        public string Id { get; private set; }
        public string Urn { get; private set; }
        public string FolderName { get; private set; }
        public string RelativePath { get; set; }
        public string Guid { get; set; }
        public string ProjectGuid { get; private set; }
        public string FolderId { get; private set; }
        public string FolderPath { get; private set; }

        public string FullPath
        {
            get
            {
                string fName = FolderPath;
                if (!String.IsNullOrEmpty(_fullPath))
                {
                    fName = _fullPath;
                }

                // If the chosen path does not end with Name, it is rebuilt from FolderPath. For
                // example, FolderPath "C:\Models" with Name "a.rvt" and no explicit path gives
                // "C:\Models\a.rvt". An explicit "D:\x\b.rvt" is discarded the same way, while
                // "D:\x\a.rvt" is kept. The comparison is case-sensitive, and with no explicit
                // path FolderPath must not be null or EndsWith throws.
                if (!fName.EndsWith(Name))
                    fName = Path.Combine(FolderPath, Name);

                return fName;
            }

            set
            {
                // Stored as given; the getter decides whether to use it.
                _fullPath = value;
            }
        }

        private string _fullPath;
    }
}
