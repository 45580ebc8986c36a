using Clarity.FileAccessor.Models;
using System;
using System.Collections.Generic;
using System.Linq;
// The older names of the accessor's data classes.
using FileAccessorProjectData = Clarity.FileAccessor.ProjectConnection;
using FilesDownloaded = Clarity.FileAccessor.DownloadedFileList;
using DownloadData = Clarity.FileAccessor.FileRemapRequest;
using CreatedVersion = Clarity.FileAccessor.CloudFileInfo;

namespace Clarity.FileAccessor
{
	/// <summary>
	/// Call Initialize with application settings first, then InitializeProjectData for the project,
	/// then TestReady before any transfer.
	/// </summary>
	public interface IProjectFileAccessor : IFileAccessor
	{

		/// <summary>
		/// Product name
		/// We wish to migrate to this name to avoid direct use of Bentley
		/// </summary>
		string ProductName{ get;}

		/// <summary>
		/// Returns the name of this accessor used for setup
		/// </summary>
		string Name {get;}

		/// <summary>
		/// This is setting up the application (not specific project or user required)
		/// </summary>
		bool Initialize(IDictionary<string, string> settings);

		/// <summary>
		/// This passes in the Project USing the specific data needed to connect to the project
		/// </summary>
		bool InitializeProjectData(FileAccessorProjectData pData);
		/// <summary>
		/// Are we defined and can we connect?
		/// </summary>
		bool TestReady();

		/// <summary>
		/// Reports whether connection settings were supplied.
		/// </summary>
		bool HasServerSettings { get; }
		/// <summary>
		/// if False check ErrorMessage
		/// </summary>
		string LastErrorMsg { get; }

		/// <summary>
		/// Lets you override what function is used to log as by default it logs to console and individual file for command support
		/// </summary>
		Action<string, bool> DefaultLogFunction { get; set; }

		/// <summary>
		/// Downloads all referenced files from specified remote folder into given local folder.
		/// Unspecified file paths and working directory default.
		/// </summary>
		FilesDownloaded Download(DownloadData downloadData);
	}

	/// <summary>
	/// PW was special in that it required InitialApplication code using a different DLL that requires Profile15
	/// </summary>
	public interface IProjectFileAccessorApplication
	{
		/// <summary>
		/// applicationObj is an object so this contract does not depend on the library that
		/// supplies the real type.
		/// </summary>
		bool InitializeApplication(object applicationObj);
	}

	internal interface IProjectFileAccessorModify
	{
		/// <summary>
		/// If there is a problem e.g. file is locked then file will be moved to deleting folder in current working directory
		/// </summary>
		bool DeleteFile(
			string file
			);
		/// <summary>
		/// A false return, like the other bool results, is explained in LastErrorMsg.
		/// </summary>
		bool UpdateMetadata(
			string fileInVault,
			string metaDataFile,
			AttributeMappingConfig config);
	}

	public interface IProjectFileAccessorCreate
	{
		/// <summary>
		/// Creates a folder in Project wise, any sub folders must exist
		/// </summary>
		bool CreateFolderPath(
			string folder
			);

		/// <summary>
		/// File must not already exist in the folder
		/// Will return to Revit if it fails and revit then zips up the file to post it
		/// </summary>
		CreatedVersion UploadNew(
			string newFile,
			string destinationFile,
			string metaDataFile //pass in Flattened Metadata to set on new ProjectWise Document(s)
			);

		/// <summary>
		/// Uploads a new version of an existing file.
		/// </summary>
		/// <param name="newFile">New file to update version with.</param>
		/// <param name="destinationFile">Existing file in ProjectWise to update version for.</param>
		/// <param name="updateVersion">True to upload a new version, false to just check in old version with updated metadata.</param>
		/// <param name="metaDataFile">CSV of metadata values to update.</param>
		CreatedVersion UploadExisting(
			string newFile,
			string destinationFile,
			bool updateVersion,
			string metaDataFile //pass in Flattened Metadata to set on new ProjectWise Document(s)
			);

		/// <summary>
		/// Callers check this before UploadNew, since an accessor may not support uploading new
		/// files.
		/// </summary>
		bool CanUploadNew();

		/// <summary>
		/// Callers check this before UploadExisting, which needs the destination file to already
		/// exist.
		/// </summary>
		bool CanUploadExisting();
	}
}
