/*
 * Logs which user worksets of an opened document are open and which are closed, together with the
 * open mode that was requested.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Clarity.RevitTaskUtils
{
    internal class WorksetPrinter
    {
        /// <summary>
        /// Opening worksets setting used when a model is opened.
        /// </summary>
        public enum WorksetTypeToOpen
        {
            /// <summary>
            /// Open all worksets.
            /// </summary>
            wsOpenAll, //0
            /// <summary>
            /// Open no worksets.
            /// </summary>
            wsOpenNone, //1
            /// <summary>
            /// Only open specified worksets.
            /// </summary>
            wsOpenSubset //2
        }
        internal static void PrintWorksets(Document doc, WorksetTypeToOpen wsOpenType, Action<string> log)
        {
            FilteredWorksetCollector wc = new FilteredWorksetCollector(doc);
            // Only worksets of kind UserWorkset are listed.
            wc.OfKind(WorksetKind.UserWorkset);
            IList<Workset> worksets = wc.ToWorksets();
            // The header naming the mode is only logged when at least one workset is open.
            string s = $"Opened with workset type : {wsOpenType}";
            int openWorksets = 0;
            List<string> closed = new List<string>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(s);
            foreach (Workset w in worksets)
            {
                // Open worksets are numbered from 1 in the text, and closed ones are gathered into
                // one comma-separated line. For example, A open, B closed and C open gives "=> 1 :
                // A", "=> 2 : C" and "Closed worksets (1): B".
                if (w.IsOpen)
                {
                    sb.AppendLine($"  => {++openWorksets} : {w.Name}");
                }
                else
                {
                    closed.Add(w.Name);
                }
            }

            if (openWorksets == 0)
            {
                log("Model opened with 0 open worksets.");
            }
            else
            {
                log(sb.ToString());
            }

            if (closed.Count > 0)
            {
                log($"Closed worksets ({closed.Count}): " + string.Join(",", closed));
            }
        }
    }
}
