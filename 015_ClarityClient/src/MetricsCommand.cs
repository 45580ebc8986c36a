/*
 * Ribbon command that asks which metrics to run, resolves the active model's identifier and opens
 * a modeless results form centred on Revit's drawing area. The options form runs first, so
 * cancelling it returns Cancelled before any model lookup. A missing identifier only triggers a
 * warning when sending to Clarity was requested. Service faults and ApplicationException messages
 * go to a TaskDialog, and any other exception opens an error report form and returns Failed.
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
    public class MetricsCommand : IExternalCommand, IExternalCommandAvailability
    {
        [System.Reflection.Obfuscation(Exclude = true)]
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            var controller = new Controller(commandData.Application);
            var application = commandData.Application;
            var document = commandData.Application.ActiveUIDocument.Document;

            try
            {
                var metricsform = new RunMetricsForm();
                // Any result other than OK, including closing the window, ends the command with
                // Cancelled.
                if (metricsform.ShowDialog() != DialogResult.OK)
                {
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
                string serverId;
                var modelId = controller.GetModelId(document, out serverId);

                // Drive-letter ids such as "X:\Models\a.rvt" (':' at index 1) are converted to UNC
                // form, while null or empty ids skip this step and stay as they are.
                if (!string.IsNullOrEmpty(modelId) && modelId.Substring(1, 1) == ":")
                {
                    ExternalApp.Log("ModelId appears to have a drive letter: " + modelId);
                    modelId = Controller.GetUNCModelId(modelId);
                    ExternalApp.Log("Updated to: " + modelId);
                }

                // This is only a warning: execution continues and the results form still receives
                // the empty modelId together with the SendToClarity choice.
                if (metricsform.SendToClarity && string.IsNullOrEmpty(modelId))
                {
                    TaskDialog.Show("Unable to send back to Clarity", "because this model is un-saved, detached, or otherwise unable to identify its central file, we are unable to send the metric information to Clarity.");
                }

                var windowLocation = application.MainWindowExtents;
                if (application.DrawingAreaExtents != null)
                {
                    windowLocation = application.DrawingAreaExtents;
                }
                var midX = (windowLocation.Left + windowLocation.Right) / 2;
                var midY = (windowLocation.Top + windowLocation.Bottom) / 2;

                // The three choices from the options form are passed straight through, along with
                // the same controller and document used for the model lookup.
                var metricsResults = new MetricsResultsForm(controller, commandData.Application, commandData.Application.ActiveUIDocument.Document, metricsform.SendToClarity, modelId, metricsform.RunPerfMetrics, metricsform.RunModelMetrics);
                metricsResults.StartPosition = FormStartPosition.Manual;
                metricsResults.SetDesktopLocation(midX - metricsResults.Width / 2, midY - metricsResults.Height / 2);

                var handle = new WindowHandle(WindowHandle.GetMainWindowHandle());
                // Modeless with the Revit main window as owner, so Succeeded is returned while the
                // results are still on screen.
                metricsResults.Show(handle);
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
            // Execute reads ActiveUIDocument.Document before its try block, so this check keeps
            // the command from running with no document open.
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }
            // The command stays disabled until a last host has been recorded; the error report
            // also includes this value.
            if (string.IsNullOrEmpty(CoreController.GetLastHost()))
                return false;

            return true;
        }
    }
}
