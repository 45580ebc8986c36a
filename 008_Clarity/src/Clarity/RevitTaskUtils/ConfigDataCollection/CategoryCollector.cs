/*
 * Lists the document's categories as ConfigData entries of type "Category". It keeps only
 * categories whose built-in value is not -1 and that are visible in the UI, and stores the enum
 * name in OtherInfo. An exception stops the scan but keeps the entries gathered so far, and the
 * final count is logged either way.
 */
using Clarity.RevitTaskUtils.ConfigDataCollection.Models;
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Clarity.RevitTaskUtils.ConfigDataCollection {
    internal class CategoryCollector : BaseCollector, IConfigCollector {
        internal CategoryCollector(Application app, Document doc, string name,  Action<string, bool> logF ) : base(app, doc, name, logF) {
        }
        IList<ConfigData> IConfigCollector.Get() {
            IList<Models.ConfigData> cdList = new List<ConfigData>();
            try {
                CategoryNameMap categoriesNameMap = _doc.Settings.Categories;
                foreach (Category c in categoriesNameMap) {
                    // Skip the ones that can't be accessed,  or that don't have a categoryId
                    string categoryId = "";
                    // Categories whose BuiltInCategory, cast to long, equals -1 are skipped
                    // without a log entry.
                    if ((long)c.BuiltInCategory != -1) {
                        categoryId = c.BuiltInCategory.ToString();
                        if (c.IsVisibleInUI) {
                            cdList.Add(new ConfigData {
                                Name = c.Name,
                                OtherInfo = categoryId,
                                Type = "Category"
                            });
                        }
                    }
                }
            }
            catch (Exception e) {
                // Catching here means a failure partway through returns a partial list instead of
                // throwing to the caller.
                log("Encountered an exception while trying to retrieve categories: " + e.GetType().Name +": "+ e.Message);
            }
            log($"Found {cdList.Count} Categories in {_name}");
            return cdList;
        }
    }
}
