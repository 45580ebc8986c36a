using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Net.NetworkInformation;
using ClarityClient.Objects;
using ClarityClient.Objects.Space;
using ClarityClient.Services.Space;
using Newtonsoft.Json;
using Autodesk.Revit.DB.Events;
using Microsoft.Win32;
using Autodesk.Revit.UI.Selection;

namespace ClarityClient.Commands.Space
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command; any model change
    /// made during the update must open its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration( RegenerationOption.Manual )]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class UpdateModelFromProgramCommand : IExternalCommand, IExternalCommandAvailability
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
                    // The settings are read on the Revit thread; the server lookup runs on a pool
                    // thread, and ConfigureAwait(false) keeps it from resuming on the Revit UI
                    // thread, so blocking on the result here does not deadlock. GetResult rethrows
                    // a fault unwrapped, so an ApplicationException reaches its own catch rather
                    // than the general one.
                    spaceControl = getSpaceController(doc).GetAwaiter().GetResult();
                    // The controller is cached per document, so settings and server lookup run
                    // only on the first use for that model.
                    SpaceController.RegisterController(doc, spaceControl);
                }

                // Calculate bounds
                Rectangle mainWindow = uiApp.MainWindowExtents;
                if (uiApp.DrawingAreaExtents != null)
                {
                    mainWindow = uiApp.DrawingAreaExtents;
                }

                // Centre of the drawing area, e.g. Left 100 and Right 900 give 500. These values
                // are not used further in this command.
                int cornerX = (mainWindow.Left + mainWindow.Right) / 2;
                int cornerY = (mainWindow.Top + mainWindow.Bottom) / 2;
                // The program must be fetched from the server before the model is updated from it,
                // or the update would apply stale program data.
                Task.Run(async () => await spaceControl.RefreshProgramFromAPI() ).Wait();
                spaceControl.UpdateModelToWeb(commandData.Application.ActiveUIDocument);
                MessageBox.Show("Updated Model.");

                return Result.Succeeded;
            }
            catch (ApplicationException ape)
            {
                // ApplicationException carries a user-facing setup message, so it is shown plainly
                // instead of as an error report.
                TaskDialog.Show("Space Programming", ape.Message);
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER(@"Space Update Model Command", ex);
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

            // Only views with a phase parameter can hold spaces, so other graphical views disable
            // the command.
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
            ConnectionInfo connectionInfo = Controller.GetConnectionInfo();

            return await Task.Run(() => SpaceController.CreateAsync(connectionInfo.Host, connectionInfo.UseSSL, connectionInfo.Auth, spaceSettings)).ConfigureAwait(false);
        }
    }
}
