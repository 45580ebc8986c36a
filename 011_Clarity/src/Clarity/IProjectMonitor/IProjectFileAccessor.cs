using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Clarity.IProjectMonitor
{
    /// <summary>
    /// Implements basic interface operations to any file access service.
    /// </summary>
    public interface IProjectFileAccessor
    {
        #region Properties

        /// <summary>
        /// This is the name of the product that it implements e.g. "MyApp" 
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// This should match the filename of the dll without the dll extension.
        /// </summary>
        string Name { get; }

        #endregion Properties

        /// <summary>
        /// Initialize the accessor with its settings.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        bool Initialize(IDictionary<string, string> settings);

        /// <summary>
        /// Initialize the connection for this data.
        /// </summary>
        /// <param name="pData"></param>
        /// <returns></returns>
        bool InitializeProjectData(FileAccessorProjectData pData);

        /// <summary>
        /// Test for reading the file
        /// </summary>
        /// <returns></returns>
        bool TestReady();

        /// <summary>
        /// True if accessor server settings are valid
        /// </summary>
        bool HasServerSettings { get; }

        /// <summary>
        /// Get the last error message (if any) since the last operation ended.
        /// </summary>
        string LastErrorMsg { get; }

        /// <summary>
        /// Logger setting (but provided by the accessor to set its logs to the right file).
        /// </summary>
        Action<string, bool> DefaultLogFunction { get; set; }

        /// <summary>
        /// To download the data into the folder.
        /// </summary>
        /// <param name="downloadData"></param>
        /// <returns></returns>
        FilesDownloaded Download(DownloadData downloadData);
    }

    /// <summary>
    /// Implement these additional methods if you want to be able in the end to create new files and upload new content.
    /// </summary>
    public interface IProjectFileAccessorCreate
    {
        /// <summary>
        /// Every member returns bool for success or support, so a false result carries no reason of
        /// its own.
        /// </summary>
        bool CreateFolderPath(string folder);
        /// <summary>
        /// metaDataFile is passed with the content, so one upload can carry a metadata file.
        /// </summary>
        bool UploadNew(string newFile, string destinationFile, string metaDataFile);
        /// <summary>
        /// Unlike UploadNew, this targets an existing destination; updateVersion chooses whether a
        /// new version is recorded.
        /// </summary>
        bool UploadExisting(string newFile, string destinationFile, bool updateVersion, string metaDataFile);
        /// <summary>
        /// Capability checks that let callers ask which upload kind is supported before calling
        /// UploadNew or UploadExisting.
        /// </summary>
        bool CanUploadNew();
        bool CanUploadExisting();
    }
}
