using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.BelleTor.Merger;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
	// The part of PDFUtilities that uses the PDF library (built with -p:ClarityWithPdf=true).
	static partial class PDFUtilities
    {
		/// <summary>
		/// Writes one single-page PDF per page, named from the bookmark that targets that page.
		/// Pages without a bookmark are named "UnknownPage" plus the page number.
		/// </summary>
		internal static IList<string> SplitPDF(string filename, string targetFolder)
		{
			var doc = new MergeDocument(filename);
			var pageNames = new Dictionary<int, string>();
			List<string> result = new List<string>();
			getPageNamesFromOutlines(doc, pageNames);

			// Max throws when the PDF has no bookmark with a positive target page.
			int maxPage = pageNames.Keys.ToList().Max();
			//verify all pages are covered by Outlines
			for(int i = 1; i < maxPage; i++)
			{
				if(!pageNames.ContainsKey(i))
				{
					pageNames.Add(i, "UnknownPage" + i.ToString());
				}
			}
            // Two pages whose names clean to the same text write the same path, and the later one
            // overwrites the earlier.
            foreach (KeyValuePair<int, string> kvp in pageNames)
            {
                PageDocument newDoc = new PageDocument(doc, kvp.Key, 1);
                string filePath = Path.Combine(targetFolder, cleanFilename(kvp.Value) + ".pdf");
                newDoc.Draw(filePath);
                result.Add(filePath);
            }

			return result;
		}

        /// <summary>
        /// Replaces each character that is invalid in a file name with an underscore, for example
        /// "A/B" becomes "A_B".
        /// </summary>
        static string cleanFilename(string input)
        {
            string overrideOutput = input;
            char[] invalids = Path.GetInvalidFileNameChars();
            foreach (char c in invalids)
            {
                overrideOutput = overrideOutput.Replace(c, '_');   //filename cant contain these characters			
            }

            return overrideOutput;
        }

        /// <summary>
        /// Walks the bookmark tree depth-first. A later bookmark for the same page replaces an
        /// earlier name, so the deepest or last entry wins.
        /// </summary>
        static void getPageNamesFromOutlines(MergeDocument doc, Dictionary<int, string> pageNames, OutlineEntry start = null)
		{
            OutlineEntryList outlines = null;
			//top-level or child call?
			if (start == null)
			{
				outlines = doc.Outlines;  //start at the top-level
			}
			else
			{
				outlines = start.ChildOutlines;  //we've already been here
			}
			if(outlines == null)
			{
				return;
			}
			for(int i = 0; i < outlines.Count; i++)
			{
				var oLine = outlines[i];
				if(oLine.TargetPageNumber > 0)  //list I was getting had 0 target page number which broke splitting
				{
					pageNames[oLine.TargetPageNumber] = oLine.Text;  //dictionary only lets us set 1 value per key, we don't care if we overrite!
				}
				if(oLine.ChildOutlines != null && oLine.ChildOutlines.Count > 0)
				{
					getPageNamesFromOutlines(doc, pageNames, oLine);
				}
			}
		}
	}
}
