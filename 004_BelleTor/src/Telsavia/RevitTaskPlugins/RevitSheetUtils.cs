using System;
using System.Collections.Generic;

namespace Telsavia.RevitTaskPlugins
{
    internal static class RevitSheetUtils
    {
        /// <summary>
        /// Stops at the first sheet that fails, so only one sheet is ever logged; an empty list
        /// returns true.
        /// </summary>
        internal static bool AreAllParametersNumeric(IList<Autodesk.Revit.DB.View> views, string parmName, Action<string> log)
        {
            //detect that the Sheet order Number parm is a number(could be a sting right now)::
            bool goodToGo = true;
            foreach (var view in views)
            {
                bool isOk = isANumberValueForSheetOrder(view, parmName);
                if (!isOk)
                {
                    goodToGo = false;
                    log($"NOTE: The Sheet order parameter: {parmName} is not a number for sheet: {view.Name}");
                    break;
                }
            }

            return goodToGo;
        }

        internal static bool isANumberValueForSheetOrder(Autodesk.Revit.DB.View v, string parmName)
        {
            var p = v.LookupParameter(parmName);
            if (p is null)
                return false;
            double valueD = 0;
            // AsString gives null for a numeric storage type, and TryParse returns false on null,
            // so a parameter stored as a number counts as not numeric here.
            string valueS = p.AsString();  //this is a little dicey but it is what we want in this case:
            var isNumber = double.TryParse(valueS, out valueD);
            return isNumber;
        }
    }
}
