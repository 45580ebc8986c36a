using Autodesk.Revit.DB;
using System;

namespace Clarity.RevitTaskUtils {

    /// <summary>
    /// Handles conflicts raised while opening a cloud model; every scenario, known or not, resolves
    /// to discarding local changes and opening the latest.
    /// </summary>
    public class OpenFromCloudCallback : IOpenFromCloudCallback {

        Action<string> _log;
        /// <summary>
        /// Used only to name the file in log messages; when null or empty the messages omit the
        /// name.
        /// </summary>
        public string CurrentFilename { get; set; }

        public OpenFromCloudCallback(Action<string> log) {
            _log = log;
        }

        // This method will be invoked when a Revit application needs to open a BIM360/Autodesk Cloud model.
        // This occurs when the cloud model is currently opened by other applications and it is closed or relinquishes
        // the central ownership to model elements.
        // Local changes are always discarded and the latest model is opened.
        public OpenConflictResult OnOpenConflict(OpenConflictScenario scenario) {

            switch (scenario) {

                case OpenConflictScenario.Latest:
                    if (string.IsNullOrEmpty(CurrentFilename)) {
                        log($"Opening from Cloud Conflict: Model is out of date. ");
                    }
                    else {
                        log($"Opening from Cloud Conflict: Model {CurrentFilename} is out of date.");
                    }
                    break;

                case OpenConflictScenario.Released:
                    if (string.IsNullOrEmpty(CurrentFilename)) {
                        log($"Opening from Cloud Conflict: Ownership to model elements is relinquished.");
                    }
                    else {
                        log($"Opening from Cloud Conflict: Ownership to model elements is relinquished in file {CurrentFilename}.");
                    }
                    break;

                case OpenConflictScenario.Restored:
                    if (string.IsNullOrEmpty(CurrentFilename)) {
                        log($"Opening from Cloud Conflict: Central model is restored to an earlier version.");
                    }
                    else {
                        log($"Opening from Cloud Conflict: Central model is restored to an earlier version in file {CurrentFilename}.");
                    }
                    break;

                // Unrecognized scenarios are logged by name but still fall through to the same
                // resolution below.
                default:
                    log($"Open from Cloud Conflict: Unknown Scenario: {scenario.ToString()}");
                    break;
            }
            log($"Clarity File Open Conflict Resolution: DiscardLocalChangesAndOpenLatest.");
            return OpenConflictResult.DiscardLocalChangesAndOpenLatest;
        }

        /// <summary>
        /// A null log action is allowed and silently drops messages.
        /// </summary>
        private void log(string msg) {
            _log?.Invoke(msg);
        }
    }
}
