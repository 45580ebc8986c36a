/*
 * Runs a Revit command that opens a modeless CreateRoomsForm for the active document. Execute
 * finds or builds the document's space controller, waits for the program refresh and rescans
 * actuals. It then places the form centered over the drawing area, owned by the Revit main window.
 * Availability requires a plan-type view carrying the parameter named by
 * SpaceSettings._UnplacedRoomsGuidParameterGuid. getSpaceController requires stored settings with
 * a project id before it connects.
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
    public class SpaceCommandRooms : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var doc = commandData.Application.ActiveUIDocument.Document;
                var uiApp = commandData.Application;

                var spaceControl = SpaceController.GetFromCache(doc);
                // A null from the cache means this document has no controller yet, so only this
                // branch reads settings and makes a connection.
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
                        if (ex.InnerException is ApplicationException) throw ex.InnerException;
                        throw;
                    }
                    // Registration runs only after a successful build; a failure above skips it.
                    SpaceController.RegisterController(doc, spaceControl);
                }

                // refresh area data
                Task.Run(async () => await spaceControl.RefreshProgramFromAPI()).Wait();

                // update actuals from model
                spaceControl.RescanActuals(uiApp.ActiveUIDocument, msg => uiApp.Application.WriteJournalComment(msg, throwException: false));

                // center window
                Rectangle uiRect = uiApp.MainWindowExtents;
                // A reported drawing area replaces the main window as the centering rectangle.
                if (uiApp.DrawingAreaExtents != null)
                    uiRect = uiApp.DrawingAreaExtents;

                // For example, a drawing area from Left 200 to Right 1601 gives centerX 900,
                // because integer division discards the remainder.
                int centerX = (uiRect.Left + uiRect.Right) / 2;
                int centerY = (uiRect.Top + uiRect.Bottom) / 2;

                var form = new CreateRoomsForm(commandData.Application.ActiveUIDocument, spaceControl);
                form.StartPosition = FormStartPosition.Manual;
                // Setting the start position to Manual first makes WinForms use this location
                // instead of its own.
                form.SetDesktopLocation(centerX - form.Width / 2, centerY - form.Height / 2);
                var revithWindow = new UI.WindowHandle(UI.WindowHandle.GetMainWindowHandle());
                // The form is modeless, so it outlives Execute, which reports Succeeded as soon as
                // the form is shown.
                form.Show(revithWindow);
                return Result.Succeeded;
            }
            catch (ApplicationException appEx)
            {
                // ApplicationException messages, such as the setup prompts from
                // getSpaceController, are shown and the command ends as Failed.
                MessageBox.Show(appEx.Message);
                return Result.Failed;
            }
            catch (Exception ex)
            {
                // Other exceptions go to CERHelper with this command's name, then fall through to
                // Failed.
                CERHelper.ShowCER("Space Create Unplaced Rooms command", ex);
            }
            return Result.Failed;
        }
        /// <summary>
        /// Returns false at the first failed check: no active document, no last host, no active
        /// graphical view, a view that is not a floor, engineering, area or ceiling plan, or no
        /// unplaced-rooms parameter on the view.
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

            var shareParameterElement = view.get_Parameter(SpaceSettings._UnplacedRoomsGuidParameterGuid);
            // The parameter only has to be present; unlike the area command, its value is not
            // read.
            if (shareParameterElement == null)
                return false;

            return true;
        }

        /// <summary>
        /// The two setup checks run before the first await. Because the method is async, their
        /// exceptions still come back inside the returned task.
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
