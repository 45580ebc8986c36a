/*
 * Runs a Revit command that opens a modeless CreateAreaForm for the active document. Execute
 * reuses the document's cached space controller or builds one from the settings stored in the
 * model and registers it. It then waits for RefreshProgramFromAPI, rescans actuals from the model,
 * and shows the form centered over the drawing area. IsCommandAvailable enables the command only
 * in plan views whose SpaceSettings._AreaGuidParameterGuid parameter holds a value.
 * getSpaceController refuses to build a controller until the model has settings with a project id.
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


namespace ClarityClient.Commands.Space
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SpaceCommandAreas : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var doc = commandData.Application.ActiveUIDocument.Document;
                var uiApp = commandData.Application;

                // A controller found in the cache is reused as is, so reading settings and
                // creating a connection happen only when this returns null.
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
                        // The controller is built through .Result, so any failure arrives wrapped
                        // in an AggregateException. It is passed to the helper; a setup message is
                        // rethrown as is, anything else by the bare throw with its stack intact.
                        ExceptionHelper.RephraseExceptionIfPossible(ex);
                        if (ex.InnerException is ApplicationException) throw ex.InnerException;
                        throw;
                    }
                    // Only a newly built controller is registered; a failed build throws above, so
                    // nothing is registered.
                    SpaceController.RegisterController(doc, spaceControl);
                }

                // refresh area data
                Task.Run(async () => await spaceControl.RefreshProgramFromAPI()).Wait();

                // update actuals from model
                spaceControl.RescanActuals(uiApp.ActiveUIDocument, msg => uiApp.Application.WriteJournalComment(msg, throwException: false));

                // center window
                Rectangle uiRect = uiApp.MainWindowExtents;
                // When Revit reports a drawing area it replaces the main window as the rectangle
                // to center on.
                if (uiApp.DrawingAreaExtents != null)
                    uiRect = uiApp.DrawingAreaExtents;

                // Integer midpoint of the chosen rectangle: Left 100 and Right 1900 give centerX
                // 1000, and Top 50 and Bottom 1050 give centerY 550.
                int centerX = (uiRect.Left + uiRect.Right) / 2;
                int centerY = (uiRect.Top + uiRect.Bottom) / 2;

                var form = new CreateAreaForm(commandData.Application.ActiveUIDocument, spaceControl);
                form.StartPosition = FormStartPosition.Manual;
                // Subtracting half the form size puts the form's center on that midpoint, so a 600
                // by 400 form centered at (1000, 550) gets its top-left corner at (700, 350).
                form.SetDesktopLocation(centerX - form.Width / 2, centerY - form.Height / 2);

                var revithWindow = new UI.WindowHandle(UI.WindowHandle.GetMainWindowHandle());
                // Show with an owner opens the form modeless and owned by the Revit main window,
                // so Execute returns Succeeded while the form stays open.
                form.Show(revithWindow);
                return Result.Succeeded;
            }
            catch (ApplicationException appEx)
            {
                // The setup messages from getSpaceController, unwrapped above, end up here and are
                // shown as plain text.
                MessageBox.Show(appEx.Message);
                return Result.Failed;
            }
            catch (Exception ex)
            {
                // Any other failure goes to CERHelper with the command name, and execution falls
                // through to the Failed return below.
                CERHelper.ShowCER("Space Create Areas Command", ex);
            }
            return Result.Failed;
        }
        /// <summary>
        /// Returns false at the first unmet condition: an active document, a non-empty last host,
        /// an active graphical view, a floor, engineering, area or ceiling plan, and a non-empty
        /// area parameter value.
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
            if (view.ViewType != ViewType.FloorPlan &&
                view.ViewType != ViewType.EngineeringPlan &&
                view.ViewType != ViewType.AreaPlan &&
                view.ViewType != ViewType.CeilingPlan)
                return false;

            var shareParameterElement = view.get_Parameter(SpaceSettings._AreaGuidParameterGuid);
            // Here a parameter that is present but empty also disables the command, not only a
            // missing one.
            if (shareParameterElement == null || string.IsNullOrEmpty(shareParameterElement.AsString()))
                return false;

            return true;
        }

        /// <summary>
        /// Settings are checked before any connection info is read, so a model without settings or
        /// a project id fails with an ApplicationException inside the returned task.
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
            // CreateAsync runs on a thread-pool thread, and ConfigureAwait(false) keeps the
            // continuation off the caller's context, so the .Result wait in Execute does not hold
            // the thread the continuation needs.
            return await Task.Run(() => SpaceController.CreateAsync(connectionInfo.Host, connectionInfo.UseSSL, connectionInfo.Auth, spaceSettings)).ConfigureAwait(false);
        }
    }
}
