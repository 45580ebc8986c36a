/*
 * Lists the user-created worksets of the Revit document as configuration entries, storing each
 * workset's id as text in OtherInfo.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils.ConfigDataCollection.Models;

namespace Clarity.RevitTaskUtils.ConfigDataCollection
{
    internal class WorksetCollector : ConfigCollectorBase, IConfigDataProvider
    {
        internal WorksetCollector(Autodesk.Revit.ApplicationServices.Application app,
            Document doc,
            string name,
            Action<string, bool> logF)
            : base(app, doc, name, logF)
        {
        }

        #region IDataCollector

        /// <summary>
        /// Implemented explicitly, so callable only via IConfigDataProvider; with no matching
        /// worksets it returns an empty list after logging a count of 0.
        /// </summary>
        IList<ConfigDataModel> IConfigDataProvider.Get()
        {
            var userWorksets = new List<ConfigDataModel>();

            FilteredWorksetCollector collector = new FilteredWorksetCollector(_doc);
            // Limits results to user worksets, so family, view and standard worksets that Revit
            // creates itself are not reported.
            collector.OfKind(WorksetKind.UserWorkset);

            foreach (Workset w in collector.ToWorksets())
            {
                userWorksets.Add(new ConfigDataModel
                {
                    Name = w.Name,
                    OtherInfo = w.Id.ToString(),
                    Type = "Workset"
                });
            }
            log($"Found {userWorksets.Count} worksets in {_name}");
            return userWorksets;
        }

        #endregion IDataCollector
    }
}
