/*
 * Ribbon command that finds the active model's identifier, fetches the change requests for it and
 * shows them in a modeless form centred on Revit's drawing area. Failures are split by the catch
 * clauses: service faults are logged and shown, ApplicationException messages are shown as plain
 * notices, and anything else opens an error report form and returns Failed. IsCommandAvailable
 * keeps the command disabled until a document is open and a last host has been recorded.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.ServiceModel;
using Sytatra.Services;
using Sytatra.Services.WinForms;
using Autodesk.RevitServer.Enterprise.Common.ClientServer.Proxy;
using ClarityClient.UI;
using System.Windows.Forms;
namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [TransactionAttribute(TransactionMode.ReadOnly)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class ChangeRequestsCommand : IExternalCommand, IExternalCommandAvailability
    {
        [System.Reflection.Obfuscation(Exclude = true)]
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            var controller = new Controller(commandData.Application);
            var application = commandData.Application;
            var document = commandData.Application.ActiveUIDocument.Document;

            try
            {
                string serverId;
                var modelId = controller.GetModelId(document, out serverId);

                // A ':' as the second character marks a drive-letter path; for example
                // "X:\Models\a.rvt" has ':' at index 1. Such an id is converted to UNC form before
                // the lookup, and a null or empty id skips the conversion.
                if (!string.IsNullOrEmpty(modelId) && modelId.Substring(1, 1) == ":")
                {
                    ExternalApp.Log("ModelId appears to have a drive letter: " + modelId);
                    modelId = Controller.GetUNCModelId(modelId);
                    ExternalApp.Log("Updated to: " + modelId);
                }

                var requests = controller.GetChangeRequests(modelId);

                // An empty result is raised as ApplicationException so the matching catch below
                // shows the text in a TaskDialog rather than the error report form.
                if (requests == null || requests.Count == 0)
                {
                    throw new ApplicationException("There are no Clarity change requests for this model.");
                }

                var windowLocation = application.MainWindowExtents;
                if (application.DrawingAreaExtents != null)
                {
                    windowLocation = application.DrawingAreaExtents;
                }

                // Centre of the chosen rectangle: Left 100 and Right 1300 give midX 700, and a
                // 400-wide form is then placed at x 500.
                var midX = (windowLocation.Left + windowLocation.Right) / 2;
                var midY = (windowLocation.Top + windowLocation.Bottom) / 2;

                var requestsForm = new ChangeRequestsForm(controller, requests);
                requestsForm.StartPosition = FormStartPosition.Manual;
                requestsForm.SetDesktopLocation(midX - requestsForm.Width / 2, midY - requestsForm.Height / 2);

                var handle = new WindowHandle(WindowHandle.GetMainWindowHandle());
                // Showing with the Revit main window as owner keeps the form modeless, so Execute
                // returns Succeeded while it is still open.
                requestsForm.Show(handle);
            }
            catch (FaultException ex)
            {
                ExternalApp.Log("Exception on Change Requests: " + ex.Message, ex);
                TaskDialog.Show("Get Change Requests", ex.Message);
            }
            catch (ApplicationException appx)
            {
                TaskDialog.Show("Get Change Requests", appx.Message);
            }
            catch (Exception ex)
            {

                CustomerErrorReport.ApplicationName = "Clarity Addin";
                CustomerErrorReport.ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                var report = new CustomerErrorReport(ex, System.Reflection.Assembly.GetExecutingAssembly());
                report.AdditionalInfo = "Server: " + CoreController.GetLastHost();

                var form = new CustomerErrorReportForm(report);
                form.ShowDialog();
                return Autodesk.Revit.UI.Result.Failed;
            }

            return Result.Succeeded; 
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Execute reads ActiveUIDocument.Document, so the button is disabled when no document
            // is open.
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }
            // An empty last host means no server has been recorded yet; the error report also uses
            // this value.
            if (string.IsNullOrEmpty(CoreController.GetLastHost()))
                return false;

            return true;
        }
    }
}
