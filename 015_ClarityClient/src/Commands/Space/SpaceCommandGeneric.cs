/*
 * Runs a Revit command that opens a modeless CreateElements form for the OST_GenericModel
 * category. Execute reuses or builds and registers the document's space controller, waits for the
 * program refresh, rescans actuals from the model, and centers the form over the drawing area. Its
 * availability check is looser than the area command's. Any active graphical view qualifies if it
 * carries the area parameter, even an empty one.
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
    public class SpaceCommandGeneric : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var doc = commandData.Application.ActiveUIDocument.Document;
                var uiApp = commandData.Application;

                var spaceControl = SpaceController.GetFromCache(doc);
                // A controller is built and registered only when the cache has none for this
                // document.
                if (spaceControl == null)
                {
                    try
                    {
                        // Blocking on .Result here relies on getSpaceController finishing its work
                        // on a thread-pool thread rather than on the calling thread.
                        spaceControl = getSpaceController(doc).Result;
                    }
                    catch (AggregateException ex)
                    {
                        // Creation runs through .Result, so failures come wrapped in an
                        // AggregateException. A setup message is rethrown as is; throw rethrows
                        // anything else after the helper sees it.
                        ExceptionHelper.RephraseExceptionIfPossible(ex);
                        if (ex.InnerException is ApplicationException) throw ex.InnerException;
                        throw;
                    }
                    SpaceController.RegisterController(doc, spaceControl);
                }

                // refresh area data
                Task.Run(async () => await spaceControl.RefreshProgramFromAPI()).Wait();

                // update actuals from model
                spaceControl.RescanActuals(uiApp.ActiveUIDocument, msg => uiApp.Application.WriteJournalComment(msg, throwException: false));

                // center window
                Rectangle uiRect = uiApp.MainWindowExtents;
                // The reported drawing area takes priority over the main window extents for
                // centering.
                if (uiApp.DrawingAreaExtents != null)
                    uiRect = uiApp.DrawingAreaExtents;

                int centerX = (uiRect.Left + uiRect.Right) / 2;
                // Integer division drops any half pixel: Top 0 with Bottom 900 or 901 both give
                // centerY 450.
                int centerY = (uiRect.Top + uiRect.Bottom) / 2;

                // The form gets the controller first and BuiltInCategory.OST_GenericModel as its
                // category argument, unlike the area and room forms, which take the document
                // first.
                var form = new CreateElements(spaceControl, commandData.Application.ActiveUIDocument, BuiltInCategory.OST_GenericModel);
                form.StartPosition = FormStartPosition.Manual;
                form.SetDesktopLocation(centerX - form.Width / 2, centerY - form.Height / 2);

                var revithWindow = new UI.WindowHandle(UI.WindowHandle.GetMainWindowHandle());
                // The modeless form stays over the Revit main window after Execute has already
                // returned Succeeded.
                form.Show(revithWindow);
                return Result.Succeeded;
            }
            catch (ApplicationException appEx)
            {
                MessageBox.Show(appEx.Message);
                return Result.Failed;
            }
            catch (Exception ex)
            {
                // Unexpected errors go to CERHelper under this command's name and end in the
                // Failed return below.
                CERHelper.ShowCER("Space Create Generics", ex);
            }
            return Result.Failed;
        }
        /// <summary>
        /// The checks are an active document, a stored last host, an active graphical view, and the
        /// area parameter present on that view. View type is not checked.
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
            // Only the parameter's presence counts; its value is never read here.
            if (shareParameterElement == null)
                return false;

            return true;
        }
        /// <summary>
        /// Throws ApplicationException when no settings are stored or the project id is empty,
        /// before the connection info is fetched.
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
