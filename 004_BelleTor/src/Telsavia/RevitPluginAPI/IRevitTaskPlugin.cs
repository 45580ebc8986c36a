/*
 * Declares Revit plugin hooks: setup from a document, artifact folder and run options, and
 * per-task document opening options.
 */
using Autodesk.Revit.DB;
using Telsavia.PluginAPI;
using Clarity.TaskPlugInUtility;

namespace Telsavia.RevitPluginAPI
{
    internal interface IRevitTaskPlugin {
        void Initialize(Document doc,string artifactFolder, TaskRunOptions extraData);
        DocumentOpeningOptions GetOpenOptions(TaskProxy t);
    }
}
