/*
 * Turns item and version type strings into readable labels and classifies folder paths and MIME
 * types. PrintableFileType strips known prefixes with removeStartString, then maps three type
 * names to labels. The path checks lowercase the path, split it on both slash kinds, and match
 * whole segments only.
 */
using Clarity.SkyScraperApiProxy;
using log4net;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.SkyScraperApiProxy
{
    internal static class BIM360Utils
    {
        internal static string PrintableFileType(string ft)
        {
            // Example: "items:autodesk.bim360:File" becomes "bim360:File", which lowercases to
            // "bim360:file" and returns "BIM360 Uploaded File (bim360:File)". Unknown types come
            // back stripped but unlabelled.
            var rem = removeStartString(ft,new string[] { "items:autodesk.", "versions:autodesk." });
            switch(rem.ToLower()) {
                case "bim360:file":
                    return "BIM360 Uploaded File (" + rem + ")";
                case "bim360:document":
                    return "BIM360 Document (" + rem + ")";
                case "bim360:c4rmodel":
                    return "BIM360 Collaboration for Revit Model (" + rem + ")";
            }
            return rem ?? "";
        }

        internal static bool IsSharedConsumed(string absTarget)
        {
            // Segments must match exactly, so "Project/Shared/a.rvt" is true but
            // "Project/SharedDocs/a.rvt" is false.
            var abs = absTarget.ToLower().Split('\\', '/');
            return abs.Contains("shared") || abs.Contains("consumed");
        }

        internal static bool IsUploadedModel(string type)
        {
            return type == "application/vnd.autodesk.revit";
        }

        internal static bool IsPlans(string absTarget)
        {
            var abs = absTarget.ToLower().Split('\\', '/');
            return abs.Contains("plans");
        }

        internal static string removeStartString(string ft, string[] vs)
        {
            var ret = ft;
            foreach(var str in vs) {
                // Each listed string loses only its first occurrence, wherever it appears.
                // Removals happen in array order on the already shortened text.
                int index = ret.IndexOf(str);
                ret = index < 0 ? ret : ret.Remove(index, str.Length);
            }
            return ret;
        }
    }
}
