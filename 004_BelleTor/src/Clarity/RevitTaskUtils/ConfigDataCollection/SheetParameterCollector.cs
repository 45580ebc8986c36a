/*
 * Lists the parameter names found on a single sheet in the Revit document as configuration
 * entries. Only the first ViewSheet the collector returns is inspected, so parameters present only
 * on other sheets are not reported.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils.ConfigDataCollection.Models;

namespace Clarity.RevitTaskUtils.ConfigDataCollection
{
    internal class SheetParameterCollector : ConfigCollectorBase, IConfigDataProvider
    {
        internal SheetParameterCollector(Autodesk.Revit.ApplicationServices.Application app,
            Document doc,
            string name,
            Action<string, bool> logF)
            : base(app, doc, name, logF)
        {
        }
        #region IDataCollector

        /// <summary>
        /// Explicit interface implementation, so this is reachable only through an
        /// IConfigDataProvider reference.
        /// </summary>
        IList<ConfigDataModel> IConfigDataProvider.Get()
        {
            var allSheetParameters = new List<ConfigDataModel>();
            Element firstElement = new FilteredElementCollector(_doc).OfClass(typeof(ViewSheet)).FirstElement();
            // No sheets, or a sheet without parameters, yields an empty list and skips the count
            // log.
            if (firstElement == null || firstElement.Parameters == null || firstElement.Parameters.Size == 0)
            {
                return allSheetParameters;
            }
            foreach (Parameter item in firstElement.Parameters)
            {
                allSheetParameters.Add(new ConfigDataModel
                {
                    Name = item.Definition.Name,
                    OtherInfo = string.Empty,
                    Type = "SheetParameter",
                });
            }
            log($"Found {allSheetParameters.Count} sheet parameters in {_name}");
            return allSheetParameters;
        }

        #endregion IDataCollector
    }
}
