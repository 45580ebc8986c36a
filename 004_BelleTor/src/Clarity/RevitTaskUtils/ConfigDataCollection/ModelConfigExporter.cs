using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils.ConfigDataCollection.Models;
using Telsavia.PluginAPI;

namespace Clarity.RevitTaskUtils.ConfigDataCollection
{
    /// <summary>
    /// Gathers the model's configuration through ConfigDataCollector and writes it as JSON for the
    /// task.
    /// </summary>
    internal class ModelConfigExporter
    {
        /// <summary>
        /// This is a relative name, so without a directory the file lands in the process's current
        /// working directory.
        /// </summary>
        internal static string REVIT_MODEL_DATA_FILENAME = "taskModelConfigData.json";

        // this is the mechanism that the SDK expects the local processor to attempt to call back to 
        // collect revit values and serialize them for future processing into the model tab
        public static void SerializeDefault()
        {
            // Writes an empty file, truncating any earlier output, so the file always exists even
            // when no model data is collected.
            File.WriteAllText(REVIT_MODEL_DATA_FILENAME, string.Empty);
        }

        // this is the mechanism that the SDK expects the local processor to attempt to call back to 
        // collect revit values and serialize them for future processing into the model tab
        public static void SerializeRevitPopulatedValues(
            Autodesk.Revit.ApplicationServices.Application app,
            Document doc,
            TaskProxy task,
            string optionalDirectory = "")
        {
            try
            {
                // A missing id is logged here but does not stop the run; it only decides below
                // whether any model data is written.
                var clarityProjectExternalIdParameterValue = task.GetParameterValue("CLARITY.PROJECTEXTERNALID");

                if (string.IsNullOrEmpty(clarityProjectExternalIdParameterValue))
                {
                    task.AddToLog("The clarity project external parameter id for task was not set??", true);
                }

                task.AddToLog("Creating task class: " + REVIT_MODEL_DATA_FILENAME + " Id: " + task.Id, false);

                var retriever = new ConfigDataCollector(app, doc, task.AddToLog);

                if (!string.IsNullOrEmpty(clarityProjectExternalIdParameterValue))
                {
                    var modelConfigData = retriever.GetModelData(clarityProjectExternalIdParameterValue);
                    var outFileName = REVIT_MODEL_DATA_FILENAME;
                    if (!string.IsNullOrEmpty(optionalDirectory))
                    {
                        // If the directory cannot be created, the error is swallowed and the file
                        // goes to the working directory instead.
                        try
                        {
                            if (!Directory.Exists(optionalDirectory))
                            {
                                Directory.CreateDirectory(optionalDirectory);
                            }
                            outFileName = Path.Combine(optionalDirectory, REVIT_MODEL_DATA_FILENAME);
                        }
	                    catch 
                        {
                            // silent
                        }
                    }
                    // Null model data writes nothing, which leaves any existing file untouched.
                    if (modelConfigData != null)
                        File.WriteAllText(outFileName, ConfigDataCollector.Serialize(modelConfigData));
                }
                else
                {
                    // facilitate uploading a report, but do not output an empty model configuration
                    task.AddToLog("The clarity project id for task was not set??. NO Model data will be outputted", true);
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged and swallowed so the task goes on without model data.
                task.AddToLog(
                    $"Issues collecting Model Config data for {task.Target}. " +
                    $"Details: {ex.GetType()} : {ex.Message}." +
                    " Continuing without.", true);
            }
        }
    }
}
