/*
 * Declares a file accessor contract: configure it from string settings and project connection
 * data, check readiness, read the last error, then download files described by a remap request.
 */
using System;
using System.Collections.Generic;


namespace Clarity.FileAccessor {
    public interface IFileAccessor {
        string ProductName { get; }
        string Name { get; }
        bool Initialize(IDictionary<string, string> settings);
        bool InitializeProjectData(ProjectConnection pData);
        bool TestReady();
        bool HasServerSettings { get; }
        string LastErrorMsg { get; }
        Action<string, bool> DefaultLogFunction { get; set; }

        /// <summary>
        /// Download returns the downloaded file list for one remap request.
        /// </summary>
        DownloadedFileList Download(FileRemapRequest downloadData);
    }
}
