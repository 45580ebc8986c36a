/*
 * Turns a map of failed sheet labels and their failure kinds into either a thrown error or a log
 * entry for each failure kind. The combine routines build the map while merging PDFs and pass it
 * here before drawing the output.
 */
using System.Collections.Generic;
using System.Linq;
using Telsavia.PluginAPI;
using Telsavia;
using Clarity.PluginAPI;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    internal class CombinedSheetFailureHandler
    {
        /// <summary>
        /// Holds the action for each failure kind; with both entries set to Exception, either kind
        /// of failure ends the combine with an exception. If a kind were removed from this map, the
        /// lookups below would fail.
        /// </summary>
        private static Dictionary<SheetFailureType, SheetFailureTypeAction> handleFailures =
            new Dictionary<SheetFailureType, SheetFailureTypeAction>()
        {
            { SheetFailureType.FileNotExist, SheetFailureTypeAction.Exception },
            { SheetFailureType.FileSizeZero, SheetFailureTypeAction.Exception },
        };

        public enum SheetFailureType
        {
            None,
            FileNotExist,
            FileSizeZero,
        }
        public enum SheetFailureTypeAction
        {
            None,
            LogError,
            Exception,
        }

        internal static void HandleSheetIssues(IPluginLogger taskLog, IDictionary<string, SheetFailureType> failedSheet)
        {
            // An empty map gives two empty lists, and the method returns without logging or
            // throwing.
            List<string> filesNotFound = failedSheet.Where(x => x.Value == SheetFailureType.FileNotExist).Select(x => x.Key).ToList();
            List<string> filesWithZeroSize = failedSheet.Where(x => x.Value == SheetFailureType.FileSizeZero).Select(x => x.Key).ToList();

            // Zero-size sheets are checked first, so when both kinds are present and both throw,
            // the message lists only the zero-size sheets.
            if (filesWithZeroSize.Count > 0)
            {
                string strMsg = "Sheets found with 0 size when consolidating into one : " + string.Join(", ", filesWithZeroSize);
                if (handleFailures[SheetFailureType.FileSizeZero] == SheetFailureTypeAction.Exception)
                    throw new ClarityException(strMsg, ClarityErrors.ClarityErrorCode.ClarityPrintError, TaskProxy.TargetErrorType.Revit);
                else
                    taskLog.Log(strMsg, false);
            }

            if (filesNotFound.Count > 0)
            {
                string strMsg = "Files not found on disk when consolidating into one : " + string.Join(", ", filesNotFound);
                if (handleFailures[SheetFailureType.FileNotExist] == SheetFailureTypeAction.Exception)
                    throw new ClarityException(strMsg, ClarityErrors.ClarityErrorCode.ClarityPrintError, TaskProxy.TargetErrorType.Revit);
                else
                    taskLog.Log(strMsg, false);
            }
        }
    }
}
