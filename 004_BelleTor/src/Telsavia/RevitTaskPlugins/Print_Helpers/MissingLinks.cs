/*
 * Checks a Revit document for missing linked models and logs them, then either stops the task or
 * lets it continue, depending on a task parameter.
 */
using Autodesk.Revit.DB;
using Telsavia;
using Telsavia.PluginAPI;
using Clarity.PluginAPI;
using System;
using System.Collections.Generic;
using System.Text;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    internal static class MissingLinks
    {
        /// <summary>
        /// Returns true on every path that does not throw, so callers learn of a failure only
        /// through the exception.
        /// </summary>
        internal static bool AreLinksOk(TaskProxy t, Document doc)
        {
            IList<MissingModel> missingModels = RevitUtils.GetMissingModels(doc);
            if (missingModels.Count > 0)
            {
                StringBuilder message = new StringBuilder();
                message.AppendLine($"Found {missingModels.Count} missing model(s)!");
                for (int i = 0; i < missingModels.Count; i++)
                {
                    // Entries are numbered from 1, for example " [1]: " followed by the model's
                    // text.
                    message.AppendLine($" [{i + 1}]: {missingModels[i]}");
                }
                t.TaskLogger?.LogToQATests($"MISSING LINKS: {Environment.NewLine}: {message}");
                if (t.GetParameterValue("Error On Missing Links", "Yes") == "Yes")
                {
                    // Status and ErrorMessage are set before the throw, so the task carries the
                    // error state alongside the exception.
                    t.Status = TaskProxy.TaskStatusEnum.Error;
                    t.ErrorMessage = $"Missing Model Problem. Unable to continue task: {Environment.NewLine}{message}";
                    t.AddToLog(t.ErrorMessage, true);
                    throw new ClarityException($"Missing Model Problem. Unable to continue task: {Environment.NewLine}{message}", ClarityErrors.ClarityErrorCode.MissingModels, TaskProxy.TargetErrorType.Revit);
                }
                else
                {
                    t.AddToLog(message.ToString(), true);
                }
            }
            return true;
        }
    }
}
