/*
 * Holds one printed view's PDF path, names and print outcome, taking the names and id from the
 * Revit view when it is constructed.
 */
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    internal class PDFFileOutputResults
    {
        internal enum EPrintResultType
        {
            None,
            Success,
            RevitPrintFailure,
        }

        internal string FullPath { get; set; }
        internal string DocumentName { get; set; }
        internal string ViewName { get; set; }
        internal string ViewLabel { get; set; }
        internal long Id { get; set; }

        internal EPrintResultType PrintResults { get; set; }

        private Document _doc;

        /// <summary>
        /// Gives "document: label", for example "Tower: A101_Plan" for a sheet.
        /// </summary>
        public override string ToString()
        {
            return DocumentName + ": " + ViewLabel;
        }

        internal PDFFileOutputResults(
            string fullPath,
            string documentName,
            View v,
            Document doc,
            PDFFileOutputResults.EPrintResultType printResult)
        {
            _doc = doc;
            FullPath = fullPath;
            DocumentName = documentName;
            // ViewName and the label both come from the ViewName extension with the stored
            // document, so _doc must be set first.
            ViewName = v.ViewName(_doc);
            Id = v.Id.AsLong();
            PrintResults = printResult;
            setViewLabel(v);
        }

        private void setViewLabel(View v)
        {
            ViewLabel = v.ViewName(_doc);
            ViewSheet doc = (v as ViewSheet);
            if (doc != null)
            {
                // Sheets join the number and name with an underscore and no spaces, unlike the " _
                // " form that getViewLabel uses.
                ViewLabel = doc.SheetNumber + "_" + v.ViewName(_doc);
            }
        }


    }
}
