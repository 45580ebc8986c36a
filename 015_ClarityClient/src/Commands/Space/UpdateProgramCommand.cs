using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using ClarityClient.UI.Space;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ClarityClient.Commands.Space
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command; the form must
    /// open its own before it edits the model.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration( RegenerationOption.Manual )]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class UpdateProgramCommand : IExternalCommand, IExternalCommandAvailability
    {
        //These variables are a hack to get the method to give the bounds for the WinForm (there is not a way to get the formal class from the UpdateModel function
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;

                UIApplication uiApp = commandData.Application;
                // Locate Clarity server
                SpaceController spaceControl = SpaceController.GetFromCache(doc);
                if(spaceControl == null)
                {
                    // Blocking on the result is possible because the server lookup runs on a pool
                    // thread and does not resume on the Revit UI thread. A fault arrives unwrapped
                    // and goes to the matching catch.
                    spaceControl = getSpaceController(doc).GetAwaiter().GetResult();
                    SpaceController.RegisterController(doc, spaceControl);
                }

                // Calculate bounds
                Rectangle mainWindow = uiApp.MainWindowExtents;
                if (uiApp.DrawingAreaExtents != null)
                {
                    mainWindow = uiApp.DrawingAreaExtents;
                }
                // Centre of the drawing area, falling back to the main window when no drawing area
                // is reported. For example, Top 0 and Bottom 600 give 300.
                int cornerX = (mainWindow.Left + mainWindow.Right) / 2;
                int cornerY = (mainWindow.Top + mainWindow.Bottom) / 2;

                var table = new UpdateProgramFromRevitForm(commandData.Application.ActiveUIDocument, spaceControl);
                // Manual start position is required, or the form ignores the location set below.
                table.StartPosition = FormStartPosition.Manual;
                // Offsetting by half the form size centres the form on that point. A 400-wide form
                // at cornerX 500 starts at 300.
                table.SetDesktopLocation(cornerX - table.Width / 2, cornerY - table.Height / 2);
                // Modal, so the command returns only after the form closes.
                table.ShowDialog();

                return Result.Succeeded;
            }
            catch (ApplicationException ape)
            {
                TaskDialog.Show("Space Programming", ape.Message);
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER(@"Space Create Masses Command",ex);
            }
            return Result.Failed;
        }


        /// <summary>
        /// Automatically called by Revit to determine if this command is available
        /// </summary>
        /// <param name="applicationData"></param>
        /// <param name="selectedCategories"></param>
        /// <returns></returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            //Determine if we might be able to connect to Clarity.
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(CoreController.GetLastHost()))
            {
                return false;
            }

            //Check if we are in a valid View for placing space tags
            if (applicationData.ActiveUIDocument.ActiveGraphicalView == null)
            {
                return false;
            }

            if (applicationData.ActiveUIDocument.ActiveGraphicalView.get_Parameter(BuiltInParameter.ROOM_PHASE) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Throws ApplicationException when settings are missing or no project is linked, so the
        /// user is pointed to the setup command.
        /// </summary>
        private async Task<SpaceController> getSpaceController(Document doc)
        {
            var settingsController = new SpaceSettingsController();
            var spaceSettings = settingsController.ReadSettingsFromModel(doc);
            if (spaceSettings == null)
            {
                throw new ApplicationException("Please run the setup command to configure your settings for Clarity Space Planning");
            }
            else if (String.IsNullOrEmpty(spaceSettings.ProjectExternalId))
            {
                throw new ApplicationException("Please run the setup command to choose an apprporiate Clarity project to link to?");
            }

            // Locate Clarity server
            Objects.ConnectionInfo connectionInfo = Controller.GetConnectionInfo();

            return await Task.Run(() => SpaceController.CreateAsync(connectionInfo.Host, connectionInfo.UseSSL, connectionInfo.Auth, spaceSettings)).ConfigureAwait(false);
        }
    }
}
