using Autodesk.Revit.DB;

namespace ClarityClient.Helpers
{
    /// <summary>
    /// Methods to replace the deprecated Int ElementId methods and so provide dyanmic code base regardless of Revit version X2020 and greater
    /// </summary>
    internal static class ElementIdExtensions
    {
        //NOTE for Revit 2024 ElementId.Value is a Int64 in place of Int32
        public static long AsLong(this ElementId elemId)
        {
            // Value is a 64-bit id, so this returns it without narrowing.
            return elemId.Value;
        }

        /// <summary>
        /// Replacement for deprecated ElementId.IntValue() == (int)builtInCategory
        /// </summary>
        public static bool IsCategory(this ElementId elemId, BuiltInCategory bic)
        {
            // Built-in categories are stored as negative ids, so casting the enum to long compares
            // like with like.
            return elemId.Value == (long)bic;
        }

        /// <summary>True when the id is that of the built-in category.</summary>
        public static bool IsBuiltInCategory(this ElementId elemId, BuiltInCategory bic)
        {
            return elemId != null && elemId.Value == (long)bic;
        }
    }
}
