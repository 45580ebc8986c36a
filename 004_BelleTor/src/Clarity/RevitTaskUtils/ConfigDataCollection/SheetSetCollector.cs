/*
 * Reports every view/sheet set element in the Revit document as a configuration entry whose extra
 * text holds the number of views it contains. A failure reading one set's views is logged and
 * recorded as -1, so a single bad set does not stop collection of the others.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils.ConfigDataCollection.Models;

namespace Clarity.RevitTaskUtils.ConfigDataCollection
{
    internal class SheetSetCollector : ConfigCollectorBase, IConfigDataProvider
    {
        internal SheetSetCollector(Autodesk.Revit.ApplicationServices.Application app,
            Document doc,
            string name,
            Action<string, bool> logF)
            : base(app, doc, name, logF)
        {
        }

        #region IDataCollector

        /// <summary>
        /// Reachable only through an IConfigDataProvider reference because it is implemented
        /// explicitly.
        /// </summary>
        IList<ConfigDataModel> IConfigDataProvider.Get()
        {
            var allViewSheetSets = new List<ConfigDataModel>();

            FilteredElementCollector topLevelCollector = new FilteredElementCollector(_doc);
            topLevelCollector.OfClass(typeof(ViewSheetSet));

            var results = topLevelCollector.ToElements();
            if (results == null)
            {
                return allViewSheetSets;
            }

            foreach (Element e in results)
            {
                // -1 is the sentinel for an unknown view count, kept when the element is not a
                // ViewSheetSet, its Views is null, or reading Views throws; a set holding 12 views
                // gives OtherInfo "12".
                int views = -1;
                if (e is ViewSheetSet j && j != null)
                {
                    try
                    {
                        if (j.Views != null)
                        {
                            views = j.Views.Size;
                        }
                    }
                    catch (Exception ex)
                    {
                        //! Exception Autodesk.Revit.Exceptions.ArgumentNullException: Value cannot be null.
                        //Parameter name: schemaName
                        //   at Autodesk.Revit.DB.Element.GetStringProperty(String propertyName, String schemaName)
                        //   at Autodesk.Revit.DB.ViewSheetSet.get_Views()
                        log($"NOTE: error when trying to get views of view/sheet set: {e.Name} {ex.GetType().Name}: {ex.Message}");
                        views = -1;
                    }
                }

                // Every element gets an entry, including ones whose count stayed -1.
                allViewSheetSets.Add(new ConfigDataModel
                {
                    Name = e.Name,
                    OtherInfo = views.ToString(),
                    Type = "SheetSet"
                });
            }
            log($"Found {allViewSheetSets.Count} sheet sets in {_name}");
            return allViewSheetSets;
        }

        #endregion IDataCollector
    }
}
