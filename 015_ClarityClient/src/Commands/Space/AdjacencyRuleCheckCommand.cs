/*
 * Runs an adjacency rule check as a Revit external command. It reuses the document's cached
 * SpaceController, or builds one from the model's space settings and the stored connection and
 * caches it. It then shows a modal check dialog centred on Revit's drawing area. If that dialog
 * returns OK, its RuleCheckResults go to a results window that stays open, owned by Revit's main
 * window, after the command returns. Settings problems raised as ApplicationException reach the
 * user as a message dialog, other failures go to the error report, and both return Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers;
using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using ClarityClient.Objects;
using ClarityClient.Objects.Space;
using ClarityClient.UI;
using ClarityClient.UI.Space;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ClarityClient.Commands.Space
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so any model
    /// change must happen in transactions started by the forms or controllers.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AdjacencyRuleCheckCommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                UIApplication uiApp = commandData.Application;

                // The cache is keyed by document and is shared by all the space commands, so
                // settings are read and the controller created only on the first command run for a
                // document.
                SpaceController spaceControl = SpaceController.GetFromCache(doc);
                if (spaceControl == null)
                {
                    try
                    {
                        // The settings are read on Revit's UI thread and the async creation runs
                        // on the thread pool, so blocking on Result cannot deadlock; any failure
                        // arrives wrapped in an AggregateException.
                        spaceControl = getSpaceController(doc).Result;
                    }
                    catch (System.AggregateException ex)
                    {
                        ex.RephraseExceptionIfPossible();
                        // Only an ApplicationException is unwrapped and rethrown, so its message
                        // reaches the outer message dialog; anything else stays wrapped and falls
                        // through to the error report.
                        if (ex.InnerException is ApplicationException) throw ex.InnerException;
                        throw;
                    }

                    // Registration happens only after creation succeeds, so a failed creation
                    // leaves the cache empty and the next run tries again.
                    SpaceController.RegisterController(doc, spaceControl);
                }

                // Get the main window extents
                Autodesk.Revit.DB.Rectangle mainWndRect = uiApp.MainWindowExtents;
                // Revit's drawing area is used when it is reported; otherwise the whole main
                // window is used.
                if(uiApp.DrawingAreaExtents != null)
                    mainWndRect = uiApp.DrawingAreaExtents;
                // These are centre coordinates, not sizes: with left 100 and right 1900, the x
                // centre is 1000.
                int screenWidth = (mainWndRect.Left + mainWndRect.Right) / 2;
                int screenHeight = (mainWndRect.Top + mainWndRect.Bottom) / 2;

                //Show Form
                AdjacencyRuleCheckForm form = new(commandData.Application.ActiveUIDocument, spaceControl);
                form.StartPosition = FormStartPosition.Manual;
                // Subtracting half the form size centres it, so a 400-pixel-wide form at centre
                // 1000 is placed at x 800.
                form.SetDesktopLocation(screenWidth - form.Width / 2, screenHeight - form.Height / 2);
                // This blocks until the user closes the dialog, and RuleCheckResults is read from
                // it only afterwards.
                DialogResult dialogresult = form.ShowDialog();

                if (dialogresult == DialogResult.OK)
                {
                    AdjacencyRuleResultsForm resultsForm = new(form.RuleCheckResults, commandData.Application.ActiveUIDocument, spaceControl);
                    resultsForm.StartPosition = FormStartPosition.Manual;
                    resultsForm.SetDesktopLocation(screenWidth - form.Width / 2, screenHeight - form.Height / 2);
                    WindowHandle revitMainWindow = new WindowHandle(WindowHandle.GetMainWindowHandle());
                    // Show is used rather than ShowDialog, so the command returns Succeeded while
                    // the results window stays open above Revit.
                    resultsForm.Show(revitMainWindow);
                }

                return Result.Succeeded;
            }
            catch (ApplicationException ex)
            {
                TaskDialog.Show("Space Programming", ex.Message);
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER("Space Create Masses Command", ex);
            }
            return Result.Failed;
        }

        /// <summary>
        /// The command is enabled only when there is an open document, CoreController has a
        /// non-empty last host, and the active graphical view has the area boundary line style
        /// parameter; the selected categories are ignored.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null) { return false; }
            if (string.IsNullOrEmpty(CoreController.GetLastHost())) { return false; }
            Autodesk.Revit.DB.View v = applicationData.ActiveUIDocument.ActiveGraphicalView;
            if (v == null) { return false; }
            Parameter areaBoundaryParam = v.get_Parameter(BuiltInParameter.AREA_BOUNDARY_LINE_STYLE_FORPLAN);
            if (areaBoundaryParam == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both settings checks run synchronously on the calling thread before any await, so their
        /// exceptions are stored in the returned task and come out when the caller waits on it.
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
            // ConfigureAwait(false) keeps the continuation off Revit's context, which matters
            // because the caller blocks that thread while waiting for this task.
            return await Task.Run(() => SpaceController.CreateAsync(connection.Host, connection.UseSSL, connection.Auth, settings)).ConfigureAwait(false);
        }
    }
}
