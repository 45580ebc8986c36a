/*
 * Ribbon command that checks for a newer client release through one shared UpdateHandler. When the
 * user accepts, it flags the add-in through ExternalApp.SetTryUpdate. Because the handler is
 * static, UpdateConfirmed persists, so a later run after acceptance only reports that an update is
 * already requested. Any exception opens an error report form carrying the current Revit Server
 * accelerator and returns Failed.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.Windows.Forms;
using Sytatra.Services;
using Sytatra.Services.WinForms;
using System.ServiceModel;
using ClarityAPI;
using Autodesk.RevitServer.Enterprise.Common.ClientServer.Proxy;

namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [TransactionAttribute(TransactionMode.ReadOnly)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class CheckUpdateCommand : IExternalCommand
    {
        /// <summary>
        /// Static, so the confirmation state survives between runs of the command in the same Revit
        /// session.
        /// </summary>
        private static UpdateHandler _UpdaterSettings = new UpdateHandler();
        
        [System.Reflection.Obfuscation(Exclude = true)]
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                if (_UpdaterSettings.UpdateConfirmed)
                {
                    TaskDialog.Show("Update", "An update has already been requested. It will happen after the Revit shutdown?");
                    return Autodesk.Revit.UI.Result.Succeeded;
                }

                if (_UpdaterSettings.CheckForAvailableUpdates())
                {
                    _UpdaterSettings.PromptForUpdate();

                    // UpdateConfirmed is read again after the prompt, and only when it is now true
                    // is the update flag set on ExternalApp.
                    if (_UpdaterSettings.UpdateConfirmed)
                    {
                        ExternalApp.SetTryUpdate();
                    }
                }
                else
                {
                    // When no update is found, the command still returns Succeeded after this
                    // notice.
                    TaskDialog.Show("Update Clarity Client", "No updates are available for " + _UpdaterSettings.ApplicationName);
                }

                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception ex)
            {
                CustomerErrorReport.ApplicationName = "Clarity Addin";
                CustomerErrorReport.ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                var report = new CustomerErrorReport(ex, System.Reflection.Assembly.GetExecutingAssembly());
                report.AdditionalInfo = "Accelerator: " + commandData.Application.Application.CurrentRevitServerAccelerator;

                var form = new CustomerErrorReportForm(report);
                form.ShowDialog();
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
    }
}
