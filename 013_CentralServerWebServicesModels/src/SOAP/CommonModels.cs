/*
 * Enums for the SOAP models; all except TaskErrorType are marked Serializable. Members without
 * explicit numbers take 0, 1, 2 and so on in declaration order, so reordering them changes their
 * integer values.
 */
using System;

namespace CentralServerWebServices.Models.SOAP
{
	[Serializable]
	public enum WebUserRole
	{
		Administrator,
		ProjectCoordinator,
		ChangeRequestEditor,
		WebEditor
	}

	[Serializable]
	public enum FileUploadDestination
	{
		Artifacts,
		Backups
	}

	[Serializable]
	public enum WebTaskScope
	{
		Server,
		Project,
		File
	}

	[Serializable]
	public enum LogType
	{
		Error
	}

	[Serializable]
	public enum RevitLockStatus
	{
		Locked2012,
		Locked2013,
		Locked,
		Unlocked,
		Error
	}

	/// <summary>
	/// Has the same names and numbers as ProjectMemberRole in the REST models.
	/// </summary>
	[Serializable]
	public enum ProjectUserRole
	{
		Standard = 0,
		TaskCoordinator = 1,
		Coordinator = 2,
		Viewer = 3
	}

	[Serializable]
	public enum WebTaskProcessorStatus
	{
		Active,
		Shutdown,
		Unresponsive
	}

	/// <summary>
	/// Numbered explicitly with Unknown as 0, so a default WebTaskStatus value is Unknown.
	/// </summary>
	[Serializable]
	public enum WebTaskStatus
	{
		Unknown = 0,
		New = 1,
		InProgress = 2,
		Completed = 3,
		Error = 4,
		Killed = 5,
		Skipped = 6,
		Claimed = 7,
	}

	public enum TaskErrorType
	{
		Revit,
		System
	}
}
