/*
 * Runs a Revit command that applies the space program to the active model through UpdateModelToWeb
 * and then shows a modal sync form. Execute switches the mass display, finds or builds the
 * document's controller, rescans actuals, refreshes the program and runs the update. A failure in
 * that update is written to the journal and passed to SpaceSyncForm as a false flag instead of
 * ending the command. Availability needs only an active graphical view that carries the area
 * parameter.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using ClarityClient.Objects.Space;
using ClarityClient.UI.Space;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;


namespace ClarityClient.Commands.Space
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SyncCommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var doc = commandData.Application.ActiveUIDocument.Document;
                var uiApp = commandData.Application;

                // The override is set before any other work, so it is already applied even if a
                // later step throws.
                doc.MassDisplayTemporaryOverride = MassDisplayTemporaryOverrideType.ShowMassFormAndFloors;


                var spaceControl = SpaceController.GetFromCache(doc);
                if (spaceControl == null)
                {
                    // create spaceController
                    spaceControl = getSpaceController(doc).GetAwaiter().GetResult();
                    SpaceController.RegisterController(doc, spaceControl);
                }
                // update actuals from model
                spaceControl.RescanActuals(uiApp.ActiveUIDocument, ExternalApp.Log);

                // center window
                Rectangle uiRect = uiApp.MainWindowExtents;
                if (uiApp.DrawingAreaExtents != null)
                    uiRect = uiApp.DrawingAreaExtents;

                int centerX = (uiRect.Left + uiRect.Right) / 2;
                int centerY = (uiRect.Top + uiRect.Bottom) / 2;

                // refresh area data
                Task.Run(async () => await spaceControl.RefreshProgramFromAPI()).Wait();

                // Starts true and becomes false only if UpdateModelToWeb throws. The form opens
                // either way and receives this flag.
                bool firstTimeSyncSuccess = true;
                try
                {
                    spaceControl.UpdateModelToWeb(commandData.Application.ActiveUIDocument);
                }
                catch (Exception ex)
                {
                    // The message and stack trace go to the journal with throwException false, so
                    // a logging problem cannot replace the original failure.
                    commandData.Application.ActiveUIDocument.Document.Application.WriteJournalComment($"Exception while updating model from program: {ex.Message} {Environment.NewLine} {ex.StackTrace}", throwException: false);
                    firstTimeSyncSuccess = false;
                }

                // The form gets the document, the controller, the update outcome and a fixed false
                // as its last argument.
                var form = new SpaceSyncForm(commandData.Application.ActiveUIDocument, spaceControl, firstTimeSyncSuccess, false);
                form.StartPosition = FormStartPosition.Manual;
                form.SetDesktopLocation(centerX - form.Width / 2, centerY - form.Height / 2);
                // The form is modal, so Succeeded is returned only after it closes.
                form.ShowDialog();
                return Result.Succeeded;
            }
            catch (ApplicationException appEx)
            {
                // ApplicationException messages, including the setup prompts, appear in a Revit
                // TaskDialog titled Space Programming.
                TaskDialog.Show("Space Programming", appEx.Message);
                return Result.Failed;
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER("Space Programming Sync Command", ex);
            }
            return Result.Failed;
        }
        /// <summary>
        /// View type is ignored: an active document, a last host, and an active graphical view with
        /// the area parameter are enough.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;
            if (string.IsNullOrEmpty(CoreController.GetLastHost()))
                return false;

            View view = applicationData.ActiveUIDocument.ActiveGraphicalView;
            if (view == null)
                return false;

            var shareParameterElement = view.get_Parameter(SpaceSettings._AreaGuidParameterGuid);
            if (shareParameterElement == null)
                return false;

            return true;
        }

        /// <summary>
        /// Rejects missing settings or an empty project id before reading connection info, then
        /// creates the controller on a thread-pool thread.
        /// </summary>
        private async Task<SpaceController> getSpaceController(Document doc)
        {
            var settingsController = new SpaceSettingsController();
            var spaceSettings = settingsController.ReadSettingsFromModel(doc);
            if (spaceSettings == null)
                throw new ApplicationException("Please run the setup command to configure your settings for Clarity Space Planning");
            if (string.IsNullOrEmpty(spaceSettings.ProjectExternalId))
                throw new ApplicationException("Please run the setup command to choose a Clarity project to connect to");

            var connectionInfo = Controller.GetConnectionInfo();
            return await Task.Run(() => SpaceController.CreateAsync(connectionInfo.Host, connectionInfo.UseSSL, connectionInfo.Auth, spaceSettings)).ConfigureAwait(false);
        }
    }
}
