/*
 * Revit external command for space programming setup whose Execute reports success without
 * changing the document, while its availability check has Revit enable it only when a document is
 * open and a last-used host is recorded.
 */
using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.UI;
using ClarityClient.Helpers;
using ClarityClient.Services.Space;

namespace ClarityClient.CommandsSpace
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SpaceSetupCommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // The dialog text joins the exception's type name and message, so the user sees
                // which kind of failure occurred, and Revit then receives Failed.
                TaskDialog.Show("Space Programming Setup Error", "Unexpected Exception: " + ex.GetType().Name + ": " + ex.Message);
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
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }

            // A null or empty last host disables the command, since no server to connect to is
            // known.
            if (String.IsNullOrEmpty(CoreController.GetLastHost()))
            {
                return false;
            }

            return true;
        }
    }
}
