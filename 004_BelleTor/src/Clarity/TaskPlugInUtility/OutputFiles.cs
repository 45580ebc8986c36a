using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Clarity.TaskPlugInUtility
{
    /// <summary>Trims a task's list of output files against the files that a step really wrote.</summary>
    internal static class OutputFiles
    {
        internal enum RemoveNameLogic
        {
            /// <summary>Drop the outputs whose file name is not among the names given.</summary>
            RemoveMissing,
            /// <summary>Drop the outputs whose file name is among the names given.</summary>
            RemoveMatching,
        }

        /// <summary>Compares file names only (not folders); returns how many outputs were removed.</summary>
        internal static int RemoveMatchingOnNameOnly(this IList<string> outputs, IEnumerable<string> names, RemoveNameLogic logic)
        {
            if (outputs == null)
                return 0;
            var given = new HashSet<string>(names.Select(Path.GetFileName), StringComparer.OrdinalIgnoreCase);
            int removed = 0;
            for (int i = outputs.Count - 1; i >= 0; i--)
            {
                if (given.Contains(Path.GetFileName(outputs[i])) == (logic == RemoveNameLogic.RemoveMatching))
                {
                    outputs.RemoveAt(i);
                    removed++;
                }
            }
            return removed;
        }
    }
}
