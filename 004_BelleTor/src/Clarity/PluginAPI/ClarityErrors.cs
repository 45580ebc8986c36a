/*
 * Defines the numeric error codes that the task code passes to ClarityException along with a
 * message. Values are grouped by area in blocks of hundreds, such as 1 to 12 for general platform
 * failures, 201 to 208 for Revit, 301 to 306 for BIM360 and 951 to 953 for task creation and sub
 * task splitting.
 */
namespace Clarity.PluginAPI;

internal class ClarityErrors
{
	public enum ClarityErrorCode
	{
		NoError = 0,
		ClarityGeneralError = 1,
		TaskNeverClaimedTimeout = 2,
		TaskStuckInClaimedStatusTimeout = 3,
		TaskInProgressTimeout = 4,
		ClaritySetupError = 5,
		ClarityPrintError = 6,
		OAuthError = 7,
		ClarityNotSupported = 8,
		ClarityTaskSequenceErrors = 9,
		ClarityDatabaseIssue = 10,
		ClarityCommunicationIssue = 11,
		ReflectionIssue = 12,
		TaskGeneralError = 101,
		TaskConfiguration = 102,
		InvalidFilenameFormat = 103,
		RevitGeneralError = 201,
		MissingModels = 202,
		RevitOpenIssue = 203,
		RevitErrorsPreventedOpen = 204,
		RevitParameterConsistency = 205,
		RevitSignInIssue = 206,
		RevitWorksharingIssue = 207,
		RevitThirdPartyAddinIssue = 208,
		BIM360GeneralError = 301,
		BIM360Open = 302,
		BIM360Access = 303,
		BIM360Login = 304,
		BIM360ForgeError = 305,
		WrongVersionOfRevit = 306,
		AutoCADGeneralError = 401,
		IntegrationGeneralError = 501,
		FileSyncGeneralError = 502,
		FileSyncIdError = 503,
		FileSyncRelativePathError = 504,
		FileSyncApiError = 505,
		ProjectWiseUnavailable = 506,
		ScriptingGeneralError = 601,
		FileSystemGeneralError = 701,
		FileSystemPermissions = 702,
		FileRetrievalIssue = 703,
		ProjectWiseGeneralError = 801,
		PostTaskActionGeneral = 901,
		PostTaskActionTaskServerError = 902,
		/// <summary>
		/// TaskBuilder, TaskOverrides and TaskDivider raise the codes in this block when they
		/// create, configure or split tasks.
		/// </summary>
		TaskCreationError = 951,
		TaskApiInvalidInput = 952,
		SubTaskProcessingError = 953,
		UnifiedSyncMetadataErrors = 1001,
		UnifiedSyncAllFileTransfersErrored = 1002
	}
}
