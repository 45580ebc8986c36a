/*
 * Opens the space control window for masses. It first switches the document's temporary mass
 * display to show mass forms and floors, then obtains or creates the cached SpaceController. On
 * every run it refreshes the program from the server and rescans actuals through the active UI
 * document, writing the scan's messages to Revit's journal. Only after that is the CreateElements
 * form built for the Mass category and shown modeless, owned by Revit's main window, so the
 * command returns while the window stays open.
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
using static System.Windows.Forms.ListView;

namespace ClarityClient.Commands.Space
{
    /// <summary>
    /// This Command opens the Space Control Form and allows the user to add or remive spaces in the model, sync rooms etc
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SpaceCommand : IExternalCommand, IExternalCommandAvailability
    {

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                UIApplication uiApp = commandData.Application;
                
                //Show mass form and floors
                doc.MassDisplayTemporaryOverride = MassDisplayTemporaryOverrideType.ShowMassFormAndFloors;

                SpaceController spaceControl = SpaceController.GetFromCache(doc);
                if (spaceControl == null)
                {
                    try
                    {
                        // Model settings are read on Revit's thread; blocking here is safe because
                        // the server work runs on the thread pool.
                        spaceControl = getSpaceController(doc).Result;
                    }
                    catch (System.AggregateException ex)
                    {
                        ex.RephraseExceptionIfPossible();
                        // Settings errors are rethrown unwrapped so that the outer catch shows
                        // their message; anything else goes to the error report.
                        if (ex.InnerException is ApplicationException) throw ex.InnerException;
                        throw;
                    }

                    // Registration happens only after successful creation, so later space commands
                    // on this document reuse this controller.
                    SpaceController.RegisterController(doc, spaceControl);
                }

                // This runs on every call, even with a cached controller, and Wait blocks Revit
                // until the refresh ends. A failure arrives as an AggregateException that is not
                // unwrapped, so even an ApplicationException raised inside it goes to the error
                // report.
                Task.Run(async () => await spaceControl.RefreshProgramFromAPI()).Wait();
                // Each message from the rescan is written to the Revit journal as a comment, and
                // the false argument leaves out the timestamp.
                spaceControl.RescanActuals(uiApp.ActiveUIDocument, 
                    msg => { uiApp.Application.WriteJournalComment(msg, false); });

                // Get the main window extents
                Rectangle mainWndRect = uiApp.MainWindowExtents;
                if(uiApp.DrawingAreaExtents != null)
                    mainWndRect = uiApp.DrawingAreaExtents;
                int screenWidth = (mainWndRect.Left + mainWndRect.Right) / 2;
                // These are centre coordinates: top 50 and bottom 1050 give 550, and the form is
                // offset by half its size from there.
                int screenHeight = (mainWndRect.Top + mainWndRect.Bottom) / 2;

                //Show Form
                CreateElements form = new (spaceControl, commandData.Application.ActiveUIDocument, BuiltInCategory.OST_Mass);
                form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                form.SetDesktopLocation(screenWidth - form.Width / 2, screenHeight - form.Height / 2);

                WindowHandle revitMainWindow = new WindowHandle(WindowHandle.GetMainWindowHandle());
                // The form is modeless with Revit's main window as owner, so Execute returns
                // Succeeded while the form stays open.
                form.Show(revitMainWindow);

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
        /// Both settings checks throw before any await, so their exceptions travel in the returned
        /// task to the caller's catch.
        /// </summary>
        private async Task<SpaceController> getSpaceController(Document doc)
        {
            SpaceSettingsController settingsControl = new SpaceSettingsController();
            SpaceSettings settings = settingsControl.ReadSettingsFromModel(doc);
            if (settings == null)
            {
                throw new ApplicationException("Please run the setup command to configure your settings for Clarity Space Planning");
            }
            if(string.IsNullOrEmpty(settings.ProjectExternalId))
            {
                throw new ApplicationException("Please run the setup command to choose an apprporiate Clarity project to link to?");
            }
            ConnectionInfo connection = Controller.GetConnectionInfo();
            // ConfigureAwait(false) lets the continuation run on the thread pool while Revit's
            // thread is blocked in Result.
            return await Task.Run(() => SpaceController.CreateAsync(connection.Host, connection.UseSSL, connection.Auth, settings )).ConfigureAwait(false);
        }
    }
}
