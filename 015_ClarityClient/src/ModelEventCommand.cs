/*
 * Reports a user-entered model event for the active Revit model to a server's REST endpoint.
 * Execute picks a host, resolves the model id and looks up its project. It collects the event
 * type, detail and date in a modal form, then posts them as JSON with the current user's token.
 * Each outcome is shown in a task dialog, and every path other than success or a cancelled form
 * returns Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Objects;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.ServiceModel;

namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class ModelEventCommand : IExternalCommand, IExternalCommandAvailability
    {
        [System.Reflection.Obfuscation(Exclude = true)]
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var controller = new Controller(commandData.Application);
            UIApplication uiApp = commandData.Application;
            // Read outside the try block; IsCommandAvailable returns false when there is no active
            // UI document, so Revit keeps the command disabled in that case.
            Document activeDocInModelManager = commandData.Application.ActiveUIDocument.Document;
            try
            {
                // The metrics server from settings wins, and CoreController.GetLastHost is the
                // fallback; with neither set, the command fails.
                var host = ExternalApp.GetClaritySettings().DefaultServerForMetrics;
                if (string.IsNullOrEmpty(host))
                    host = CoreController.GetLastHost();
                if (string.IsNullOrEmpty(host))
                {
                    ExternalApp.Log("There is no Clarity Server setup to report model event to.");
                    TaskDialog.Show("Unable to report to Clarity", "There is no Clarity Server setup to a report model event.");
                    return Result.Failed;
                }
                var settings = ExternalApp.GetClaritySettings();
                var scheme = "";
                var modelId = controller.GetModelId(activeDocInModelManager, out scheme);
                // A second character of ':' marks a drive letter, as in "C:\Jobs\A.rvt". The id is
                // swapped for what Controller.GetUNCModelId returns, and both values are logged.
                if (!string.IsNullOrEmpty(modelId) && modelId.Substring(1, 1) == ":")
                {
                    ExternalApp.Log("ModelId appears to have a drive letter: " + modelId);
                    modelId = Controller.GetUNCModelId(modelId);
                    ExternalApp.Log("Updated to: " + modelId);
                }

                // An empty id means the model can't be tied to a central file, so nothing is sent.
                if (string.IsNullOrEmpty(modelId))
                {
                    TaskDialog.Show("Unable to report to Clarity", "because this model is un-saved, detached, or otherwise unable to identify its central file, we are unable to send the event information to Clarity.");
                    return Result.Failed;
                }
                var projectId = controller.GetModelProject(modelId, host);
                var form = new ClarityClient.UI.ModelEventForm(projectId);
                // Any result other than OK ends the command as Cancelled before the server is
                // contacted.
                if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return Result.Cancelled;
                }
                JObject messageObj = new JObject();
                messageObj["UserName"] = CoreController.GetCurrentUser(host);
                messageObj["MachineName"] = Environment.MachineName;
                messageObj["ModelPath"] = modelId;
                messageObj["EventType"] = form.EventType;
                messageObj["Detail"] = form.Detail;
                messageObj["EventDate"] = form.Date;
                messageObj["ProjectId"] = projectId;
                var httpClient = new System.Net.Http.HttpClient();
                System.Net.Http.HttpRequestMessage req = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, "http" + (controller.IsSSL(host) ? "s" : "") + "://" + host + "/CentralServerWebServices/REST/ModelEvents");
                req.Content = new System.Net.Http.StringContent(messageObj.ToString());
                req.Headers.Add("Authorization", CoreController.GetCurrentToken(host));
                // The send starts asynchronously but is read through Result, so Revit's thread
                // blocks until the response arrives.
                var result = httpClient.SendAsync(req);
                ExternalApp.Log("ModelTime Info Report: " + result.Result.StatusCode.ToString());
                // On a failure status the response body goes to the log, while the user sees only
                // a generic message.
                if (!result.Result.IsSuccessStatusCode)
                {
                    var content = result.Result.Content.ReadAsStringAsync();
                    content.Wait();
                    ExternalApp.Log(content.Result);
                    TaskDialog.Show("Unable to report to Clarity", "The server returned an error when trying to report model event.");
                    return Result.Failed;
                }
                else
                {
                    TaskDialog.Show("VelbeDor Clarity", "Model event successfully reported.");
                    return Result.Succeeded;
                }

            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                // Service faults are logged together with the exception; ApplicationException
                // messages below are only shown.
                ExternalApp.Log("Exception on Report Model Event: " + faultEx.Message, faultEx);
                TaskDialog.Show("Report Model Event", faultEx.Message);
                return Result.Failed;
            }
            catch (ApplicationException ae)
            {
                TaskDialog.Show("Report Model Event", ae.Message);
                return Result.Failed;
            }
            catch (Exception x)
            {
                // Any other exception opens the error-report form, tagged with the add-in name,
                // the assembly version and the last host.
                Sytatra.Services.CustomerErrorReport.ApplicationName = "Clarity Addin";
                Sytatra.Services.CustomerErrorReport.ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                var err = new Sytatra.Services.CustomerErrorReport(x, System.Reflection.Assembly.GetExecutingAssembly()) { AdditionalInfo = "Server: " + CoreController.GetLastHost() };

                new Sytatra.Services.WinForms.CustomerErrorReportForm(err).ShowDialog();
                return Result.Failed;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // A last-used host is required even when a metrics default is configured in settings.
            if (applicationData.ActiveUIDocument == null) return false;
            if (string.IsNullOrEmpty(CoreController.GetLastHost())) return false;
            return true;
        }

    }
}
