/*
 * Runs a Revit command that checks every actual room has an external id and then runs a two-step
 * FFE sync. Execute switches the mass display, finds or builds the document's controller,
 * refreshes the program and applies UpdateActualsFromWeb. It stops with Cancelled if any actual
 * room still lacks an external id. Otherwise a modal SyncFFEFormConfig collects options, and only
 * an OK result opens a modal SyncFFE with the chosen other model.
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
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;


namespace ClarityClient.Commands.Space
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SyncFFECommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var doc = commandData.Application.ActiveUIDocument.Document;
                var uiApp = commandData.Application;
                
                // Set before the controller lookup, so the override is already applied even if a
                // later step throws.
                doc.MassDisplayTemporaryOverride = MassDisplayTemporaryOverrideType.ShowMassFormAndFloors;


                var spaceControl = SpaceController.GetFromCache(doc);
                if (spaceControl == null)
                {
                    try
                    {
                        // create spaceController
                        spaceControl = getSpaceController(doc).Result;
                    }
                    catch (AggregateException ex)
                    {
                        // Creation through .Result wraps errors in an AggregateException; a setup
                        // message is rethrown as is, anything else unchanged after the helper call.
                        ExceptionHelper.RephraseExceptionIfPossible(ex);
                        // Unwrapping passes the setup prompt on as itself, so it reaches the
                        // TaskDialog handler rather than CERHelper.
                        if (ex.InnerException is ApplicationException) throw ex.InnerException;
                        throw;
                    }    
                    SpaceController.RegisterController(doc, spaceControl);
                }
                
                // center window
                Rectangle uiRect = uiApp.MainWindowExtents;
                if (uiApp.DrawingAreaExtents != null)
                    uiRect = uiApp.DrawingAreaExtents;

                // This midpoint positions only the config form; for a drawing area from Left 0 to
                // Right 1280, centerX is 640.
                int centerX = (uiRect.Left + uiRect.Right) / 2;
                int centerY = (uiRect.Top + uiRect.Bottom) / 2;

                // refresh area data
                Task.Run(async () => await spaceControl.RefreshProgramFromAPI()).Wait();
                // Unlike the other commands, actuals come from UpdateActualsFromWeb after the
                // refresh rather than from a model rescan, and the external-id check below sees
                // that result.
                spaceControl.UpdateActualsFromWeb(uiApp.ActiveUIDocument, msg => uiApp.Application.WriteJournalComment(msg, throwException: false));

                // Flattens the actual rooms of all actual requirements and looks for any with a
                // null or empty ExternalId. With no rooms at all the check passes, and three rooms
                // with one empty id end the command.
                if (spaceControl.Program.ActualRequirements.SelectMany(r => r.ActualRooms).Where(r => string.IsNullOrEmpty(r.ExternalId)).Any())
                {
                    TaskDialog.Show("Space Programming", "Some rooms still need to be synchronized. Please run Sync Spaces first.");
                    // Cancelled is returned here, distinct from the Failed used by the error
                    // handlers.
                    return Result.Cancelled;
                }

                var configForm = new SyncFFEFormConfig(commandData.Application.ActiveUIDocument, spaceControl);
                configForm.StartPosition = FormStartPosition.Manual;
                configForm.SetDesktopLocation(centerX - configForm.Width / 2, centerY - configForm.Height / 2);

                // Any result other than OK skips the FFE form, yet the command still returns
                // Succeeded.
                if (configForm.ShowDialog() == DialogResult.OK)
                {
                    // OtherModel is read from the config form after it has closed and passed on to
                    // SyncFFE.
                    var form = new SyncFFE(commandData.Application.ActiveUIDocument, spaceControl, configForm.OtherModel);
                    form.ShowDialog();
                }
                return Result.Succeeded;
            }
            catch (ApplicationException appEx)
            {
                TaskDialog.Show("Space Programming", appEx.Message);
                return Result.Failed;
            }
            catch (Exception ex)
            {
                // Other exceptions go to CERHelper with this command's name and then fall through
                // to Failed.
                CERHelper.ShowCER("Space Programming Sync FFE Command", ex);
            }
            return Result.Failed;
        }

        /// <summary>
        /// Enabled for any active graphical view carrying the area parameter, given an open
        /// document and a stored last host.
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
        /// Builds a controller for the project in the stored settings. Missing settings or an empty
        /// project id throw inside the returned task before connection info is read.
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
