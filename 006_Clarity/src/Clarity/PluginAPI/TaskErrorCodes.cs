namespace Clarity.PluginAPI
{
   /// <summary>
   /// Object to translate error codes to numbers that will be displayed to end users.  These numbers will be useful for MOIS to indicate next steps.
   /// </summary>
   public class TaskErrorCodes
   {
      public enum ClarityErrorCode
      {
         /// <summary>
         /// This task has been succesful.
         /// </summary>
         NoError = 0,
         /// <summary>
         /// Some general, uncategorized issue from Clarity.  Contact MOIS.
         /// </summary>
         ClarityGeneralError = 1,
         /// <summary>
         /// Task didn't get claimed in a timely fashion so most likely a service is down or the queue is full.
         /// </summary>
         TaskNeverClaimedTimeout = 2,
         /// <summary>
         /// Same as above.  Task sat in claimed for so long something is wrong -- most likely a restart or scaling issue.
         /// </summary>
         TaskStuckInClaimedStatusTimeout = 3,
         /// <summary>
         /// Last taskprogress hadn't sent in awhile, most likely a restart or scaling going on.
         /// </summary>
         TaskInProgressTimeout = 4,
         /// <summary>
         /// Values 5 and 6 carry no description of their own, but they sit in the service block, so
         /// a report of 5 or 6 points at Clarity itself rather than at a model, a file or a script.
         /// </summary>
         ClaritySetupError = 5,
         ClarityPrintError = 6,
         /// <summary>
         /// OAuth token failure
         /// </summary>
         OAuthError = 7,
         /// <summary>
         /// Unsupported task operation
         /// </summary>
         ClarityNotSupported = 8,
         /// <summary>
         /// Task sequence errors are reported here.  That means the task was given the wrong inputs.  Documentation issue, but an issue nonetheless.
         /// </summary>
         ClarityTaskSequenceErrors = 9,
         /// <summary>
         /// ETS Operation Failed
         /// </summary>
         ClarityDatabaseIssue = 10,
         /// <summary>
         /// Could not talk to ETS Web Service
         /// </summary>
         ClarityCommunicationIssue = 11,
         /// <summary>
         /// Could not find Clarity References using Reflection
         /// </summary>
         ReflectionIssue = 12,
         /// <summary>
         /// Some general, uncategorized issue.  Contact MOIS.
         /// </summary>
         TaskGeneralError = 101,
         /// <summary>
         /// Usually some issue with .ini file or something, so callin tech very likely.
         /// </summary>
         TaskConfiguration = 102,
         /// <summary>
         /// File name format to be used by ProjectWise Display tool was incorrect
         /// </summary>
         InvalidFilenameFormat = 103,
         /// <summary>
         /// Some general, uncategorized issue from Revit.  Contact BIM-EC.
         /// </summary>
         RevitGeneralError = 201,
         /// <summary>
         /// Models in ADLM that we may expect to see, but we are not finding, so likely we should call the designer for a follow up.
         /// </summary>
         MissingModels = 202,
         /// <summary>
         /// Took too long to open, so going to BIM integration or variants for follow up.
         /// </summary>
         RevitOpenIssue = 203,
         /// <summary>
         /// Errors kept us from opening, errors directly from Revit.
         /// </summary>
         RevitErrorsPreventedOpen = 204,
         /// <summary>
         /// Too many different parameter types in the model
         /// </summary>
         RevitParameterConsistency = 205,
         /// <summary>
         /// Sign-in issue, probably the user just not signed into BIM 360 -- probably inform the end user about this.
         /// </summary>
         RevitSignInIssue = 206,
         /// <summary>
         /// Some issue around worksharing, probably a locked file, but we didnt break it down in the codes.  Email / inform the user of this one, unlock the file, and let them
         /// redownload it.
         /// </summary>
         RevitWorksharingIssue = 207,
         /// <summary>
         /// An error from a third party add-in.  Report to an administrator, perhaps.
         /// </summary>
         RevitThirdPartyAddinIssue = 208,
         /// <summary>
         /// Some general, uncategorized issue with BIM 360.
         /// </summary>
         BIM360GeneralError = 301,
         /// <summary>
         /// Something went wrong with the processing pipeline while opening this, but we dont know enough information to tell you why.  Possibly
         /// just a timeout, simple thing to just retry it.
         /// </summary>
         BIM360Open = 302,
         /// <summary>
         /// A link in BIM 360 has not been shared, so Revit was not able to open it on the end user's behalf.
         /// </summary>
         BIM360Access = 303,
         /// <summary>
         /// Bad username or password provided to Clarity.
         /// </summary>
         BIM360Login = 304,
         /// <summary>
         /// Some wrapper around Forge error we dont understand why it happened.  Generally, the fix is to just try re-running it.
         /// </summary>
         BIM360ForgeError = 305,
         /// <summary>
         /// The Revit planned to open does not match the version of Revit on the VDI -- let TIC know.
         /// </summary>
         WrongVersionOfRevit = 306,
         /// <summary>
         /// Some general, uncategorized issue with AutoCAD.  Contact BIM-EC.
         /// </summary>
         AutoCADGeneralError = 401,
         /// <summary>
         /// Some issue sharing files between our systems.  ProjectWise.  Or, it can also be used to indicate errors connecting to Google tasks, etc.
         /// </summary>
         IntegrationGeneralError = 501,
         /// <summary>
         /// Sync failure on file path lookups, etc with FileSyncController
         /// </summary>
         FileSyncGeneralError = 502,
         /// <summary>
         /// Sync failure on file path lookups, etc with FileSyncController
         /// </summary>
         FileSyncIdError = 503,
         /// <summary>
         /// Sync failure on file path lookups, etc with FileSyncController
         /// </summary>
         FileSyncRelativePathError = 504,
         /// <summary>
         /// Error10016 WS Type: General error with FileSync API, just let us know you are getting this one.
         /// </summary>
         FileSyncApiError = 505,
         /// <summary>
         /// When the ODBC / PW iTwin is not available or infrastructure changes
         /// </summary>
         ProjectWiseUnavailable = 506,
         /// <summary>
         /// Some general, uncategorized issue with either Dynamo or code that is being run in a script.  Contact project team, probably BIM Enablement.
         /// </summary>
         ScriptingGeneralError = 601,
         /// <summary>
         /// Some general, uncategorized issue with the IO file system or copying to/from Azure
         /// </summary>
         FileSystemGeneralError = 701,
         /// <summary>
         /// Bad permissions to access the file system or a file, either the launch process or the runtime process.
         /// </summary>
         FileSystemPermissions = 702,
         /// <summary>
         /// Failure to move a file around, sometimes probably just it wasn't ready or the file doesnt exist.
         /// </summary>
         FileRetrievalIssue = 703,
         /// <summary>
         /// Some general, uncategorized issue in ProjectWise.  Contact MOIS.
         /// </summary>
         ProjectWiseGeneralError = 801,
         /// <summary>
         /// General category for post task action errors, MOIS can investigate logs more thoroughly if they are sent to them.
         /// </summary>
         PostTaskActionGeneral = 901,
         /// <summary>
         /// When PostTaskAction fails because of an error in the TaskServer Environment
         /// </summary>
         PostTaskActionTaskServerError = 902,
         /// <summary>
         /// Some general error when trying to create a task.  Generally means Clarity is unavailable or you don't have permission to the inputs the team has passed along.
         /// </summary>
         TaskCreationError = 951,
         /// <summary>
         /// Data was not provided for Task Api, or other, incorrect information was provided.
         /// </summary>
         TaskApiInvalidInput = 952,
         /// <summary>
         /// Special wrapper type of error code that can be reported to indicate that PostProcessAfterUpload or PostProcessBeforeUpload child tasks returned some errors.
         /// </summary>
         SubTaskProcessingError = 953,
         /// <summary>
         /// Special ErrorCode used for determining if we should use strict or lenient Unified Sync.
         /// </summary>
         UnifiedSyncMetadataErrors = 1001,
         /// <summary>
         /// Indicates that all file transfers handled by Unified Sync were errored
         /// </summary>
         UnifiedSyncAllFileTransfersErrored = 1002,
      }
   }
}
