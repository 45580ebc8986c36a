/*
 * Reports whether any backslash-separated segment of a path parses as a GUID; null or empty input
 * gives false.
 */
using System;
using System.Web;
using static System.String;

namespace Clarity.SkyScraperApiProxy
{
    internal static class PathExtensions
    {
        internal static bool ContainsGuid(this string inputPath)
        {
            if (IsNullOrEmpty(inputPath))
            {
                return false;
            }

            // Only backslash splits, so a forward-slash path stays one segment and matches only if
            // the whole string is a GUID.
            var pathParts = inputPath.Split('\\');
            foreach (var pathPart in pathParts)
            {
                if (Guid.TryParse(pathPart, out _))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
