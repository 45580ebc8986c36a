/*
 * Clears the Revit Server accelerator both for the current session and in the user's environment.
 * After the user confirms a dialog naming the current accelerator, Execute tries the in-session
 * change and always clears the per-version user environment variable. It warns when the in-session
 * change failed, since the change then waits for a restart. IsCommandAvailable offers the command
 * only while an accelerator is set.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using Autodesk.Revit.DB;
using System.Reflection;

namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class RemoveAccelCommand : IExternalCommand, IExternalCommandAvailability
    {

        [System.Reflection.Obfuscation(Exclude = true)]
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
         {
            try
            {
                var au = commandData.Application.Application;
                var accel = au.CurrentRevitServerAccelerator;
                var td = new TaskDialog("Remove Accelerator Setting");
                td.TitleAutoPrefix = false;
                td.MainContent = "This command will remove the current accelerator setting: " + accel + System.Environment.NewLine + "This should be done if you are in the same location as the central host, or if there is no accelerator which is closer to cache files.";
                td.CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel;
                // Cancel leaves both settings untouched.
                if (td.Show() == TaskDialogResult.Cancel) return Result.Cancelled;
                bool didSave = false;
                // A failure to set the accelerator in session is swallowed; didSave then stays
                // false and triggers the warning below.
                try
                {
                    au.CurrentRevitServerAccelerator = string.Empty;
                    didSave = true;
                } catch
                {
                }
                // Runs whether or not the in-session change worked. Passing an empty value removes
                // the user-level variable, whose name is RSACCELERATOR followed by
                // Controller.RevitVersion, e.g. RSACCELERATOR2020 for a value of 2020.
                Environment.SetEnvironmentVariable("RSACCELERATOR" + Controller.RevitVersion, "", EnvironmentVariableTarget.User);
                if (!didSave)
                {
                    new TaskDialog("Issue with accelerator")
                    {
                        MainContent = "The application was unable to make the change in-session. The change will not take effect until Revit is restarted.",
                        MainIcon = TaskDialogIcon.TaskDialogIconWarning
                    }.Show();
                }

                return Result.Succeeded;
            }
            catch (Exception x)
            {
                Sytatra.Services.CustomerErrorReport.ApplicationName = "Clarity Addin";
                Sytatra.Services.CustomerErrorReport.ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The error report records the accelerator as it reads at the time of failure.
                var err = new Sytatra.Services.CustomerErrorReport(x, System.Reflection.Assembly.GetExecutingAssembly()) { AdditionalInfo = "Accelerator: " + commandData.Application.Application.CurrentRevitServerAccelerator};
                
                new Sytatra.Services.WinForms.CustomerErrorReportForm(err).ShowDialog();                
                return Result.Failed;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // With no accelerator configured there is nothing to remove, so the command is
            // unavailable.
            if (string.IsNullOrEmpty(applicationData.Application.CurrentRevitServerAccelerator)) return false;
            return true;
        }
    }
}
