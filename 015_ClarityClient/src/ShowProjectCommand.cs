/*
 * Opens the web page of the project linked to the active model in the default browser. Execute
 * resolves the model id, rewriting drive-letter ids, and asks Controller.GetModelProject for the
 * project. If that finds nothing, it falls back to a project id stored in the model's space
 * settings. The URL from Controller.GetProjectURL is launched through the shell. Handled faults
 * and missing-project errors show a dialog yet still return Succeeded; only unexpected exceptions
 * return Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class ShowProjectCommand : IExternalCommand, IExternalCommandAvailability
    {
        [System.Reflection.Obfuscation(Exclude = true)]
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var controller = new Controller(commandData.Application);
            UIApplication uiApp = commandData.Application;
            Document activeDocInModelManager = commandData.Application.ActiveUIDocument.Document;
            try
            {
                var scheme = "";
                var modelId = controller.GetModelId(activeDocInModelManager, out scheme);
                // For example, "C:\Jobs\A.rvt" has ':' as its second character, so it is replaced
                // by what Controller.GetUNCModelId returns.
                if (!string.IsNullOrEmpty(modelId) && modelId.Substring(1, 1) == ":")
                {
                    ExternalApp.Log("ModelId appears to have a drive letter: " + modelId);
                    modelId = Controller.GetUNCModelId(modelId);
                    ExternalApp.Log("Updated to: " + modelId);
                }

                // No host is given: both this lookup and GetProjectURL receive null.
                var projectId = controller.GetModelProject(modelId, null);
                if (string.IsNullOrEmpty(projectId))
                {
                    //check the local revit file.
                    var infoCtrlr = new ClarityClient.Controllers.Space.SpaceSettingsController();
                    // When the server lookup finds nothing, a ProjectExternalId saved in the model
                    // itself is used; a null settings object or an empty id leaves projectId
                    // empty.
                    var info = infoCtrlr.ReadSettingsFromModel(activeDocInModelManager);
                    if (info != null && !string.IsNullOrEmpty(info.ProjectExternalId)) projectId = info.ProjectExternalId;
                }

                // When neither source gives a project, the ApplicationException is caught below
                // and its message is shown.
                if (string.IsNullOrEmpty(projectId))
                {
                    throw new ApplicationException("Unable to find the Clarity Project associated with this model: " + modelId);
                }
                var url = controller.GetProjectURL(projectId, null);
                ExternalApp.Log("Starting Project URL: " + url);
                var proc = new System.Diagnostics.Process();
                // Shell execution lets a URL given as FileName open in the system's default
                // handler rather than being run as a program.
                proc.StartInfo.UseShellExecute = true;
                proc.StartInfo.FileName = url;
                proc.Start();
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                ExternalApp.Log("Exception on Project/Model Lookup: " + faultEx.Message, faultEx);
                TaskDialog.Show("Get Project/Model Lookup", faultEx.Message);
            }
            catch (ApplicationException ae)
            {
                TaskDialog.Show("Get Project Homepage", ae.Message);
            }
            catch (Exception x)
            {
                Sytatra.Services.CustomerErrorReport.ApplicationName = "Clarity Addin";
                Sytatra.Services.CustomerErrorReport.ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                var err = new Sytatra.Services.CustomerErrorReport(x, System.Reflection.Assembly.GetExecutingAssembly()) { AdditionalInfo = "Server: " + CoreController.GetLastHost() };

                new Sytatra.Services.WinForms.CustomerErrorReportForm(err).ShowDialog();
                return Result.Failed;
            }
            // Also reached after the fault and ApplicationException handlers, so those cases
            // report Succeeded to Revit.
            return Result.Succeeded;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Enabled only when there is an open document and a last-used host.
            if (applicationData.ActiveUIDocument == null) return false;
            if (string.IsNullOrEmpty(CoreController.GetLastHost())) return false;
            return true;
        }

    }
}
