/*
 * Runs the FFE check for rooms. After obtaining or creating the document's SpaceController, it
 * stops unless the controller reports the Rooms category as set up. It then shows a modal FFE form
 * centred on the drawing area. On OK, a results window receives that form's Rooms and Result along
 * with the form itself, and is shown modeless with Revit's main window as owner. Missing settings
 * or a missing room mapping are reported in a message dialog; other failures go to the error
 * report.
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
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FFECommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                UIApplication uiApp = commandData.Application;

                SpaceController spaceControl = SpaceController.GetFromCache(doc);
                if (spaceControl == null)
                {
                    try
                    {
                        // Blocking on Result wraps any failure in an AggregateException, which is
                        // unwrapped below.
                        spaceControl = getSpaceController(doc).Result;
                    }
                    catch (System.AggregateException ex)
                    {
                        ex.RephraseExceptionIfPossible();
                        // Only settings errors are unwrapped so that their text reaches the
                        // message dialog; other failures keep their wrapper and go to the error
                        // report.
                        if (ex.InnerException is ApplicationException) throw ex.InnerException;
                        throw;
                    }

                    // Registration happens only on success, so a failed creation is retried on the
                    // next run.
                    SpaceController.RegisterController(doc, spaceControl);
                }

                // Get the main window extents
                Autodesk.Revit.DB.Rectangle mainWndRect = uiApp.MainWindowExtents;
                if (uiApp.DrawingAreaExtents != null)
                    mainWndRect = uiApp.DrawingAreaExtents;
                // This is the centre of the drawing area: left 100 and right 1900 give 1000.
                int screenWidth = (mainWndRect.Left + mainWndRect.Right) / 2;
                int screenHeight = (mainWndRect.Top + mainWndRect.Bottom) / 2;

                // This check runs on every call, even with a cached controller, so a missing room
                // mapping always stops the command here with a message.
                if (!spaceControl.IsCategorySetup(BuiltInCategory.OST_Rooms))
                {
                    throw new ApplicationException("The Setup of Room Parameter Mapping is not complete. Please add at least one mapping to Rooms in the setup?");
                }

                //Show Form
                FFEForm form = new(commandData.Application.ActiveUIDocument, spaceControl);
                form.StartPosition = FormStartPosition.Manual;
                form.SetDesktopLocation(screenWidth - form.Width / 2, screenHeight - form.Height / 2);
                // This blocks until the FFE form closes; its Rooms and Result are read only after
                // that.
                DialogResult dialogresult = form.ShowDialog();

                if (dialogresult == DialogResult.OK)
                {
                    FFEResultForm resultsForm = new(commandData.Application.ActiveUIDocument,
                        spaceControl, form.Rooms, form.Result, form);
                    resultsForm.StartPosition = FormStartPosition.Manual;
                    resultsForm.SetDesktopLocation(screenWidth - form.Width / 2, screenHeight - form.Height / 2);
                    WindowHandle revitMainWindow = new WindowHandle(WindowHandle.GetMainWindowHandle());
                    // The results window is modeless, so Execute returns Succeeded while it
                    // remains open over Revit.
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
        /// The command is enabled only with an open document, a non-empty last host, and an active
        /// graphical view that has the area boundary line style parameter.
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
        /// Missing settings or a missing project id throw before any await, and the exception is
        /// carried in the returned task.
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
            // ConfigureAwait(false) keeps the continuation off Revit's thread, which is blocked in
            // Result while waiting for this task.
            return await Task.Run(() => SpaceController.CreateAsync(connection.Host, connection.UseSSL, connection.Auth, settings)).ConfigureAwait(false);
        }
    }
}
