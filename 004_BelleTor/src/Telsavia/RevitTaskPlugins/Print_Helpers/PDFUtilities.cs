using Autodesk.Revit.DB;
using Telsavia.PluginAPI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Core.BelleTor.Merger;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
	static class PDFUtilities
    {
		/// <summary>
		/// Reads the document's print manager, retrying once after a one-second pause; a second
		/// failure throws with the last error. pName only labels the log lines.
		/// </summary>
		internal static PrintManager GetPrintManager(Document doc, string pName, IPluginLogger taskLog)
		{
			PrintManager pm = null;
			bool isSet = false;
			int retries = 0;
			string driverName = string.IsNullOrEmpty(pName) ? "DEFAULT PRINTER" : pName;
			// At most two attempts: retries goes 0 then 1, and the second catch throws instead of
			// looping.
			while (!isSet && retries < 2)
			{
				taskLog.Log($"Accessing print manager driver {driverName} - {retries}. ", false);
				try
				{
					pm = doc.PrintManager;
					isSet = pm != null;
				}
				catch (Exception e)
				{
					retries++;
					if (retries <= 1)
					{
						taskLog.Log($"Unable to access print manager for driver {driverName}.  Waiting...", false);
						Thread.Sleep(1000);
					}
					else
					{
						throw new ApplicationException($"Unable to access print manager for driver {driverName}. Details {e.Message}.");
					}
				}
			}
			return pm;
		}

		/// <summary>
		/// Applies the template named by "Force Apply View Template" to each view to print, or to
		/// the views placed on each sheet. Failures are logged and rolled back, never rethrown.
		/// </summary>
		internal static void CheckForceViewTemplate(Document doc, TaskProxy t, IList<View> toPrint)
		{
			Transaction tx = null;
			try
			{
				string forceApply = t.GetParameterValue("Force Apply View Template", "");
				if(string.IsNullOrEmpty(forceApply)) { return; }  //no force parameter defined, skip step
				if(toPrint == null || toPrint.Count == 0) { return; }  //no views to operate on, skip step!

				//let's look for the view template in the model (never can be too sure)
				View forceTemplate = new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>().FirstOrDefault(v => {
					// Template names are matched case-insensitively, and the first match wins.
					return v.IsTemplate && v.Name.ToUpper() == forceApply.ToUpper();
				});
				if(forceTemplate == null)
				{
					t.TaskLogger.Log("The requested view template to force apply does not exist in the model: " + forceApply, true);
					return;  //not an error condition, just log
				}

				t.TaskLogger.Log("Forcing " + toPrint.Count.ToString() + " views/sheets to template: " + forceApply, true);
				// A transaction is opened only when the document is not already modifiable;
				// otherwise the caller's transaction carries the change.
				if (!doc.IsModifiable)
				{
					tx = new Transaction(doc, "Force View Template change");
					tx.Start();
				}
				int counter = 0;
				foreach(var toForce in toPrint)
				{
					//test for sheet first!
					if(toForce is ViewSheet)
					{
						// For a sheet, only its placed views get the template. The sheet itself is
						// left untouched.
						foreach(var element in (toForce as ViewSheet).GetAllPlacedViews())
						{
							var view = doc.GetElement(element) as View;
							if (view != null)
							{
								view.ViewTemplateId = forceTemplate.Id;
								counter++;
							}
						}
						continue;   //not our job to expand out sheets!
					}

					toForce.ViewTemplateId = forceTemplate.Id;
					counter++;
				}
				// Regenerates so the template changes are applied before printing.
				doc.Regenerate();
				if(tx != null) { tx.Commit(); }
				t.TaskLogger.Log($"Forced view template setting for {counter} view(s).", true);
			}
			catch(Exception e) {
				t.TaskLogger.LogException("Encountered issue attempting to force view template?", e);
				if(tx != null) { tx.RollBack(); }
			}
		}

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

			//verify all pages are covered by Outlines
			for(int i = 1; i <= doc.Pages.Count; i++)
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
