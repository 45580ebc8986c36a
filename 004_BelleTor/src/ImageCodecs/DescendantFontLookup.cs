/*
 * Finds an array in a font dictionary and, through a merge document's indirect-object table, turns
 * that array's first element into a 1-based page number, with -1 when there is none.
 */
using Core.BelleTor.Merger;

namespace ImageCodecs
{
	internal class DescendantFontLookup
    {
		#region Private Fields

		private PdfMerging.PdfArray descendantFonts;

		#endregion

		#region constructor

		internal DescendantFontLookup(PdfMerging.PdfDictionary fontObject)
		{
			for(PdfMerging.EntryNode node = fontObject.Head;node != null;node = node.Next)
			{
				// Only the first entry whose key number is 4 is used. If no entry matches, the
				// field stays null and GetPageNumber returns -1.
				if(node.Key.GetObjectNumber() == 4)
				{
					this.descendantFonts = (PdfMerging.PdfArray)node.Value.Resolve();
					return;
				}
			}
		}

		#endregion

		#region internal methods

		internal int GetPageNumber(MergeDocument objectHash)
		{
			if(descendantFonts != null && !(descendantFonts[0] is PdfMerging.NullObject))
			{				
				PdfMerging.IndirectReference obj = (PdfMerging.IndirectReference)descendantFonts[0];
				// PageIndex counts from zero, so an index of 0 is reported as page 1.
				return objectHash.IndirectObjects[obj].GetPage().PageIndex+1;
			}
			return -1;
		}

		#endregion
    }
}
