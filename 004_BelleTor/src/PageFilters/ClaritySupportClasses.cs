/*
 * Supplies pagination helpers: page filter conditions, a segmented character builder, a layout
 * context that drives the layout passes, and linked-list nodes for element relationships. Each
 * filter overrides Condition.Evaluate to decide whether a page template or sub-report applies. It
 * tests the writer's current page number, an index i passed with a PdfWriter, or the first and
 * last flags of the layout part or sub-report. SegmentValues collects character ranges in
 * fixed-size arrays and joins them in Build. LayoutContext.ApplyLayout lays out every layout part,
 * then calculates aggregate function lists, then writes aggregate page elements. RelationshipSet,
 * RelationshipNode and RecordRelation are linked nodes that hold relationship ids, records and
 * offsets.
 */
using Graphics.BelleTor;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.Data;
using System.Collections.Generic;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using Layout.PageBreaks;
using System;

namespace PageFilters
{
	class EvenPageFilter : Condition
	{

		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter contentWriter)
		{
			// Even page numbers pass, such as pages 2, 4 and 6.
			return contentWriter.PageNumber % 2 == 0;
		}

		internal override bool Evaluate(ReportRendering.SubReportElement subReport, ContentWriter contentWriter)
		{
			return contentWriter.PageNumber % 2 == 0;
		}

		/// <summary>
		/// Here the page is the index i rather than the writer's current page. It is read as
		/// one-based, as in FirstPageFilter and LastPageFilter, so i = 2 passes.
		/// </summary>
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter pdfWriter, int i)
		{
			return i % 2 == 0;
		}

	}
}
namespace PageFilters
{
	class FirstPageFilter : Condition
	{

		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter contentWriter)
		{
			return contentWriter.PageNumber == 1;
		}

		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter pdfWriter, int i)
		{
			return i == 1;
		}

	}
}
namespace PageFilters
{
	class LastPageFilter : Condition
	{

		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter contentWriter)
		{
			// Compared with the document's page count at the time of the call, so a page counts as
			// last only if no later page exists yet.
			return contentWriter.PageNumber == contentWriter.DocumentWriter.Document.Pages.Count;
		}

		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter pdfWriter, int i)
		{
			return i == pdfWriter.Document.Pages.Count;
		}

	}
}
namespace PageFilters
{
	class MiddlePageFilter : Condition
	{

		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter contentWriter)
		{
			// Neither first nor last: with 5 pages, pages 2 to 4 pass, while a one-page or
			// two-page document has no middle page.
			return (contentWriter.PageNumber != 1)
				&& !(contentWriter.PageNumber == contentWriter.DocumentWriter.Document.Pages.Count)
			;
		}

		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter pdfWriter, int i)
		{
			return (i != 1)
				&& !(i == pdfWriter.Document.Pages.Count)
			;
		}

	}
}
namespace PageFilters
{
	class OddPageFilter : Condition
	{
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter contentWriter)
		{
			// Odd page numbers pass, including page 1.
			return contentWriter.PageNumber % 2 == 1;
		}
		
		internal override bool Evaluate(ReportRendering.SubReportElement subReport, ContentWriter contentWriter)
		{
			return contentWriter.PageNumber % 2 == 1;
		}
		
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter pdfWriter, int i)
		{
			return i % 2 == 1;
		}

	}
}
namespace PageFilters
{
	class FirstLayoutPartFilter : Condition
	{
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter contentWriter)
		{
			// Takes the container's flag for the first page of its layout part; the page number is
			// not consulted.
			return container.LayoutPartFirstPage;
		}
		
		internal override bool Evaluate(ReportRendering.SubReportElement subReport, ContentWriter contentWriter)
		{
			return subReport.IsFirstPageSubReport;
		}
		
		/// <summary>
		/// Ignores pdfWriter and i, giving the same answer as the ContentWriter overload.
		/// </summary>
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter pdfWriter, int i)
		{
			return container.LayoutPartFirstPage;
		}
	}
}
namespace PageFilters
{
	class LastLayoutPartFilter : Condition
	{
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter contentWriter)
		{
			return container.LayoutPartLastPage;
		}
		
		internal override bool Evaluate(ReportRendering.SubReportElement subReport, ContentWriter contentWriter)
		{
			return subReport.IsLastPageSubReport;
		}
		
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter pdfWriter, int i)
		{
			return container.LayoutPartLastPage;
		}
	}
}
namespace PageFilters
{
	class InnerLayoutPartFilter : Condition
	{	
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, ContentWriter contentWriter)
		{
			// A page flagged as the first or the last of its part fails, and so does a page
			// flagged as both.
			return !container.LayoutPartFirstPage
				&& !container.LayoutPartLastPage;
		}
		
		internal override bool Evaluate(ReportRendering.SubReportElement subReport, ContentWriter contentWriter)
		{
			// Same rule for a sub-report, using its own first-page and last-page flags.
			return !subReport.IsFirstPageSubReport
				&& !subReport.IsLastPageSubReport;
		}
		
		internal override bool Evaluate(ReportRendering.PageTemplateContainer container, PdfWriter pdfWriter, int i)
		{
			return !container.LayoutPartFirstPage
				&& !container.LayoutPartLastPage;
		}
	}
}
namespace App.Pagination
{
	/// <summary>
	/// Joins character ranges into one array. Capacity is the count given to the constructor;
	/// appending beyond it indexes past the arrays and throws IndexOutOfRangeException.
	/// </summary>
	class SegmentValues
	{
		char[][] segments;
		int[] starts;
		int[] lengths;
		int count = 0;
		/// <summary>
		/// Sum of the stored lengths, used to size the Build result.
		/// </summary>
		int totalLength = 0;

		internal SegmentValues(int count)
		{
			this.segments = new char[count][];
			this.starts = new int[count];
			this.lengths = new int[count];
		}

		internal void Append(string value)
		{
			// The whole string becomes one segment that starts at 0.
			char[] chars = value.ToCharArray();
			
			this.segments[this.count] = chars;
			this.starts[this.count] = 0;
			this.lengths[this.count++] = chars.Length;			
			totalLength += chars.Length;
		}

		internal void Append(char[] value, int start, int length)
		{
			// The array itself is stored, not copied, so changes to it before Build appear in the
			// output.
			this.segments[this.count] = value;
			this.starts[this.count] = start;
			this.lengths[this.count++] = length;
			totalLength += length;
		}

		/// <summary>
		/// Stores value[start..start+length) minus every absolute index listed in removeAll, copied
		/// to a new array. The result is sized length − removeAll.Count, so the indices must be
		/// distinct and inside the range. Example: abcdef with start 1, length 4 and removeAll [2]
		/// gives bde. A null list behaves like the three-argument overload.
		/// </summary>
		internal void Append(char[] value, int start, int length, List<int> removeAll)
		{
			if (removeAll != null)
			{
				char[] filtered = new char[length - removeAll.Count];
				int index = 0;
				for (int i = start; i < start + length; i++)
				{
					bool removed = false;
					// Searches removeAll linearly for each character, so the cost grows with
					// length × removeAll.Count.
					foreach (int j in removeAll)
					{
						if (i == j)
						{
							removed = true;
							break;
						}
					}
					if (!removed)
					{
						filtered[index++] = value[i];
					}
				}

				this.segments[this.count] = filtered;
				this.starts[this.count] = 0;
				this.lengths[this.count++] = filtered.Length;
				this.totalLength += filtered.Length;

				return;
			}

			this.segments[this.count] = value;
			this.starts[this.count] = start;
			this.lengths[this.count++] = length;
			totalLength += length;
		}

		internal char[] Build()
		{
			// Segments are copied back to back in append order.
			char[] returnvalue = new char[this.totalLength];
			int start = 0;

			for (int i = 0; i < this.count; i++)
			{
				Array.Copy(this.segments[i], this.starts[i], returnvalue, start, this.lengths[i]);

				start += this.lengths[i];
			}
			return returnvalue;
		}

		internal int Count
		{
			get
			{
				return this.count;
			}
			// Setting Count drops later segments, for example to return to an earlier mark. It
			// recomputes totalLength from the first value lengths, and the next Append overwrites
			// the dropped slots.
			set
			{
				this.count =value;
				this.totalLength = 0;
				for (int i = 0; i < value; i++)
				{
					this.totalLength += this.lengths[i];
				}
			}
		}

	}
}
namespace App.Pagination
{
    partial class LayoutContext : global::BelleTor.LayoutEngine.LayoutContext
    {
        PdfResources document;
        DocumentLayout documentLayout;
        LayoutData data;
        DataBinding.AggregateFunctionValues aggregateFunctionValues;
        DataBinding.AggregatePageElements aggregatePageElements;

        /// <summary>
        /// The data source is wrapped in a LayoutData bound to the document layout.
        /// </summary>
        internal LayoutContext(PdfResources document, DocumentLayout documentLayout, ObjectDataSource context)
        {
            this.document = document;
            this.documentLayout = documentLayout;
            this.data = new LayoutData(documentLayout, context);
        }

        internal override void ApplyLayout()
        {
            LayoutSectionList layoutParts = documentLayout.LayoutParts;

            // Both aggregate holders are created only when some layout part has aggregate function
            // lists; otherwise AggregateFunctionValues and AggregatePageElements return null.
            if (layoutParts.HasAggregateFunctionLists)
            {
                aggregatePageElements = new DataBinding.AggregatePageElements();
                aggregateFunctionValues = new DataBinding.AggregateFunctionValues(layoutParts);
            }

            //layout all records.
            for (int i = 0; i < layoutParts.Count; i++)
            {
                // Every part is laid out before any aggregate is calculated, so the calculations
                // see all records.
                layoutParts[i].ApplyLayout(this);
            }


            //aggregate function lists are in reverse order so that those objects that need results from other aggregate functions can get them before
            //they are done....

            for (int i = 0; i < layoutParts.Count; i++)
            {
                // Each part is read through ILayoutItem; parts with a null or empty list are
                // skipped.
                DataBinding.AggregateFunction2 aggregateFunctionList = ((ILayoutItem)(layoutParts[i])).AggregateFunctions;

                if (aggregateFunctionList != null)
                    if (aggregateFunctionList.Count > 0)
                    {
                        aggregateFunctionList.CalculateAll(this);
                    }
            }

            //aggregate page element lists...  
            for (int i = 0; i < layoutParts.Count; i++)
            {
                // Only fixed pages (AggregatePageLayout) carry their own aggregate elements.
                if (layoutParts[i] is AggregatePageLayout)
                {
                    AggregatePageLayout report = (AggregatePageLayout)layoutParts[i];

                    if (report.AggregatePageElements != null)
                    {
                        report.AggregatePageElements.Write(this, false);
                    }
                }
            }
        }

        internal override DataBinding.AggregateFunctionValues AggregateFunctionValues
        {
            get
            {
                return aggregateFunctionValues;
            }
        }

        internal override DataBinding.AggregatePageElements AggregatePageElements
        {
            get
            {
                return aggregatePageElements;
            }
        }

        public override LayoutData Data
        {
            get
            {
                return data;
            }
        }

        public override PdfResources Document
        {
            get
            {
                return document;
            }
        }

        internal override NamedParameters Parameters
        {
            get
            {
                // This context has no named parameters; callers get null.
                return null;
            }
       }

        public override DocumentLayout DocumentLayout
        {
            get
            {
                return documentLayout;
            }
        }

         /// <summary>
         /// This context does not support alternate rows, row reset or advance, page width or template; any
         /// access throws.
         /// </summary>
         internal override AlternateRowKind AlternateRow
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        internal override void ResetRowState()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override void NextRow()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override float PageWidth
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        internal override ReportRendering.TemplateSection Template
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        internal override LayoutContext GetLayoutState()
        {
            // The context serves as its own layout state.
            return this;
        }
    }
}
namespace App.Pagination
{
	/// <summary>
	/// Append-only singly linked list of RelationshipNode, read from First by following Next.
	/// </summary>
	class RelationshipSet
	{
		internal RelationshipNode head = null;
		internal RelationshipNode tail = null;

		internal void AddTabStop(short elementId)
		{
			if (this.head == null)
			{
				// The first node is both head and tail.
				this.head = tail = new RelationshipNode(elementId);
			}
			else
			{
				RelationshipNode link = new RelationshipNode(elementId);
				this.tail.next = link;
				this.tail = link;
			}
		}

		internal void AddTabStop(short elementId, ElementRelationship align)
		{
			if (this.head == null)
			{
				this.head = tail = new RelationshipNode(elementId, align);
			}
			else
			{
				RelationshipNode link = new RelationshipNode(elementId, align);
				this.tail.next = link;
				this.tail = link;
			}
		}

		internal RelationshipNode First
		{
			get { return this.head; }
		}
	}
}
namespace App.Pagination
{
    /// <summary>
    /// Doubly linked node that holds a record and its vertical position; Next and Previous are
    /// aliases for right and left.
    /// </summary>
    class RecordRelation
    {
        internal Units.Length2 position;
        internal ReportRendering.ElementRecord tabTarget;
        internal RecordRelation left = null;
        internal RecordRelation right = null;

        internal RecordRelation(Units.Length2 top, ReportRendering.ElementRecord geometry)
        {
            this.position = top;
            this.tabTarget = geometry;
        }

        internal RecordRelation Next
        {
            get { return this.right; }
            set { this.right = value; }
        }

        internal RecordRelation Previous
        {
            get { return this.left; }
            set { this.left = value; }
        }

        internal ReportRendering.ElementRecord Record
        {
            get { return this.tabTarget; }
        }

        internal Units.Length2 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

    }
}
namespace App.Pagination
{
	class RelationshipNode
	{
		/// <summary>
		/// -32768 is Int16.MinValue, the same value LayoutBody uses for an unassigned relationship
		/// id; both constructors overwrite it.
		/// </summary>
		internal short elementId = -32768;
		/// <summary>
		/// Null until assigned through Record.
		/// </summary>
		internal ReportRendering.ElementRecord record = null;
		internal RelationshipNode next = null;
		internal Units.Length2 position = Units.Length2.Zero;
		/// <summary>
		/// Center unless the two-argument constructor gives another alignment.
		/// </summary>
		internal ElementRelationship alignment = ElementRelationship.Center;

		internal RelationshipNode(short elementId)
		{
			this.elementId = elementId;
			this.next = null;
		}

		internal RelationshipNode(short elementId, ElementRelationship align)
		{
			this.elementId = elementId;
			this.alignment = align;
			this.next = null;
		}

		internal RelationshipNode Next
		{
			get { return this.next; }
		}

		/// <summary>
		/// Returns the id passed as elementId to the constructor.
		/// </summary>
		internal short RelationshipId
		{
			get { return this.elementId; }
		}

		internal ReportRendering.ElementRecord Record
		{
			get { return this.record; }
			set { this.record = value; }
		}

		internal Units.Length2 Offset
		{
			get { return this.position; }
			set { this.position = value; }
		}

		internal ElementRelationship Alignment
		{
			get { return this.alignment; }
		}
	}
}
