/*
 * Collects page-label ranges from a label tree dictionary and adds them as sections to an output
 * document for the page span being merged. The constructor reads the tree: a numbers array is read
 * directly, a kids array is read child by child, and ranges from all leaves are appended into one
 * growing array. ApplyToPages then selects the ranges that fall in the span. It either updates the
 * current section or adds new ones, offset by the output's current page count.
 */
using Graphics.BelleTor;
using Core.BelleTor.Merger;

namespace PdfMerging
{
	internal class PageLabelCollection
	{
		private PageLabelRange[] ranges;

		private int rangeCount;

		internal PageLabelCollection(PdfDictionary pageLabelsDictionary)
		{
			Read(pageLabelsDictionary);
		}

		/// <summary>
		/// The first call allocates exactly count slots. Later calls allocate rangeCount + count
		/// slots and copy the old array in.
		/// </summary>
		private void Grow(int count)
		{
			if (ranges == null)
			{
				ranges = new PageLabelRange[count];
				return;
			}
			PageLabelRange[] array = ranges;
			ranges = new PageLabelRange[rangeCount + count];
			array.CopyTo((System.Array?)ranges, 0);
		}

		private void Add(PageLabelRange numberInterval)
		{
			ranges[rangeCount++] = numberInterval;
		}

		internal void ApplyToPages(PdfResources outputPdfDocument, int startPage, int pageCount)
		{
			// Example: startPage 3 and pageCount 4 give num 2 and num2 7. Ranges whose Index is
			// below 2 are skipped, and the scan stops at the first range whose Index exceeds 7.
			int num = startPage - 1;
			int num2 = startPage + pageCount;
			int i;
			for (i = 0; i < rangeCount && ranges[i].Index < num; i++)
			{
			}
			for (int num3 = outputPdfDocument.Pages.Count; i < rangeCount && ranges[i].Index <= num2; i++)
			{
				// When the current section begins at num plus the output page count, and this
				// range's Index equals that same index, the range updates that section in place
				// instead of adding another.
				if (outputPdfDocument.Sections.CurrentSection != null && num + num3 == outputPdfDocument.Sections.CurrentSection.PageIndex && ranges[i].Index == outputPdfDocument.Sections.CurrentSection.PageIndex)
				{
					ranges[i].ApplyTo(outputPdfDocument.Sections.CurrentSection, num3);
				}
				else
				{
					// New sections are added at i plus the output page count, where i is the
					// range's position in the array.
					outputPdfDocument.Sections.AddSection(i + num3, ranges[i].CreateRange(num3));
				}
			}
		}

		private void Read(PdfDictionary pageLabelsDictionary)
		{
			// Only the first numbers key or kids key is used; the loop stops after either one.
			for (EntryNode entry = pageLabelsDictionary.Head; entry != null; entry = entry.Next)
			{
				if (entry.Key.GetObjectNumber() == 3890035)
				{
					PdfObject2 value = entry.Value.Resolve();
					if (value != null)
					{
						ReadNumbers((PdfArray)(object)value);
					}
					break;
				}
				if (entry.Key.GetObjectNumber() == 3053875)
				{
					ReadKids((PdfArray)(object)entry.Value.Resolve());
					break;
				}
			}
		}

		private void ReadKids(PdfArray kidsArray)
		{
			for (int i = 0; i < kidsArray.Length; i++)
			{
				Read((PdfDictionary)(object)kidsArray[i].Resolve());
			}
		}

		private void ReadNumbers(PdfArray numbersArray)
		{
			if (ranges != null)
			{
				AppendNumbers(numbersArray);
				return;
			}
			// An odd-length array is ignored entirely, since entries must come in
			// number/dictionary pairs.
			if (numbersArray.Length % 2 != 0)
			{
				return;
			}
			Grow(numbersArray.Length / 2);
			// i advances twice per pass, once inside the body and once in the header. Pairs with a
			// null dictionary are skipped, which leaves unused slots at the end of the array.
			for (int i = 0; i < numbersArray.Length; i++)
			{
				NumberObjectBase numberInterval = (NumberObjectBase)(object)numbersArray[i++];
				PdfDictionary dictionary = (PdfDictionary)(object)numbersArray[i].Resolve();
				if (dictionary != null)
				{
					Add(new PageLabelRange(numberInterval, dictionary));
				}
			}
		}

		private void AppendNumbers(PdfArray numbersArray)
		{
			if (numbersArray.Length % 2 != 0)
			{
				return;
			}
			Grow(numbersArray.Length / 2);
			int i = 0;
			while (i < numbersArray.Length)
			{
				NumberObjectBase numberInterval = (NumberObjectBase)(object)numbersArray[i++];
				PdfDictionary dictionary = (PdfDictionary)(object)numbersArray[i++].Resolve();
				if (dictionary != null)
				{
					Add(new PageLabelRange(numberInterval, dictionary));
				}
			}
		}
	}
}
