/*
 * Maps a target-type string to a BIM360 label, and provides a string comparer that orders nulls
 * first and passes non-null text to LogicalStringNative.StrCmpLogicalW.
 */
using System;

namespace Clarity.TaskPlugInUtility
{
    internal static class Bim360Helper
    {
        public static string BIM360Type(string targetType)
        {
            if (string.IsNullOrEmpty(targetType))
            {
                return "Unknown";
            }

            // The prefix test ignores case, so "bim360docs" gives "BIM360 Docs"; any other
            // non-empty value, whatever it is, gives "BIM360 Team".
            return targetType.ToUpper().StartsWith("BIM360") ? "BIM360 Docs" : "BIM360 Team";
        }
    }

    internal sealed class NaturalStringComparer : System.Collections.Generic.IComparer<string>
    {
        /// <summary>
        /// DataRowSortComparer calls this overload with raw cell values. DBNull.Value is not null,
        /// so it is compared as its ToString() text, which is empty.
        /// </summary>
        public int Compare(object a, object b)
        {
            if (a == null && b == null)
            {
                return 0;
            }

            if (a == null)
            {
                return -1;
            }

            if (b == null)
            {
                return 1;
            }

            return LogicalStringNative.StrCmpLogicalW(a.ToString(), b.ToString());
        }

        /// <summary>
        /// A null sorts before any non-null string, and two nulls are equal.
        /// </summary>
        public int Compare(string a, string b)
        {
            if (a == null && b == null)
            {
                return 0;
            }

            if (a == null)
            {
                return -1;
            }

            if (b == null)
            {
                return 1;
            }

            return LogicalStringNative.StrCmpLogicalW(a, b);
        }
    }
}
