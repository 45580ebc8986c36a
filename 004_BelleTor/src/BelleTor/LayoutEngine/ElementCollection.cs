/*
 * Keeps the layout elements of one scope in a growable array. The array is built from a native
 * element list and rendered by arranging each element in order onto an output device. Four flags
 * are worked out lazily, each by scanning the array on its first read: page break, type-65024
 * elements, such elements with more than one column, and such elements with page aggregates. The
 * page-break and aggregate scans also recurse into each type-65024 element's detail collection
 * through that collection's own properties.
 */
using System;
using BelleTor.LayoutEngine.LayoutElements;
using Native.Constants;

namespace BelleTor.LayoutEngine
{
	internal class ElementCollection
	{

		private ReportElement[] elements;

		private int count;

		/// <summary>
		/// Each cached answer is paired with a marker; the matching Has property runs its Detect
		/// scan only while the marker is false, so each scan happens once per collection.
		/// </summary>
		private bool hasPageBreak;

		private bool pageBreakChecked;

		private bool hasSubReportWithColumns;

		private bool subReportWithColumnsChecked;

		private bool hasSubReport;

		private bool subReportChecked;

		private bool hasSubReportWithAggFunctions;

		private bool aggFunctionsChecked;

		internal ElementCollection(ILayoutItem scope, Native.Constants.ElementList2 dlexElements)
		{
			// Sized to the native list's Count; each linked native element converts itself against
			// the given scope, filling slots in list order.
			elements = new ReportElement[dlexElements.Count];
			for (Native.Constants.ReportElement current = dlexElements.First; current != null; current = current.Next)
			{
				elements[count++] = current.CreateLayoutElement(scope);
			}
		}

		public void Add(ReportElement element)
		{
			// A null or empty array restarts at four slots and a full one is tripled, so 4 slots
			// become 12, then 36.
			if (elements == null || elements.Length == 0)
			{
				elements = new ReportElement[4];
			}
			else if (count == elements.Length)
			{
				ReportElement[] array = new ReportElement[elements.Length * 3];
				elements.CopyTo(array, 0);
				elements = array;
			}
			elements[count++] = element;
		}

		private void DetectSubReportWithColumns()
		{
			subReportWithColumnsChecked = true;
			for (int i = 0; i < count; i++)
			{
				// Elements with type id 65024 are cast to LayoutBody; only these can add columns,
				// nested detail collections or page aggregates to the flags.
				if (elements[i].ElementTypeId == 65024 && ((LayoutBody)(object)elements[i]).ColumnCount > 1)
				{
					hasSubReportWithColumns = true;
					break;
				}
			}
		}

		private void DetectSubReport()
		{
			subReportChecked = true;
			for (int i = 0; i < count; i++)
			{
				if (elements[i].ElementTypeId == 65024)
				{
					hasSubReport = true;
					break;
				}
			}
		}

		private void DetectPageBreak()
		{
			pageBreakChecked = true;
			for (int i = 0; i < count; i++)
			{
				if (elements[i].ElementTypeId == 61440)
				{
					hasPageBreak = true;
					break;
				}
				// A nested detail collection answers through its own HasPageBreak, so the check
				// recurses through every nesting level.
				if (elements[i].ElementTypeId == 65024 && ((LayoutBody)(object)elements[i]).Detail.Elements != null && ((LayoutBody)(object)elements[i]).Detail.Elements.HasPageBreak)
				{
					hasPageBreak = true;
					break;
				}
			}
		}

		internal bool HasSubReport
		{
			get
			{
				if (!subReportChecked)
				{
					DetectSubReport();
				}
				return hasSubReport;
			}
		}

		internal bool HasSubReportWithColumns
		{
			get
			{
				if (!subReportWithColumnsChecked)
				{
					DetectSubReportWithColumns();
				}
				return hasSubReportWithColumns;
			}
		}

		internal bool HasPageBreak
		{
			get
			{
				if (!pageBreakChecked)
				{
					DetectPageBreak();
				}
				return hasPageBreak;
			}
		}

		internal bool HasSubReportWithAggFunctions
		{
			get
			{
				if (!aggFunctionsChecked)
				{
					DetectSubReportWithAggFunctions();
				}
				return hasSubReportWithAggFunctions;
			}
		}

		private void DetectSubReportWithAggFunctions()
		{
			aggFunctionsChecked = true;
			for (int i = 0; i < count; i++)
			{
				if (elements[i].ElementTypeId != 65024)
				{
					continue;
				}
				// Page aggregates on the element itself end the search; otherwise its nested
				// detail collection decides, and a false answer lets the scan go on to the next
				// element.
				if (((LayoutBody)(object)elements[i]).PageAggregateFunctions.HasAggregateFunctions())
				{
					hasSubReportWithAggFunctions = true;
					break;
				}
				hasSubReportWithAggFunctions = ((LayoutBody)(object)elements[i]).Detail.Elements != null && ((LayoutBody)(object)elements[i]).Detail.Elements.HasSubReportWithAggFunctions;
				if (hasSubReportWithAggFunctions)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Arranges elements in array order; the second overload differs only in the device type
		/// passed to each element's Arrange.
		/// </summary>
		internal void Render(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			for (int i = 0; i < count; i++)
			{
				elements[i].Arrange(outputDevice, context);
			}
		}

		internal void Render(ReportRendering.ExpandableRecord outputDevice, LayoutContext context)
		{
			for (int i = 0; i < count; i++)
			{
				elements[i].Arrange(outputDevice, context);
			}
		}

		/// <summary>
		/// No check against Count here; valid indexes run from 0 to Count minus 1.
		/// </summary>
		public ReportElement this[int index] => elements[index];

		public int Count => count;
	}

}
