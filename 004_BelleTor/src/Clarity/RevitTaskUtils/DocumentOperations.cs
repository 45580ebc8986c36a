/*
 * Small Revit helpers plus link reporting. Extension methods read a file's saved format, resolve a
 * view's name through a document, flatten a ViewSet into ids or views, and compare element ids
 * with built-in categories through their long value. LinkReporter picks a display path for a
 * linked element and writes a log of a document's file references, its extra external resources
 * and the documents open in the session. Failures there are caught and logged instead of thrown.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.RevitTaskUtils
{
    internal static class BasicFileInfoExtensions
    {
        
        public static string SavedInVersion(this BasicFileInfo bfi)
        {
            return bfi.Format;
        }
    }
    
    internal static class ViewNameHelper
    {
        // It's possible for a View to be renamed, then closed, then later reopened
        // when this happens the safe way to get the View name from the UIDocument
        // is to check the Document's copy of the view
        public static string ViewName(this View v, Document d)
        {
            // Looks the view up by id in the given document; if that document has no such element,
            // the name is an empty string.
            var fromDoc = d.GetElement(v.Id);
            return fromDoc?.Name ?? "";
        }
    }

    internal static class ViewSetExtensions
    {
        public static ICollection<ElementId> ToElementIds(this ViewSet vs)
        {
            var ret = new List<ElementId>();
            // Items are cast to View in the foreach, so the ViewSet must hold only views.
            foreach (View v in vs)
            {
                ret.Add(v.Id);
            }
            return ret;
        }

        public static IList<View> ToList(this ViewSet vs)
        {
            var views = new List<View>();
            foreach (View v in vs)
            {
                views.Add(v);
            }
            return views;
        }
    }

    internal static class ElementIdExtensions
    {
        public static bool IsCategory(this ElementId elementId, BuiltInCategory cat)
        {
            // Compares the id's raw long value with the enum's numeric value, so it matches
            // category ids whose value equals the BuiltInCategory.
            return (elementId.Value == (long)cat);
        }

        public static bool IsNotCategory(this ElementId elementId, BuiltInCategory cat)
        {
            return (elementId.Value != (long)cat);
        }

        public static long AsLong(this ElementId elementId)
        {
            return elementId.Value;
        }

        public static BuiltInCategory AsBuiltInCategory(this ElementId elementId)
        {
            // Casts without checking; an id that is not a built-in category yields an enum value
            // with no named member.
            return (BuiltInCategory)elementId.Value;
        }
    }

    internal static class LinkReporter
    {
        public static string GetLinkPath(Element e)
        {
            try
            {
                // Takes the first reference with a usable path: its in-session path, or else its
                // short display name. For example, an empty in-session path and a display name of
                // "Site" returns "Site".
                foreach (var reference in e.GetExternalResourceReferences())
                {
                    var x = reference.Value.InSessionPath;
                    if (string.IsNullOrEmpty(x))
                    {
                        // A failure to get the display name is ignored so the loop can try the
                        // next reference.
                        try { x = reference.Value.GetResourceShortDisplayName(); }
                        catch { }
                    }
                    if (!string.IsNullOrEmpty(x))
                    {
                        return x;
                    }
                }
                // No references, or none with a path, falls back to the element's own name.
                return e.Name;
            }
            catch (Exception ex)
            {
                // Any other failure is written to the Revit journal, and the element name is
                // returned.
                e.Document.Application.WriteJournalComment($"Unexpected problem attempting to determine linked element name? {e.GetType().Name}:{e.Name}:{e.Id} - Exception: {ex.GetType().Name}:{ex.Message}", false);
                return e.Name;
            }
        }

        internal static void OutputLinkDetails(Document doc, Action<string, bool> logF)
        {
            try
            {
                // only returns links which are loaded (not the unloaded ones)
                // so we cannot use this to get info about unloaded links
                List<RevitLinkType> linkTypes = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();

                // better to get all external resources, and process accordingly
                ICollection<ElementId> externalFileRefIds = ExternalFileUtils.GetAllExternalFileReferences(doc);
                ICollection<ElementId> externalResourceIds = ExternalResourceUtils.GetAllExternalResourceReferences(doc);

                // The no-links message is only informational; processing still goes on to log
                // counts of zero.
                if ((externalFileRefIds == null || externalFileRefIds.Count == 0)
                    && (externalResourceIds == null || externalResourceIds.Count == 0))
                {
                    logF?.Invoke("There are NO links in this document.", false);
                }

                logF?.Invoke($"{externalFileRefIds.Count}" + " normal link(s) in the model.", false);
                int unloaded = 0;
                // Each file reference is logged with its type, path type, status and user-visible
                // path.
                foreach (var x in externalFileRefIds)
                {
                    var reference = ExternalFileUtils.GetExternalFileReference(doc, x);
                    if (reference.ExternalFileReferenceType == ExternalFileReferenceType.RevitLink)
                    {
                        unloaded++;
                    }
                    logF?.Invoke($" Link: {reference.ExternalFileReferenceType.ToString()}: {reference.PathType.ToString()}: {reference.GetLinkedFileStatus()}: {ModelPathUtils.ConvertModelPathToUserVisiblePath(reference.GetPath())}", false);
                }

                logF?.Invoke($"{externalResourceIds.Count}" + " resource link(s) in the model (includes regular links).", false);

                // we're only interested in those we haven't already reported, the "normal" ones
                foreach (var x in externalResourceIds)
                {
                    // Resources that are also file references were already logged above, so only
                    // the rest are detailed here.
                    if (!externalFileRefIds.Contains(x))
                    {
                        var e = doc.GetElement(x);
                        if (e == null)
                        {
                            // An id with no element is logged and skipped rather than treated as
                            // an error.
                            logF?.Invoke($"Odd: Element Resource Id {x} not found?", false);
                        }
                        else
                        {
                            try
                            {
                                foreach (var reference in e.GetExternalResourceReferences())
                                {
                                    var r = reference.Value;
                                    string s = "";
                                    // A version-status failure is recorded as text in the message
                                    // instead of aborting this element.
                                    try { s = r.GetResourceVersionStatus().ToString(); }
                                    catch (Exception ex) { s = $"Error: {ex.Message}"; }
                                    // References whose key GUID equals this fixed value are
                                    // labelled RevitLink; others use the element's type name.
                                    if (reference.Key.Guid == new Guid("5e6433a2-9679-4d1f-943e-c5215f772b8a"))
                                    {
                                        logF?.Invoke($" RevitLink: {r.InSessionPath} Version: {r.Version} Status: {s}", false);
                                    }
                                    else
                                    {
                                        logF?.Invoke($" {e.GetType().Name}: {r.InSessionPath} Version: {r.Version} Status: {s}", false);
                                    }
                                    logF?.Invoke($" Type: {reference.Key.Guid} Server: {reference.Value.ServerId}", false);
                                    // Link types also report whether they are loaded and, when the
                                    // file is missing, add a not-found note.
                                    if (e is RevitLinkType)
                                    {
                                        logF?.Invoke($"  => Loaded: {RevitLinkType.IsLoaded(doc, x)}", false);
                                        if ((e as RevitLinkType).GetLinkedFileStatus() == LinkedFileStatus.NotFound)
                                        {
                                            logF?.Invoke("  => Link Not Found", false);
                                        }
                                    }
                                }
                            }
                            catch (Exception e70)
                            {
                                // A failure on one element logs its name and exception, and then
                                // the loop moves on to the next resource.
                                logF?.Invoke($"Exception retrieving reference status for link: {e.Name}", false);
                                logF?.Invoke($"Exception Info: {e70.GetType().Name}: {e70.Message}", false);
                            }
                        }
                    }
                }

                logF?.Invoke("In-Memory Document(s):", false);
                int j = 0;
                // Lists every document open in the application, numbered from 1, with its title
                // and path.
                foreach (Document d in doc.Application.Documents)
                {
                    j++;
                    logF?.Invoke($" {j}: {d.Title} {d.PathName}", false);
                }
            }
            catch (Exception ex)
            {
                // Only this outer handler passes true as the second logger argument.
                logF?.Invoke($"Exception while trying to document the link(s) in the model.{ex.GetType().Name}: {ex.Message}", true);
            }
        }
        /// <summary>
        /// Pairs a model name with its path type; ToString gives "PathType: Name".
        /// </summary>
        public class MissingModel
        {
            public string Name { get; set; }
            public string PathType { get; set; }

            public override string ToString()
            {
                return PathType + ": " + Name;
            }
        }
    }
}
