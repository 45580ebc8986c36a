/*
 * Turns a free-text error message into an integer code from ClarityErrorCode.
 * getCodeFromErrorMessage first looks the message up in a static table of known messages and
 * message fragments. Failing that, it runs keyword checks that ignore case, and as a last resort
 * it returns a general error code. The table is the only state and is built once, when the type is
 * first used. Callers receive the enum's underlying int, not the enum itself.
 */
using System.Collections.Generic;
using System.Linq;
using ClarityErrorCode = Clarity.PluginAPI.ClarityErrors.ClarityErrorCode;

namespace Telsavia.PluginAPI
{
    /// <summary>
    /// Several keys are prefixes of other keys. For example, a message that adds "You are
    /// unauthorized to access this resource" after the BIM360 cloud-path prefix maps to
    /// BIM360Access, while the bare prefix maps to BIM360Open. readonly fixes only the field's
    /// reference, so the dictionary contents can still be changed by code in the assembly.
    /// </summary>
    internal static class ErrorCodeMapper
    {
        /// <summary>
        /// The exact-match lookup returns the same key the scan would, because no key longer than
        /// the message can be contained in it; it only avoids scanning every key. Example: "Task
        /// Post Action: BIM360 Upload encountered issues. See Log. (3)" contains both "Task Post
        /// Action:" and the longer upload key, so BIM360GeneralError is returned instead of
        /// PostTaskActionGeneral.
        /// </summary>
        public static int getCodeFromErrorMessage(string errMsg)
        {
            // An exact, case-sensitive match of the whole message hits the table first; otherwise the
            // longest key contained in the message is used, and only when none is contained does the
            // message fall through to the keyword checks below. A
            // null message throws here, since ContainsKey rejects a null key.
            string matchedKey = _errorMsgToCode.ContainsKey(errMsg) ? errMsg : _errorMsgToCode.Keys.Where(k => errMsg.Contains(k)).OrderByDescending(k => k.Length).FirstOrDefault();
            // The keyword checks ignore case, unlike the table match, and run in this order, so
            // "bim360 oauth failure" yields BIM360Access, not OAuthError. An empty message matches
            // no key and no keyword, and gets ClarityGeneralError.
            if (matchedKey != null)
                return (int)_errorMsgToCode[matchedKey];
            else if (errMsg.ToUpper().Contains("BIM360"))
                return (int)ClarityErrorCode.BIM360Access;
            else if (errMsg.ToUpper().Contains("OAUTH"))
                return (int)ClarityErrorCode.OAuthError;
            else if (errMsg.ToUpper().Contains("FORGE"))
                return (int)ClarityErrorCode.BIM360ForgeError;
            else
                return (int)ClarityErrorCode.ClarityGeneralError;
        }

        /// <summary>
        /// Keys must be unique because the collection initializer calls Add, and a duplicate key
        /// throws while the type is being initialised, which breaks every use of the mapper. Many
        /// keys are only fragments or prefixes of real messages, so a key also matches when it is
        /// contained in the message, with the longest contained key preferred.
        /// </summary>
        internal static readonly System.Collections.Generic.Dictionary<string, ClarityErrorCode> _errorMsgToCode = new Dictionary<string, ClarityErrorCode>()
        {
            // clarity errors
            { "AdobePDFOutputFolder could not be found", ClarityErrorCode.ClarityPrintError },
            { "ApplicationException: Unable to find Collaboration for Revit Classic Model", ClarityErrorCode.ClarityGeneralError },
            
            // BIM360 Access Errors
            { "ApplicationException: Unable to get c4r file accessor instance!", ClarityErrorCode.BIM360Access },
            { "ApplicationException: Unable to find Collaboration for Revit Classic Project with name", ClarityErrorCode.BIM360Access },
            
            // oAuth Errors
            { "AccessTokenException: Error accessing BIM360 oAuth", ClarityErrorCode.OAuthError },
            { "Access Token Issue: The BIM360 OAuth Token", ClarityErrorCode.OAuthError },
            
            // sign in
            { "ApplicationException: Cannot reach models: The Revit session is not logged in to BIM360 on task server", ClarityErrorCode.RevitSignInIssue },
            
            // dynamo scripting errors
            { "ApplicationException: Dynamo Errors:", ClarityErrorCode.ScriptingGeneralError },
            
            // Task Config
            { "ApplicationException: No Revit Files are found to back up", ClarityErrorCode.TaskConfiguration },
            
            // General Clarity Errors
            { "an error occurred during post-processing: NotSupportedException: The given path's format is not supported.", ClarityErrorCode.ClarityGeneralError },
            
            // Clarity Server Errors
            { "bytes. Too big to send from", ClarityErrorCode.TaskConfiguration },
            
            // Clarity Errors 
            { "BIM 360 Next Gen is not supported for this task", ClarityErrorCode.ClarityNotSupported }, 
            { "Document is a linked file. Transactions can only be used", ClarityErrorCode.ClarityGeneralError },
            
            // Clarity Print Errors
            { "duplicates in the original file list. Check the task PDF FileName settings to verify it will", ClarityErrorCode.ClarityPrintError },
            { "Error: One or more dimension references are or have become invalid.",ClarityErrorCode.RevitErrorsPreventedOpen },
            { "Error: Spot Dimension does not lie on its reference",ClarityErrorCode.RevitErrorsPreventedOpen },
            { "Error: Constraints are not satisfied",ClarityErrorCode.RevitErrorsPreventedOpen },
            { "Error: Can't form Angular Dimension.",ClarityErrorCode.RevitErrorsPreventedOpen },
            { "Error: Cannot form radial dimension.",ClarityErrorCode.RevitErrorsPreventedOpen },
            { "Error: The Tap must be attached to duct.",ClarityErrorCode.RevitErrorsPreventedOpen },
            
            // BIM360 Forge Errors
            { "ERR_TOO_MANY_REQUESTS", ClarityErrorCode.BIM360ForgeError },
            { "Exception: SqlException: Execution Timeout Expired. The timeout period", ClarityErrorCode.ClarityDatabaseIssue },
            { "Export Error in Table:", ClarityErrorCode.ClarityDatabaseIssue },
            
            // Revit Errors
            { "Encountered issues collecting metrics for:", ClarityErrorCode.RevitGeneralError },
            
            // file download errors
            { "File Retrieval Issue: The file did not appear to exist. Are the path and permissions", ClarityErrorCode.FileRetrievalIssue },
            
            // Clarity Print Errors
            { "Failed to access print parameters.Trace:", ClarityErrorCode.ClarityPrintError },
            
            // file download errors
            { "File Retrieval Issue: The file did not appear to exist. Are the path and permissions correct", ClarityErrorCode.FileRetrievalIssue },
            
            // Task Config
            { "files were overwritten because of the same exact path name. Consider using the Create Subfolders", ClarityErrorCode.TaskConfiguration },
            { "files failed to download.", ClarityErrorCode.ClarityGeneralError },
            
            // BIM360 Forge Errors
            { "ForgeApiException:",  ClarityErrorCode.BIM360ForgeError },
            
            // Task Config
            { "FormatException: Input string was not in a correct format.", ClarityErrorCode.TaskConfiguration },
            
            // Clarity Print Errors
            { "Invalid fileNameTrace: at Autodesk.Revit.DB.PrintManager.set_PrintToFileName",  ClarityErrorCode.InvalidFilenameFormat },
            
            // Task Config
            { "Invalid regular expression pattern configured in expression", ClarityErrorCode.TaskConfiguration },
            
            // Revit Errors
            { "Loading Errors: There were", ClarityErrorCode.RevitErrorsPreventedOpen },
            { "model(s) could not update links and publish to BIM360",ClarityErrorCode.RevitGeneralError },
            
            // missing models
            { "Missing Model Problem. Unable to continue task:", ClarityErrorCode.MissingModels },
            
            // scripting
            { "node(s) with issues", ClarityErrorCode.ScriptingGeneralError },
            
            // clarity errors.
            { "NullReferenceException: Object reference not set to an instance of an object.", ClarityErrorCode.ClarityGeneralError },
            { "Only Cloud Workshared BIM360 Revit Documents are supported in C4RPublish task!", ClarityErrorCode.ClarityNotSupported },
            { "PathTooLongException", ClarityErrorCode.FileSystemGeneralError },
            
            // publish errors
            { "Publish file unable to download", ClarityErrorCode.MissingModels },
            
            // pdf printing issues...
            { "PDF Files were actually created! See Log", ClarityErrorCode.ClarityPrintError },
            
            // task config
            { "some of the views is not printable(exportable)", ClarityErrorCode.TaskConfiguration },
            
            //pdf errors
            { "Some PDF files not being created? See Log", ClarityErrorCode.ClarityPrintError },
            
            // task sequences
            { "Some of the tasks in the sequence failed.", ClarityErrorCode.ClarityTaskSequenceErrors },
            
            // model sync issues
            { "Synch to Central Failed! InvalidOperationException: This Document does not have a central location", ClarityErrorCode.ClarityGeneralError },
            { "Synch to Central Failed! CentralModelException: The central model is missing", ClarityErrorCode.RevitWorksharingIssue },

            //Task queue stats
            { "Task Timeout: Task sat in a 'New' status for too long, not moving!", ClarityErrorCode.TaskNeverClaimedTimeout },
            { "Task Post Action: BIM360 Upload encountered issues. See Log", ClarityErrorCode.BIM360GeneralError },
            { "Task Post Action: Move/Copy Files encountered issues. See Log.", ClarityErrorCode.PostTaskActionGeneral },
            { "Task Post Action:", ClarityErrorCode.PostTaskActionGeneral },
            { "The files already exist!Trace:", ClarityErrorCode.ClarityPrintError },
            { "The specified stored DWG Setting", ClarityErrorCode.TaskConfiguration },
            { "The specified print setup to use:", ClarityErrorCode.TaskConfiguration },
            { "The specified print setup to use: CLARITY did not exist in the model?", ClarityErrorCode.TaskConfiguration },
            { "The task has apparently died. ", ClarityErrorCode.RevitGeneralError},
            { "The Target Folder must be configured as a full file path.", ClarityErrorCode.TaskConfiguration },
            { "The input view can not be printed.Trace", ClarityErrorCode.ClarityPrintError },
            { "The path is too long, filename=", ClarityErrorCode.ClaritySetupError },
            { "The request channel timed out while waiting for a reply after", ClarityErrorCode.ClarityCommunicationIssue },
            { "The specified configuration name:", ClarityErrorCode.TaskConfiguration },
            { "There are no families to process?", ClarityErrorCode.TaskConfiguration },
            { "The specified subexpression is invalid:", ClarityErrorCode.TaskConfiguration },
            { "The Glue Project must be configured!", ClarityErrorCode.ClaritySetupError },
            { "There were no valid views specified to export", ClarityErrorCode.TaskConfiguration },
            { "There were no printable views", ClarityErrorCode.TaskConfiguration },
            { "There is no saved View/Sheet set named", ClarityErrorCode.TaskConfiguration },
            { "There was no endpoint listening at", ClarityErrorCode.ClarityCommunicationIssue },
            { "There are no views in model:", ClarityErrorCode.TaskConfiguration },
            
            // BIM360
            { "Failure publishing. Details", ClarityErrorCode.BIM360GeneralError },
            { "No BIM360 Docs Projects found in any hubs. Check oAuth token status.", ClarityErrorCode.OAuthError },
            { "No target folder was specified?!", ClarityErrorCode.TaskConfiguration },
            { "RevitServerUnauthenticatedUserException: User is not sign in to Autodesk 360", ClarityErrorCode.RevitSignInIssue },
            { "RevitServerUnauthenticatedUserException: You must sign in to Autodesk 360 in order to complete this action", ClarityErrorCode.RevitSignInIssue },
            
            // revit workshared errors
            { "Relinquish Failed! CentralModelContentionException: The central model is being accessed by another client, and the user dismisses the retry.", ClarityErrorCode.RevitWorksharingIssue },
            { "Relinquish Failed! CentralModelException: Revit could not save all of the worksets that have been changed", ClarityErrorCode.RevitWorksharingIssue },
            { "Relinquish Failed! CentralModelException: The local model is incompatible with the central model.", ClarityErrorCode.RevitWorksharingIssue },
            { "Relinquish Failed! CentralModelException: The local model's elements have been relinquished.", ClarityErrorCode.RevitWorksharingIssue },
            { "Relinquish Failed! CentralModelIncompatibleRollbackException: The cloud model is restored", ClarityErrorCode.RevitWorksharingIssue },
            { "Relinquish Failed! CentralModelMissingException: The central model is missing.", ClarityErrorCode.RevitWorksharingIssue },
            { "Unable to find C4R Project with name", ClarityErrorCode.BIM360Access },

            { "Unable to open the Revit Model. Exception getting cloud path from BIM360. You are unauthorized to access this resource", ClarityErrorCode.BIM360Access },
            { "Unable to open the Revit Model. Exception getting cloud path from BIM360.", ClarityErrorCode.BIM360Open },
            { "Unable to open the Revit Model. Unable to get cloud path because project guid task parameter is invalid", ClarityErrorCode.ClarityGeneralError },
            { "Unable to open the Revit Model. Exception getting cloud path from BIM360. You must sign in to Autodesk 360", ClarityErrorCode.RevitSignInIssue },
            { "Unable to find size", ClarityErrorCode.ClarityPrintError },
            { "Unknown issue publishing.", ClarityErrorCode.BIM360GeneralError},
            { "UnauthorizedAccessException: Access to the path", ClarityErrorCode.FileSystemPermissions },
            { "Unable to open the Revit Model. The filePath to be opened is empty.", ClarityErrorCode.ClarityGeneralError },
            { "Unable to open the Revit Model. Unable to find all specified worksets!", ClarityErrorCode.TaskConfiguration },
            { "Unable to open the Revit Model. You do not have permission to perform this action", ClarityErrorCode.RevitOpenIssue },
            { "Unable to open the Revit Model. The central model was saved in a different version of Revit", ClarityErrorCode.RevitGeneralError },
            { "Unable to open the Revit Model. The cloud model is not saved in current release of Revit", ClarityErrorCode.WrongVersionOfRevit },
            { "Unable to open the Revit Model. The document can not be opened", ClarityErrorCode.RevitOpenIssue },
            { "Unable to open the Revit Model. The model could not be opened: A lock violation", ClarityErrorCode.RevitOpenIssue },
            { "Unable to open the Revit Model. The model could not be opened: Software problem", ClarityErrorCode.RevitOpenIssue },
            { "Unable to open the Revit Model. The model could not be opened: The docfile has been corrupted", ClarityErrorCode.RevitOpenIssue },
            { "view(s) to print, but these views had no suitable geometry", ClarityErrorCode.TaskConfiguration },
        };
    }
}
