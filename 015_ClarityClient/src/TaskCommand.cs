/*
 * Lists the server tasks for the active model's project and opens a launcher form for them.
 * Execute resolves the model id and the server (scheme) it came from. It drops that server when no
 * user is signed in to it, falling back to the last host. It fetches tasks over HTTP, retrying
 * once with a drive-letter id rewritten by Controller.GetUNCModelId, prepares local processing
 * when the server enables it, and shows LaunchTaskForm modally. Expected problems surface as
 * ApplicationException messages; anything else shows the type, message and stack trace.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers;
using ClarityClient.Metrics;
using ClarityClient.Objects;
using ClarityClient.UI;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class TaskCommand : IExternalCommand, IExternalCommandAvailability
    {
        
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var doc = commandData.Application.ActiveUIDocument.Document;
                var controller = new Controller(commandData.Application);
                var scheme = "";
                var modelId = controller.GetModelId(doc, out scheme);
                if (string.IsNullOrEmpty(modelId)) throw new ApplicationException("Cannot figure out which project this model is from. Is it new/unsaved?");
                // A model from a server with no current user is treated as external: a journal
                // note is written and the scheme is cleared so that the last host is used instead.
                if (!string.IsNullOrEmpty(scheme) && CoreController.GetCurrentUser(scheme) == null)
                {
                    doc.Application.WriteJournalComment("NOTE: the model is from server " + scheme + " but we have not logged into that server. May be an external model?", false);
                    scheme = "";
                }


                if (string.IsNullOrEmpty(scheme))
                {
                    scheme = CoreController.GetLastHost();
                    if (string.IsNullOrEmpty(scheme))
                    {
                        throw new ApplicationException("It does not appear that you have signed in to your Clarity Server?");
                    }
                }
                // Created before the tasks are fetched, using the same host and its SSL flag.
                var localTasksController = new ClarityClient.Controllers.LocalTasksController(scheme, controller.IsSSL(scheme), doc);
                //get the tasks.
                var projectresult = controller.GetProjectModelTasksViaHttp(scheme, modelId);
                if (projectresult == null || projectresult.Count == 0)
                {
                    ExternalApp.Log("Did not find a project/tasks associated with model Id: " + modelId);
                    // The retry applies only to ids longer than two characters with ':' as the
                    // second character, e.g. "C:\Jobs\A.rvt". If the rewrite comes back empty, the
                    // first empty result stands.
                    if (!string.IsNullOrEmpty(modelId) && modelId.Length > 2 && modelId.Substring(1,1) == ":")
                    {
                        ExternalApp.Log("Considering alternative model Id");
                        string better = Controller.GetUNCModelId(modelId);
                        if (!string.IsNullOrEmpty(better))
                        {
                            ExternalApp.Log("Trying again with model Id: " + better);
                            projectresult = controller.GetProjectModelTasksViaHttp(scheme, better);
                        }
                    }
                }
                if (projectresult == null || projectresult.Count == 0) throw new ApplicationException("There are no tasks available to run with this project?");

                // Local processing state is built from the fetched tasks only when it is enabled
                // for this host.
                if (CoreController.GetLocalTaskProcessing(scheme))
                {
                    localTasksController.InitLocalProcessedTasks(projectresult);
                }

                var dlg = new ClarityClient.UI.LaunchTaskForm(controller, localTasksController, projectresult, scheme);
                dlg.ShowDialog();
                return Result.Succeeded;
            }
            catch (ApplicationException ae)
            {
                TaskDialog.Show("Problem", ae.Message);
            }
            catch (Exception ex)
            {
                TaskDialog td = new TaskDialog("Error");
                td.MainContent = "An unexpected error occurred: " + System.Environment.NewLine
                    + "Error: " + ex.GetType().Name + Environment.NewLine
                    + "Message: " + ex.Message;
                // The stack trace goes into the expandable section, which keeps the main text
                // short.
                td.ExpandedContent = ex.StackTrace;
                td.Show();
            }
            // Both handlers fall through to here, so any caught error reports Failed.
            return Result.Failed;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null) return false;
            if (string.IsNullOrEmpty(CoreController.GetLastHost())) return false;
            return true;
        }

    }


}
