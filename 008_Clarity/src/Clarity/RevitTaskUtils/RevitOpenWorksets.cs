/*
 * Reports which user worksets of an opened document are open or closed, through a log action the
 * caller supplies. PrintWorksets collects the user worksets and numbers the open ones under a
 * header naming the requested open mode. It then lists the closed names on a separate line.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Text;

namespace Clarity.RevitTaskUtils {

    internal class RevitOpenWorksets {

        public enum WorksetTypeToOpen { wsOpenAll, wsOpenNone, wsOpenSubset }

        /// <summary>/// Print the worksets to the log.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="wsOpenType"></param>
        internal static void PrintWorksets(Document doc, WorksetTypeToOpen wsOpenType, Action<string> log) {
            FilteredWorksetCollector fwc = new FilteredWorksetCollector(doc);
            fwc.OfKind(WorksetKind.UserWorkset);
            IList<Workset> ilw = fwc.ToWorksets();

            string wsOpenTypeInfo = $"Opened with workset type : {wsOpenType}";
            int cWsOpen = 0;
            List<string> closedWorksets = new List<string>();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(wsOpenTypeInfo);
            foreach (Workset ws in ilw) {
                if (ws.IsOpen) {
                    sb.AppendLine($"  => {++cWsOpen} : {ws.Name}");
                }
                else closedWorksets.Add(ws.Name);
            }
            // With no open worksets, the header and list are replaced by one fixed message.
            log.Invoke((cWsOpen == 0) ? "Model opened with 0 open worksets." : sb.ToString());
            // The closed-workset line is written only when at least one workset is closed.
            if (closedWorksets.Count > 0) {
                log.Invoke($"Closed worksets ({closedWorksets.Count}): " + string.Join(",", closedWorksets));
            }
        }
    }
}
