/*
 * Opens the convert-to-rooms dialog for the active document. It reuses the document's cached
 * SpaceController, or builds one from the model's space settings and the stored connection and
 * registers it. It then shows a modal form, centred on the drawing area, that receives the UI
 * document and the controller. The command reports Succeeded whenever the form closes, whatever
 * the user chose there. Settings errors appear as a message dialog, and other exceptions go to the
 * error report.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers;
using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using ClarityClient.Objects;
using ClarityClient.Objects.Space;
using ClarityClient.UI.Space;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace ClarityClient.Commands.Space
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ConvertToRoomsCommand : IExternalCommand, IExternalCommandAvailability
    {

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                UIApplication uiApp = commandData.Application;

                // The controller cache is shared per document with the other space commands, so
                // only the first command run for a document creates it.
                SpaceController spaceControl = SpaceController.GetFromCache(doc);
                if (spaceControl == null)
                {
                    // The awaiter rethrows the original exception, so settings errors reach the
                    // message dialog rather than the error report.
                    spaceControl = getSpaceController(doc).GetAwaiter().GetResult();
                    // Registration happens only after creation returns, so a failure leaves no
                    // cache entry and the next run retries.
                    SpaceController.RegisterController(doc, spaceControl);
                }
                // Rectangle here resolves to Autodesk.Revit.DB.Rectangle, the only type of that
                // name this file imports.
                Rectangle mainWndRect = uiApp.MainWindowExtents;
                if (uiApp.DrawingAreaExtents != null)
                    mainWndRect = uiApp.DrawingAreaExtents;
                // These are centre coordinates: top 50 and bottom 1050 give a y centre of 550.
                int screenWidth = (mainWndRect.Left + mainWndRect.Right) / 2;
                int screenHeight = (mainWndRect.Top + mainWndRect.Bottom) / 2;

                //Show Form
                ConvertToRoomsForm form = new(commandData.Application.ActiveUIDocument, spaceControl);
                form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                form.SetDesktopLocation(screenWidth - form.Width / 2, screenHeight - form.Height / 2);
                // The dialog's result is not read.
                form.ShowDialog();

                return Result.Succeeded;
            }
            catch (ApplicationException ex)
            {
                TaskDialog.Show("Space Programming", ex.Message);
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER("Space Convert to Rooms Command", ex);
            }
            return Result.Failed;
        }

        /// <summary>
        /// The command is enabled only with an open document, a non-empty last host, and an active
        /// graphical view that has the area boundary line style parameter.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null) { return false; }
            if (string.IsNullOrEmpty(CoreController.GetLastHost())) { return false; }
            View v = applicationData.ActiveUIDocument.ActiveGraphicalView;
            if (v == null) { return false; }
            Parameter areaBoundaryParam = v.get_Parameter(BuiltInParameter.AREA_BOUNDARY_LINE_STYLE_FORPLAN);
            if (areaBoundaryParam == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The settings checks run before any await, so a missing setup fails inside the returned
        /// task without contacting the server.
        /// </summary>
        private async Task<SpaceController> getSpaceController(Document doc)
        {
            SpaceSettingsController settingsControl = new SpaceSettingsController();
            SpaceSettings settings = settingsControl.ReadSettingsFromModel(doc);
            if (settings == null)
            {
                throw new ApplicationException("Please run the setup command to configure your settings for Clarity Space Planning");
            }
            if (string.IsNullOrEmpty(settings.ProjectExternalId))
            {
                throw new ApplicationException("Please run the setup command to choose an apprporiate Clarity project to link to?");
            }
            ConnectionInfo connection = Controller.GetConnectionInfo();
            // ConfigureAwait(false) lets the continuation finish on the thread pool while Revit's
            // thread waits in GetResult.
            return await Task.Run(() => SpaceController.CreateAsync(connection.Host, connection.UseSSL, connection.Auth, settings)).ConfigureAwait(false);
        }

    }
}
