using Autodesk.Revit.DB;

namespace ClarityClient.Helpers
{
    /// <summary>Makes ElementIds from the 64-bit values that the code stores.</summary>
    internal static class ElemIdUtils
    {
        public static ElementId FromLong(long value)
        {
            return new ElementId(value);
        }

        public static ElementId FromCategory(BuiltInCategory bic)
        {
            return new ElementId(bic);
        }
    }
}
