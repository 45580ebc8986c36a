/*
 * Builds the outline tree from the first entry under key 111619316 in the given dictionary. It
 * seeds FirstObjectNumbers with that item's number so BuildChildren can reject repeated child
 * links. A missing dictionary, a missing key or a value that is not a dictionary leaves First
 * null. After construction the list is set to null, so it is available only while the tree is
 * built.
 */
using System.Collections.Generic;
using Pdf.Parsing;

namespace PdfMerging
{
	internal class OutlineRoot
	{
		private OutlineItem first;

		private List<int> firstObjectNumbers = new List<int>();

		internal List<int> FirstObjectNumbers
		{
			get
			{
				return firstObjectNumbers;
			}
		}

		internal OutlineItem First
		{
			get
			{
				return first;
			}
		}

		internal OutlineRoot(ObjectHandle outlineResultSet, PdfDictionary introductionDictionary)
		{
			for (EntryNode entry = ((introductionDictionary == null) ? null : introductionDictionary.Head); entry != null; entry = entry.Next)
			{
				if (entry.Key.GetObjectNumber() == 111619316)
				{
					PdfObject2 value = entry.Value.Resolve();
					if (value == null || value.PdfObjectType != PdfObjectKind.Dictionary)
					{
						break;
					}
					first = new OutlineItem((PdfDictionary)(object)entry.Value.Resolve(), this, ((IndirectReference)(object)entry.Value).ObjectNumber);
					firstObjectNumbers.Add(((IndirectReference)(object)entry.Value).ObjectNumber);
					first.BuildChildren(outlineResultSet);
					break;
				}
			}
			firstObjectNumbers = null;
		}
	}
}
