/*
 * Opens the settings form modally from a Revit command, mapping OK to Succeeded and any other
 * close to Cancelled, while unexpected exceptions open the error-report form.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using Autodesk.Revit.DB;
using ClarityClient.UI;
using System.Reflection;

namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class SettingsCommand : IExternalCommand
    {
        [System.Reflection.Obfuscation(Exclude = true)]
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var form = new SettingsForm();
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    return Result.Succeeded;
                return Result.Cancelled;
            }
            catch (Exception x)
            {
                // The add-in name and assembly version are set on the report type before the
                // report is built.
                Sytatra.Services.CustomerErrorReport.ApplicationName = "Clarity Addin";
                Sytatra.Services.CustomerErrorReport.ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The report's extra info is the session's Revit Server accelerator, not a server
                // host.
                var err = new Sytatra.Services.CustomerErrorReport(x, System.Reflection.Assembly.GetExecutingAssembly()) { AdditionalInfo = "Accelerator: " + commandData.Application.Application.CurrentRevitServerAccelerator };

                new Sytatra.Services.WinForms.CustomerErrorReportForm(err).ShowDialog();
                return Result.Failed;
            }
        }

    }
}
