/*
 * Merges per-view PDF files into one linearized PDF with a section for each view and, optionally,
 * a Contents outline whose children jump to each view's first page. Both overloads walk the inputs
 * in order and skip and record any file that is absent or empty. They then pass the recorded
 * failures to CombinedSheetFailureHandler before drawing, so an error thrown there stops the run
 * before any output is written. One overload reads files named by view index from a temp folder
 * and writes a new tick-stamped file. The other takes prepared results, overwrites a target path
 * and can delete its inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using Autodesk.Revit.DB;
using Graphics.BelleTor;
using Telsavia;
using Telsavia.PluginAPI;
using Clarity.RevitTaskUtils;
using Core.BelleTor.Merger;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    internal class PDFCombineRevitProjectOutput
    {
        internal static string CombineViewPDFs(IList<View> views, string tempFolder, IPluginLogger taskLog)
        {
            Dictionary<string, CombinedSheetFailureHandler.SheetFailureType> failedSheet = new Dictionary<string, CombinedSheetFailureHandler.SheetFailureType>();
            PDFCombiner combiner = new PDFCombiner();
            Graphics.BelleTor.Outline parentOutline = combiner.Outlines.Add("Contents");
            for (int i = 0; i < views.Count; i++)
            {
                // The temp file for view i must be named by its position in the list; for example,
                // the third view reads "2.pdf".
                string tempPDFFile = Path.Combine(tempFolder, i.ToString() + ".pdf");
                if (!File.Exists(tempPDFFile))
                {
                    // Keys carry the index, so two views with the same name stay separate entries.
                    failedSheet[$"{i} : {views[i].Name}"] = CombinedSheetFailureHandler.SheetFailureType.FileNotExist;
                    continue;
                }

                FileInfo fileInfo = new FileInfo(tempPDFFile);
                if (fileInfo.Length <= 0)
                {
                    failedSheet[$"{i} : {views[i].Name}"] = CombinedSheetFailureHandler.SheetFailureType.FileSizeZero;
                    continue;
                }

                // This is the one-based page where the appended file will start: with 4 pages
                // already merged, the outline entry points to page 5.
                int previousPagesCount = (combiner.Pages.Count + 1);
                string viewName = getViewLabel(views[i]);

                combiner.Sections.Begin(SectionNumberStyle.None).Prefix = viewName;
                combiner.Append(tempPDFFile);
                parentOutline.ChildOutlines.Add(viewName, new OutlineDestination(previousPagesCount, 0f, 0f));
            }

            CombinedSheetFailureHandler.HandleSheetIssues(taskLog, failedSheet);

            // The tick-stamped name keeps repeated runs in the same folder from colliding.
            string filePath = Path.Combine(tempFolder, "ClarityPDF" + DateTime.Now.Ticks.ToString() + ".pdf");
            combiner.PdfFormat = PdfFormat.Linearized;
            combiner.Draw(filePath);

            taskLog.Log("Views consolidated in: " + filePath, false);
            return filePath;
        }

        /// <summary>
        /// pdfs and targetFile must be non-null; the null checks run before any file is read.
        /// </summary>
        internal static void CombineViewPDFs(IList<PDFFileOutputResults> pdfs, string targetFile, IPluginLogger taskLog, bool cleanup = false, bool createOutline = true)
        {
            Dictionary<string, CombinedSheetFailureHandler.SheetFailureType> failedSheet = new Dictionary<string, CombinedSheetFailureHandler.SheetFailureType>();
            if (pdfs == null) throw new ArgumentNullException("pdfs");
            if (targetFile == null) throw new ArgumentNullException("targetFile");

            PDFCombiner combiner = new PDFCombiner();
            // Stays null when createOutline is false; the later Add is guarded by the same flag.
            Graphics.BelleTor.Outline parentOutline = null;
            if (createOutline)
                parentOutline = combiner.Outlines.Add("Contents");

            for (var i = 0; i < pdfs.Count; i++)
            {
                var tempPDFFile = pdfs[i].FullPath;
                if(!File.Exists(tempPDFFile))
                {
                    failedSheet[$"{i} : {pdfs[i].ViewName}"] = CombinedSheetFailureHandler.SheetFailureType.FileNotExist;
                    continue;
                }

                FileInfo fileInfo = new FileInfo(tempPDFFile);
                if (fileInfo.Length <= 0)
                {
                    failedSheet[$"{i} : {pdfs[i].ViewName}"] = CombinedSheetFailureHandler.SheetFailureType.FileSizeZero;
                    continue;
                }

                int previousPagesCount = (combiner.Pages.Count + 1);
                string viewName = pdfs[i].ViewLabel;

                combiner.Sections.Begin(SectionNumberStyle.None).Prefix = viewName;
                combiner.Append(tempPDFFile);

                if (createOutline)
                    parentOutline.ChildOutlines.Add(viewName, new OutlineDestination(previousPagesCount, 0f, 0f));
            }

            CombinedSheetFailureHandler.HandleSheetIssues(taskLog, failedSheet);

            try
            {
                // A failed delete is only logged, and Draw then writes to the same path.
                if (File.Exists(targetFile))
                {
                    File.Delete(targetFile);
                }
            }
            catch (Exception ex)
            {
                taskLog.Log($@"Unable to delete existing PDF Target File: {targetFile}. Details: {ex.Message}", true);
            }

            combiner.PdfFormat = PdfFormat.Linearized;
            combiner.Draw(targetFile);

            //give it a little bit to finish
            //seems a little slow on pdf combining. 
            //removing the temp pdfs immediately  dont seem to always work
            if(cleanup)
            {
                // Each input's FullPath is deleted after the pause; cleanup runs only after Draw
                // has returned.
                Thread.Sleep(500);
                for (var i = 0; i < pdfs.Count; i++)
                {
                    File.Delete(pdfs[i].FullPath);
                }
            }
        }

        private static string getViewLabel(View v )
        {
            string nameLabel = v.Name;
            // Sheets are labelled by number and name, for example "A101 _ Plan"; other views use
            // their name alone.
            if (v is Autodesk.Revit.DB.ViewSheet)
            {
                Autodesk.Revit.DB.ViewSheet doc = (v as Autodesk.Revit.DB.ViewSheet);
                nameLabel = doc.SheetNumber + " _ " + doc.Name;
            }
            return nameLabel;
        }
    }
}
