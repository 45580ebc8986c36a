/*
 * Ribbon command that opens the server connection dialog modally, centred on Revit's drawing area
 * or, failing that, its main window. It is available on every screen, including with no document
 * open, and logs the assembly version the first time it runs in the session.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using ClarityClient.UI;
using System.Windows.Forms;
using Autodesk.RevitServer.Enterprise.Common.ClientServer.Proxy;

namespace ClarityClient
{
    [TransactionAttribute(TransactionMode.ReadOnly)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class ConnectCommand : IExternalCommand, IExternalCommandAvailability
    {
        #region Class Level Variables
        /// <summary>
        /// Static, so the version is logged once per loaded add-in rather than once per command
        /// object.
        /// </summary>
        private static bool _FirstTime = true;
        #endregion

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (_FirstTime)
            {
                _FirstTime = false;
                ExternalApp.Log("Clarity Version: " + this.GetType().Assembly.GetName().Version.ToString());
            }
            
            var controller = new Controller(commandData.Application);
            var application = commandData.Application;
            var accelerator = ProxyProvider.Instance;
            //Get the window extents for positioning
            var windowLocation = application.MainWindowExtents;
            if (application.DrawingAreaExtents != null)
            {
                windowLocation = application.DrawingAreaExtents;
            }

            // Midpoint of the extents; the dialog's corner sits half its size up and left of it,
            // so a 400-wide form at midX 700 lands at x 500.
            var midX = (windowLocation.Left + windowLocation.Right) / 2;
            var midY = (windowLocation.Top + windowLocation.Bottom) / 2;

            //Display the ConnectToServer dialog at center of application
            var connectToServerForm = new ConnectToServer(controller);
            connectToServerForm.StartPosition = FormStartPosition.Manual;
            connectToServerForm.SetDesktopLocation(midX - connectToServerForm.Width / 2, midY - connectToServerForm.Height / 2);
            // ShowDialog blocks until the dialog closes, and Succeeded is returned however it was
            // closed.
            connectToServerForm.ShowDialog();
            
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// No document check is made, since Execute itself never touches ActiveUIDocument.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            //Allow connect/disconnect from any screen
            return true;
        }
    }
}
