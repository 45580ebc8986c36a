/*
 * Reads one outline entry dictionary and, through BuildChildren, the whole tree below and beside
 * it. Each item records the fields it recognizes, links its first child and follows the sibling
 * chain through the next-item reference. Recognized keys are marked Include = false, and
 * hasOtherEntries records any key not recognized; WriteContents writes the dictionary's entries
 * only in that case. Child links are guarded by the shared FirstObjectNumbers list on OutlineRoot,
 * and sibling links by a per-chain visited set.
 */
using Core.BelleTor.Merger;
using Graphics.BelleTor;
using Pdf.Parsing;
using System.Collections.Generic;

namespace PdfMerging
{
	internal class OutlineItem
	{
		private PdfDictionary outlineDictionary;

		private OutlineItem first;

		private OutlineItem next;

		private PdfArray colorArray;

		private PdfDictionary actionDictionary;

		private PdfObject2 destination;

		private StringObjectBase title;

		private FontStyle2 textStyle;

		private bool expanded;

		private bool hasOtherEntries;

		private int nextObjectNumber;

		private int objectNumber;

		private OutlineRoot root;

		internal FontStyle2 TextStyle
		{
			get
			{
				return textStyle;
			}
		}

		internal bool Expanded
		{
			get
			{
				return expanded;
			}
		}

		internal StringObjectBase Title
		{
			get
			{
				return title;
			}
		}

		internal PdfArray Color
		{
			get
			{
				return colorArray;
			}
		}

		internal OutlineItem First
		{
			get
			{
				return first;
			}
		}

		internal OutlineItem Next
		{
			get
			{
				return next;
			}
			set
			{
				next = value;
			}
		}

		internal OutlineItem(PdfDictionary outline, OutlineRoot outlineArray, int numberOfOpens)
		{
			outlineDictionary = outline;
			root = outlineArray;
			objectNumber = numberOfOpens;
		}

		/// <summary>
		/// Returns the resolved dictionary of the next sibling, or null when there is none, and
		/// stores its object number in nextObjectNumber. Other recognized values go into fields,
		/// and child building recurses from here.
		/// </summary>
		private PdfDictionary ReadEntries(ObjectHandle outlineResultSet)
		{
			PdfDictionary result = null;
			for (EntryNode entry = outlineDictionary.Head; entry != null; entry = entry.Next)
			{
				switch (entry.Key.GetObjectNumber())
				{
				case 346508069:
					title = (StringObjectBase)(object)entry.Value.Resolve();
					entry.Include = false;
					break;
				case 111619316:
				{
					PdfDictionary dictionary = (PdfDictionary)(object)entry.Value.Resolve();
					// A child object number already seen anywhere in the tree aborts with
					// MergeException. The number is recorded even when the dictionary resolves to
					// null. The value must be an IndirectReference for these casts.
					if (root.FirstObjectNumbers.Contains(((IndirectReference)(object)entry.Value).ObjectNumber))
					{
						throw new MergeException("Invalid object number present.");
					}
					root.FirstObjectNumbers.Add(((IndirectReference)(object)entry.Value).ObjectNumber);
					if (dictionary != null)
					{
						first = new OutlineItem(dictionary, root, ((IndirectReference)(object)entry.Value).ObjectNumber);
						first.BuildChildren(outlineResultSet);
						entry.Include = false;
					}
					break;
				}
				case 3825204:
					result = (PdfDictionary)(object)entry.Value.Resolve();
					nextObjectNumber = ((IndirectReference)(object)entry.Value).ObjectNumber;
					entry.Include = false;
					break;
				case 3:
					colorArray = (PdfArray)(object)entry.Value.Resolve();
					entry.Include = false;
					break;
				case 1:
					actionDictionary = (PdfDictionary)(object)entry.Value.Resolve();
					entry.Include = false;
					break;
				case 1203444:
					destination = entry.Value.Resolve();
					entry.Include = false;
					break;
				case 6:
					textStyle = (FontStyle2)((NumberObjectBase)(object)entry.Value.Resolve()).GetIntValue();
					entry.Include = false;
					break;
				case 62872500:
					// Only a positive integer sets expanded; zero or a negative value leaves it
					// false.
					if (((NumberObjectBase)(object)entry.Value.Resolve()).GetIntValue() > 0)
					{
						expanded = true;
					}
					entry.Include = false;
					break;
				case 3284212:
				case 277293402:
				case 4401526:
					entry.Include = false;
					break;
				// Keys not recognized stay included and make WriteContents write the entries.
				default:
					hasOtherEntries = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Walks the sibling chain starting with this item. Example: for items 10→11→10, item 10
		/// reads 11, which is added to visited {10,11}. Item 11 then reads next 10, which is
		/// already visited, so the chain ends with two items. A next number equal to the item's own
		/// number also ends it.
		/// </summary>
		internal void BuildChildren(ObjectHandle outlineResultSet)
		{
			PdfDictionary dictionary = ReadEntries(outlineResultSet);
			HashSet<int> visited = new HashSet<int>();
			visited.Add(objectNumber);
			for (OutlineItem item = this; dictionary != null; dictionary = item.ReadEntries(outlineResultSet))
			{
				if (item.objectNumber == item.nextObjectNumber || !visited.Add(item.nextObjectNumber))
				{
					dictionary = null;
					break;
				}
				item.Next = new OutlineItem(dictionary, root, item.nextObjectNumber);
				item = item.Next;
			}
		}

		internal void WriteContents(Core.BelleTor.IO.PdfWriter writer)
		{
			if (hasOtherEntries)
			{
				outlineDictionary.WriteEntries(writer);
			}
		}

		internal RgbColor GetColor()
		{
			if (colorArray == null)
			{
				return null;
			}
			// Takes the first three entries as RGB components. The entries are cast without
			// Resolve, so they must be direct numbers.
			return new RgbColor(((NumberObjectBase)(object)colorArray[0]).GetFloatValue(), ((NumberObjectBase)(object)colorArray[1]).GetFloatValue(), ((NumberObjectBase)(object)colorArray[2]).GetFloatValue());
		}

		internal LinkAction GetAction()
		{
			// An action dictionary takes precedence over a destination when both are present.
			if (actionDictionary != null)
			{
				return new Core.BelleTor.Merger.PdfAction(actionDictionary);
			}
			if (destination != null)
			{
				return new DestinationEntry(destination);
			}
			return null;
		}

		internal PdfObject2 GetActionObject()
		{
			if (actionDictionary != null)
			{
				return GetGoToDestination();
			}
			if (destination != null)
			{
				return destination;
			}
			return null;
		}

		/// <summary>
		/// Returns the unresolved value under key 4, the last one if the key repeats. It returns
		/// null instead when the entry under key 19 is a name other than number 2028847.
		/// </summary>
		private PdfObject2 GetGoToDestination()
		{
			PdfObject2 result = null;
			for (EntryNode entry = actionDictionary.Head; entry != null; entry = entry.Next)
			{
				switch (entry.Key.GetObjectNumber())
				{
				case 4:
					result = entry.Value;
					break;
				case 19:
					if (((NameObjectBase)(object)entry.Value).GetObjectNumber() != 2028847)
					{
						return null;
					}
					break;
				}
			}
			return result;
		}
	}
}
