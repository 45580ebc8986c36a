/*
 * Answers Revit's cloud-open conflict callback. Each conflict scenario is written to an optional
 * log, naming the file when CurrentFilename is set, and every call then chooses to drop local
 * changes and open the latest version. The caller sets CurrentFilename before opening so the
 * messages can name the model.
 */
using Autodesk.Revit.DB;

namespace Clarity.RevitTaskUtils
{
    internal class CloudOpenConflictHandler : IOpenFromCloudCallback
    {
        /// <summary>
        /// May be null; the private log helper then drops messages silently.
        /// </summary>
        private System.Action<string> _log;
        /// <summary>
        /// Only used in messages; null or empty gives the wording without a file name.
        /// </summary>
        public string CurrentFilename { get; set; }

        public CloudOpenConflictHandler(System.Action<string> log)
        {
            _log = log;
        }
        /// <summary>
        /// An implementation of IOpenFromCloudCallback.OnOpenConflict. This method will discard your
        /// local changes in all opening conflict scenarios. You may also apply your own strategy if
        /// needed by your own application.
        /// </summary>
        public OpenConflictResult OnOpenConflict(OpenConflictScenario scenario)
        {
            // Every case just logs and breaks, and the answer returned below is the same whatever
            // the scenario, so adding a case changes only the message.
            switch (scenario)
            {
                case OpenConflictScenario.OutOfDate:
                    if (string.IsNullOrEmpty(CurrentFilename))
                    {
                        log("Opening from Cloud Conflict: Model is out of date. ");
                    }
                    else
                    {
                        log($"Opening from Cloud Conflict: Model {CurrentFilename} is out of date.");
                    }
                    break;
                case OpenConflictScenario.Relinquished:
                    if (string.IsNullOrEmpty(CurrentFilename))
                    {
                        log("Opening from Cloud Conflict: Ownership to model elements is relinquished.");
                    }
                    else
                    {
                        log($"Opening from Cloud Conflict: Ownership to model elements is relinquished in file {CurrentFilename}.");
                    }
                    break;
                case OpenConflictScenario.Rollback:
                    if (string.IsNullOrEmpty(CurrentFilename))
                    {
                        log("Opening from Cloud Conflict: Central model is restored to an earlier version.");
                    }
                    else
                    {
                        log($"Opening from Cloud Conflict: Central model is restored to an earlier version in file {CurrentFilename}.");
                    }
                    break;
                // Scenarios not listed above are still logged by their enum name rather than
                // rejected.
                default:
                    log("Open from Cloud Conflict: Unknown Scenario: " + scenario.ToString());
                    break;
            }
            // Logged after the scenario message so the log shows the conflict first and then the
            // resolution.
            log("Clarity File Open Conflict Resolution: DiscardLocalChangesAndOpenLatest.");
            return OpenConflictResult.DiscardLocalChangesAndOpenLatestVersion;
        }
        private void log(string msg)
        {
            if (_log != null)
            {
                _log(msg);
            }
        }
    }
}
