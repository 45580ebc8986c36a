/*
 * Runs a Revit command that opens the space setup dialog for the active document. Execute reads
 * settings from the model. When none are stored it writes a journal note and starts from a new
 * SpaceSettings. It then shows a SpaceSetupForm modally, centered over the drawing area. Unlike
 * the other space commands it neither reads nor builds a cached space controller, so it can run
 * before any settings exist.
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
using System.Windows.Forms;


namespace ClarityClient.Commands.Space
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SpaceSetupCommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // A general Controller bound to the UI application is passed to the form along
                // with the settings controller and the settings.
                var controller = new Controller(commandData.Application);
                var doc = commandData.Application.ActiveUIDocument.Document;
                var uiApp = commandData.Application;

                var settingsController = new SpaceSettingsController();
                var spaceSettings = settingsController.ReadSettingsFromModel(doc);
                // A null read means the model holds no settings yet; a new object lets the form
                // open instead of the command failing.
                if(spaceSettings == null)
                {
                    doc.Application.WriteJournalComment("SpaceProgramming: Creating new settings for this model ", false);
                    spaceSettings = new SpaceSettings();
                }

                // center window
                Rectangle uiRect = uiApp.MainWindowExtents;
                if (uiApp.DrawingAreaExtents != null)
                    uiRect = uiApp.DrawingAreaExtents;

                // Integer midpoint of the drawing area: Left 0 and Right 1920 give centerX 960.
                int centerX = (uiRect.Left + uiRect.Right) / 2;
                int centerY = (uiRect.Top + uiRect.Bottom) / 2;

                var form = new SpaceSetupForm(controller, settingsController, spaceSettings, commandData.Application.ActiveUIDocument, -1);
                form.StartPosition = FormStartPosition.Manual;
                form.SetDesktopLocation(centerX - form.Width / 2, centerY - form.Height / 2);
                // ShowDialog blocks until the dialog closes, so Succeeded is returned only
                // afterwards, whatever the user chose.
                form.ShowDialog();
                return Result.Succeeded;
            }
            catch (ApplicationException appEx)
            {
                MessageBox.Show(appEx.Message);
                return Result.Failed;
            }
            catch (Exception ex)
            {
                // Non-application errors go to CERHelper and end in the Failed return below.
                CERHelper.ShowCER("Space Setup Command", ex);
            }
            return Result.Failed;
        }
        /// <summary>
        /// Enabled by an active document, a stored last host, and an active graphical view carrying
        /// the area parameter. View type is not checked.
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
    }
}
