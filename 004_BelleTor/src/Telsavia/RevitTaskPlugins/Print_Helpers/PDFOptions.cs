/*
 * Reads a task's PDF print parameters and turns them into Revit-ready values: a zoom setting,
 * optional paper offsets, the combined output filename and a paper format. Each helper reads only
 * the parameters it needs and keeps no state, so they can be called in any order.
 */
using Autodesk.Revit.DB;
using Clarity.SysUtils;
using Telsavia.PluginAPI;
using System;
using System.IO;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    static class PDFOptions
    {
        /// <summary>
        /// A parameter that parses as an integer, such as "75", gives (Zoom, 75); an empty or
        /// non-numeric value gives (FitToPage, 0).
        /// </summary>
        internal static Tuple<ZoomType, int> getZoom(TaskProxy t)
        {
            string zoomVal = t.GetParameterValue("Zoom");
            int zmValue = 100;
            if (int.TryParse(zoomVal, out zmValue))
            {
                return new Tuple<ZoomType, int>(ZoomType.Zoom, zmValue);
            }
            return new Tuple<ZoomType, int>(ZoomType.FitToPage, 0);
        }
        internal static Tuple<double, double> getOffsets(TaskProxy t)
        {
            string sPlacedOffset = t.GetParameterValue("Paper Placement", "Default");
            // Null means no user offsets; only the "Corner: User-Defined" placement, in any letter
            // case, yields X and Y, each defaulting to 0.
            if (sPlacedOffset.ToUpper() != "CORNER: USER-DEFINED") { return null; }
            double offx = t.GetParameterDouble("Placement: User Defined X", 0);
            double offy = t.GetParameterDouble("Placement: User Defined Y", 0);

            return new Tuple<double, double>(offx, offy);
        }
        internal static string GetCombinedPrintFilename(TaskProxy t, Document doc, string origTitle)
        {
            string convertedName = t.GetParameterValue("PDF FileName");
            string docTitle = string.IsNullOrEmpty(origTitle) ? Path.GetFileName(t.OriginalPath) : origTitle;
            // Without a "PDF FileName" parameter the title with ".rvt" replaced by nothing is
            // used; after parsing, "[ORIGINALSHEETSET]" becomes the sheet set parameter.
            if (string.IsNullOrEmpty(convertedName)) { convertedName = KeywordReplacer.ReplaceKeyword(docTitle, ".rvt", ""); }
            convertedName = RevitUtils.ParseFileName(convertedName, doc, docTitle, true, t);
            convertedName = KeywordReplacer.ReplaceKeyword(convertedName, "[ORIGINALSHEETSET]", t.GetParameterValue("View/Sheet Set To Print"));
            return convertedName;
        }

        internal static bool UseDefaultPaperSize(string paperSize, bool nonClarityIsDefault = false)
        {
            if (paperSize.ToUpper() == "USE DEFAULT PAPER SIZE IN MODEL") { return true; }
            // With nonClarityIsDefault set, any size that doesn't map to a Clarity format also
            // counts as default.
            if(nonClarityIsDefault && GetPaperSizeAsRevitPaperFormatSize(paperSize) == ExportPaperFormat.Default) { return true; }
            return false;
        }
        internal static ExportPaperFormat GetPaperSizeAsRevitPaperFormatSize(string paperSize)
        {
            //check case here for use of "Clarity [Arch]" etc...
            if (!paperSize.ToUpper().StartsWith("CLARITY"))
                return ExportPaperFormat.Default;

            string[] parts = paperSize.Split(' ');
            // Only three space-separated parts qualify, so "Clarity X Y" is tried as the enum name
            // "X_Y"; more or fewer words, or a name not in ExportPaperFormat, give Default.
            if (parts.Length != 3) return ExportPaperFormat.Default;

            //get A_120X80 for ENUM?
            string formatVal = parts[1] + "_" + parts[2];
            ExportPaperFormat result = ExportPaperFormat.Default;
            if (Enum.TryParse<ExportPaperFormat>(formatVal, out result))
            {
                return result;
            }

            return ExportPaperFormat.Default;
        }
    }
}
