/*
 * Describes one model file found in a project: its identifiers, folder location, version, size and
 * modification time, plus a rule for building its full path.
 */
using Clarity.FileAccessor.Models;
using System;

namespace Clarity.FileAccessor
{
    public class FileAccessorModelData : FileAccessorModelDataBase
    {
        private FileAccessorModelData(string name, string id) : base(name, id)
        {
            // -1 marks that no child count has been set yet; callers assign the real count through
            // the public setter.
            ChildCount = -1;
        }

        public FileAccessorModelData(string pId, string mId, string mUrn, string n, string folderId, string fullFolderPath, string guid, string pGuid)
            : this(n, mId)
        {
            ProjectId = pId;
            Urn = mUrn;
            FolderId = folderId;
            FolderPath = fullFolderPath;
            Guid = guid;
            ProjectGuid = pGuid;
        }

        public FileAccessorModelData(string pId, string mId, string n, string fullFolderPath, string guid, string pGuid, string fullPath)
         : this(n,mId)
        {
            ProjectId = pId;
            FolderPath = fullFolderPath;
            Guid = guid;
            ProjectGuid = pGuid;
        }

        public long Version { get; set; }
        public DateTime ModificationDate { get; set; }
        public long Size { get; set; }
        public string ProjectName { get; private set; }
        public string ProjectId { get; private set; }
        public string Urn { get; private set; }

        public string FolderName { get; private set; }
        public FileSyncRelativeFilePath RelativePath { get; set; }
        public string Guid { get; set; }
        public string ProjectGuid { get; private set; }
        public int ChildCount { get; set; }

        public string FolderId { get; private set; }
        public string FolderPath { get; private set; }

        string _fullPath;
        /// <summary>
        /// The getter prefers an explicitly set path and falls back to FolderPath. Whenever the
        /// chosen value does not end with Name (a case-sensitive check), it rebuilds the path as
        /// FolderPath joined with Name and drops the set value. On Windows, FolderPath "A\B" with
        /// Name "m.rvt" and nothing set gives "A\B\m.rvt", while a set value "X\m.rvt" is returned
        /// unchanged.
        /// </summary>
        public string FullPath { 
            get {
                string ret = FolderPath;

                if(!string.IsNullOrEmpty(_fullPath))
                {
                    ret = _fullPath;
                }

                if (!ret.EndsWith(Name))
                {

                    ret =  System.IO.Path.Combine(FolderPath, Name);
                }
                return ret;
            }
            set
            {
                _fullPath = value;
            }
        }
    }
}
