/*
 * A file entry from a project listing: a NamedEntry whose name is the file name and whose id is
 * the model id, plus project, folder, version and path details. One constructor records a URN and
 * a folder id; the other records a full path.
 */
using System;
using Clarity.FileAccessor.Models;

namespace Clarity.FileAccessor
{
    internal class ProjectFileEntry : NamedEntry
    {
        private string _fullPath;

        /// <summary>
        /// ChildCount starts at -1, which is distinct from any real count of zero or more.
        /// </summary>
        private ProjectFileEntry(string name, string id) : base(name, id)
        {
            this.ChildCount = -1;
        }

        public ProjectFileEntry(string pId, string mId, string mUrn, string n, string folderId, string fullFolderPath, string guid, string pGuid) : this(n, mId)
        {
            ProjectId = pId;
            Urn = mUrn;
            FolderId = folderId;
            FolderPath = fullFolderPath;
            Guid = guid;
            ProjectGuid = pGuid;
        }

        public ProjectFileEntry(string pId, string mId, string n, string fullFolderPath, string guid, string pGuid, string fullPath) : this(n, mId)
        {
            ProjectId = pId;
            FolderPath = fullFolderPath;
            Guid = guid;
            ProjectGuid = pGuid;
            FullPath = fullPath;
        }

        public long Version { get; set; }
        public DateTime ModificationDate { get; set; }
        public long Size { get; set; }
        public string ProjectName { get; private set; }
        public string ProjectId { get; private set; }
        public string Urn { get; private set; }
        public string FolderName { get; private set; }
        public FileLocation RelativePath { get; set; }
        public string Guid { get; set; }
        public string ProjectGuid { get; private set; }
        public int ChildCount { get; set; }
        public string FolderId { get; private set; }
        public string FolderPath { get; private set; }
        /// <summary>
        /// Uses the stored full path when set, otherwise FolderPath. If that value does not end
        /// with Name, FolderPath and Name are combined instead. With FolderPath "A\B" and Name
        /// "m.rvt" this gives "A\B\m.rvt". A stored full path "X\Y" that lacks the name is ignored
        /// in favour of that same result.
        /// </summary>
        public string FullPath {
            get
            {
                var folderPath = this.FolderPath;
                if (!string.IsNullOrEmpty(_fullPath))
                {
                    folderPath = _fullPath;
                }
                if (!folderPath.EndsWith(this.Name))
                {
                    folderPath = System.IO.Path.Combine(this.FolderPath, this.Name);
                }
                return folderPath;
            }
            set { 
                _fullPath = value; 
            } 
        }
    }
}
