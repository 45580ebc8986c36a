// Built only without the PDF library (Clarity.csproj: ClarityWithPdf is not true), in place of
// PDFCombineRevitProjectOutput.cs, which needs it: the print task's combine step stops here.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Telsavia.PluginAPI;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    internal class PDFCombineRevitProjectOutput
    {
        internal static string CombineViewPDFs(IList<View> views, string tempFolder, IPluginLogger taskLog)
        {
            throw new NotSupportedException($"Combining the {views.Count} printed PDF(s) in {tempFolder} needs the PDF library, which this build of Clarity leaves out (build with -p:ClarityWithPdf=true).");
        }
    }
}
