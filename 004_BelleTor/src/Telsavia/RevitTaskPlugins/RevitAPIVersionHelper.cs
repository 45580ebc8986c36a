using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Linq;

namespace Telsavia.RevitTaskPlugins
{
    internal static class RevitAPIVersionHelper
    {
        //RELEASES: When ever possible this will mimic behavior from a pre-21 build for releases to a new version of Revit
        //This prevents something from working in one version (a bit difficult to test) and then NOT the opposite way....

        //NOTE: We are NOT using the element 'HostedElement' property yet because it is not available in 2020 yet.
        //Switching to it will also generate compiler warnings BECAUSE we have to suppress the optional value in 2020...
        internal static Element GetHostedElement(AreaLoad areaLoad)
        {
            // Not hosted gives null, so callers must check for null.
            if (areaLoad.IsHosted)
                return areaLoad.Document.GetElement(areaLoad.HostElementId);
            return null;
        }


#pragma warning disable CS0618 //1.2.2 plugin modification
        //We should monitor what happens....Autodesk removes after they think a deprecated method has enough time 
        //has left in 2019 but not 2020
        internal static Element GetHostedElement(LineLoad lineLoad)
        {
            // The CS0618 suppression around this method keeps the deprecation warning for these
            // members quiet.
            if (lineLoad.IsHosted)
                return lineLoad.Document.GetElement(lineLoad.HostElementId);
            return null;
        }
#pragma warning restore CS0618  //1.2.2 plugin modification

        /// <summary>
        /// Returns the data type from GetDataType as an object, not a string, despite the name.
        /// </summary>
        internal static object GetParameterTypeAsString(GlobalParameter gp)
        {
            return gp.GetDefinition().GetDataType();
        }

        internal static object GetParameterTypeAsString(Parameter gp)
        {
            return gp.Definition.GetDataType();
        }
    }
}
