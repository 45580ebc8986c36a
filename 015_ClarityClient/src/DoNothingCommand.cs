/*
 * Ribbon command that does nothing and is always available, returning Succeeded on every run
 * without reading its command data.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace ClarityClient
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [TransactionAttribute(TransactionMode.ReadOnly)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class DoNothingCommand : IExternalCommand, IExternalCommandAvailability
    {
        [System.Reflection.Obfuscation(Exclude = true)]
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            //Do nothing
            return Autodesk.Revit.UI.Result.Succeeded;
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // No document or connection check is made, so the button stays enabled on every
            // screen.
            return true;
        }
    }
}
