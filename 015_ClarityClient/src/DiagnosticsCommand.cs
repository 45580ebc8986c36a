/*
 * Ribbon command that shows the diagnostics form modally for the current Revit session and returns
 * Succeeded once it closes. Any exception from building or showing the form opens an error report
 * form, with the current Revit Server accelerator attached, and returns Failed.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using ClarityClient.UI;
using Sytatra.Services;
using Sytatra.Services.WinForms;
using System.Windows.Forms;

namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [TransactionAttribute(TransactionMode.ReadOnly)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class DiagnosticsCommand : IExternalCommand
    {
        [System.Reflection.Obfuscation(Exclude = true)]
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                var diag = new DiagnosticsForm(commandData.Application);

                // Modal, so Execute only returns after the user closes the form.
                diag.ShowDialog();

                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Name and version are static on the report class and are set before each report
                // is built.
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
