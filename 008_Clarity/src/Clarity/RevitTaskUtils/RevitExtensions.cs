using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Clarity.RevitTaskUtils {

    /// <summary>
    /// Revit Document Object Extensions
    /// </summary>
    public static class BasicFileInfoExtension {
        /// <summary>
        /// Revit Format renamed to SavedInVersion
        /// Ported from BasicFileInfoExtension.SavedInVersion
        /// </summary>
        /// <param name="bfi"></param>
        /// <returns></returns>
        public static string SavedInVersion(this BasicFileInfo bfi) {
            return bfi.Format;
        }
    }

    public static class ViewExtension {
        /// <summary>
        /// Revit API View doesn't have the view name. This extension returns it.
        /// BEWARE that it's the document that contains the view which has the name.
        /// </summary>
        public static string ViewName(this View v, Document d) {
            // The view's name is read from the element the document holds for that id; a view from
            // another document yields no element here.
            var vElem = d.GetElement(v.Id);
            if (vElem != null) {
                return vElem.Name;
            }
            // Returns an empty string rather than null when the document has no element with that
            // id.
            return "";
        }
    }

    public static class RevitExtensions {
        /// <summary>
        /// Ids come out in the ViewSet's enumeration order; an empty set gives an empty list.
        /// </summary>
        public static ICollection<ElementId> ToElementIds(this ViewSet vs) {
            var ids = new List<ElementId>();
            foreach (View v in vs) {
                ids.Add(v.Id);
            }
            return ids;
        }

        public static IList<View> ToList(this ViewSet vs) {
            var list = new List<View>();
            foreach (View i in vs) {
                list.Add(i);
            }
            return list;
        }
    }

    public static class ElementIdExtentions {
        public static bool IsCategory(this ElementId elementId, BuiltInCategory cat) {
            // Compares the raw id value against the enum's numeric value, so this only holds for
            // ids of built-in categories.
            return elementId.Value == ((long)cat);
        }

        public static bool IsNotCategory(this ElementId elementId, BuiltInCategory cat) {
            return elementId.Value != ((long)cat);
        }

        public static long AsLong(this ElementId elementId) {
            return elementId.Value;
        }

        /// <summary>
        /// Casts without checking; an id that is not a built-in category gives an enum value with
        /// no named member.
        /// </summary>
        public static BuiltInCategory AsBuiltInCategory(this ElementId elementId) {
            return (BuiltInCategory)elementId.Value;
        }
    }
}
