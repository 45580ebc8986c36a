/*
 * Opens the actual-versus-planned report for the active Revit document as a modeless window
 * centred over the drawing area and owned by Revit's main window. The SpaceController it needs is
 * taken from a per-document cache, or built from the space settings stored in the model plus the
 * connection info and then cached. Setup problems come back as ApplicationException and are shown
 * as a plain message; other errors go to CERHelper. IsCommandAvailable enables the command only
 * for an active document with a recorded host and an active graphical view.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers;
using ClarityClient.Controllers.Space;
using ClarityClient.Enums;
using ClarityClient.Helpers;
using ClarityClient.Objects;
using ClarityClient.UI;
using ClarityClient.UI.Space;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Window = System.Windows.Window;

namespace ClarityClient.Commands.Space
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ActualsReportsCommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc;
            try
            {
                doc = commandData.Application.ActiveUIDocument.Document;
                var application = commandData.Application;

                // Once a controller is registered, later runs on the same document skip both the
                // settings read and the server call.
                var controller = SpaceController.GetFromCache(doc);
                if (controller == null)
                {
                    // The controller is built once per document and cached. The settings are read
                    // on the Revit thread and only the server work runs on the thread pool, so
                    // blocking on the result cannot deadlock on a captured context.
                    controller = getSpaceController(doc).GetAwaiter().GetResult();
                    SpaceController.RegisterController(doc, controller);
                }

                var mwRect = application.MainWindowExtents;
                // When the drawing area extents are available they are used, so the window centres
                // over the view area rather than over the whole main window.
                if (application.DrawingAreaExtents != null)
                    mwRect = application.DrawingAreaExtents;

                // Midpoint of the rectangle, e.g. Left 0 and Right 1920 give X 960.
                int X = (mwRect.Left + mwRect.Right) / 2;
                int Y = (mwRect.Top + mwRect.Bottom) / 2;

                var form = new ActualVsPlannedReport(commandData.Application.ActiveUIDocument, controller);
                form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                // Subtracting half the form's size puts its centre on (X, Y); a width of 800 at X
                // 960 gives a left edge of 560.
                form.SetDesktopLocation(X - ((System.Windows.Forms.Control)form).Width / 2, Y - ((System.Windows.Forms.Control)form).Height / 2);

                var handle = new WindowHandle(WindowHandle.GetMainWindowHandle());
                // Passing Revit's main window as owner keeps the report above Revit while the
                // command returns at once.
                form.Show(handle);
                return Result.Succeeded;
            }
            catch (ApplicationException ex)
            {
                // GetResult rethrows the original exception rather than an AggregateException, so
                // the setup messages thrown by getSpaceController arrive here and are shown
                // unchanged.
                TaskDialog.Show("Space Programming", ex.Message);
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER("Space Create Masses Command", ex);
            }
            return Result.Failed;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;

            // An empty last host means no server has been recorded yet, so the command stays
            // disabled.
            if (string.IsNullOrEmpty(CoreController.GetLastHost()))
                return false;

            if (applicationData.ActiveUIDocument.ActiveGraphicalView == null)
                return false;

            // The command also needs the active view to expose a VIEW_DESCRIPTION parameter; views
            // without it disable the command.
            if (applicationData.ActiveUIDocument.ActiveGraphicalView.get_Parameter(BuiltInParameter.VIEW_DESCRIPTION) == null)
                return false;

            return true;
        }

        private async Task<SpaceController> getSpaceController(Document doc)
        {
            var controller = new SpaceSettingsController();
            // A null result means nothing is stored in the model yet.
            var settings = controller.ReadSettingsFromModel(doc);
            if (settings == null)
                throw new ApplicationException("Please run the setup command to configure your settings for Clarity Space Planning");
            if (string.IsNullOrEmpty(settings.ProjectExternalId))
                throw new ApplicationException("Please run the setup command to choose an apprporiate Clarity project to link to?");

            var connInfo = Controller.GetConnectionInfo();
            // Only the server-side creation runs on the thread pool; the settings and connection
            // info are gathered on the calling thread first.
            return await Task.Run(() => SpaceController.CreateAsync(connInfo.Host, connInfo.UseSSL, connInfo.Auth, settings)).ConfigureAwait(continueOnCapturedContext: false);
        }

    }
}
