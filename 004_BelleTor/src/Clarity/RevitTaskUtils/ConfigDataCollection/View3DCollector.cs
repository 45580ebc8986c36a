/*
 * Collects the names of 3D views in the Revit document, leaving out view templates, as
 * configuration entries tagged View3D.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils.ConfigDataCollection.Models;

namespace Clarity.RevitTaskUtils.ConfigDataCollection
{
    internal class View3DCollector : ConfigCollectorBase, IConfigDataProvider
    {
        internal View3DCollector(Autodesk.Revit.ApplicationServices.Application app,
            Document doc,
            string name,
            Action<string, bool> logF)
            : base(app, doc, name, logF)
        {
        }

        #region IDataCollector

        IList<ConfigDataModel> IConfigDataProvider.Get()
        {
            var threeDViews = new List<ConfigDataModel>();

            FilteredElementCollector topLevelCollector = new FilteredElementCollector(_doc);
            topLevelCollector.OfClass(typeof(View3D));

            var results = topLevelCollector.ToElements();
            if (results == null)
            {
                return threeDViews;
            }

            foreach (Element e in results)
            {
                // Keeps anything that is not a View3D or is a non-template View3D; since the
                // collector is filtered to View3D, in practice this drops only templates.
                if (!(e is View3D j) || !j.IsTemplate)
                {
                    // OtherInfo is not set here, so it keeps the empty string from the
                    // ConfigDataModel constructor.
                    threeDViews.Add(new ConfigDataModel
                    {
                        Name = e.Name,
                        Type = "View3D"
                    });
                }
            }
            log($"Found {threeDViews.Count} 3D Views in {_name}");
            return threeDViews;
        }

        #endregion IDataCollector
    }
}
