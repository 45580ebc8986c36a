using System;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.Data;
using BelleTor.LayoutEngine.LayoutElements;
using DataBinding;
using Graphics.BelleTor;
using Layout.PageBreaks;
using ReportRendering;
using Units;

namespace App.Pagination
{
	/// <summary>
	/// One run of a report over its data: the context its elements are laid out in (the run's
	/// data, document and aggregate values, with the report's own row alternation and page
	/// aggregate elements), and the driver that lays out a record for each data row, splits the
	/// records over pages with LayoutPartBuilder and totals the page aggregates of each page.
	/// </summary>
	internal class ReportPart : BelleTor.LayoutEngine.LayoutContext
	{
		private FixedLayout report;
		private LayoutContext context;
		private HeaderRenderer header;
		private FooterRenderer footer;
		private TemplateSection template;
		private AggregatePageElements aggregatePageElements;
		private StructureElement tag;
		private int rowIndex;
		private AlternateRowKind firstRow = AlternateRowKind.Odd;

		internal ReportPart(FixedLayout report, LayoutContext context)
		{
			this.report = report;
			this.context = context;
		}

		internal FixedLayout Report
		{
			get { return this.report; }
		}

		internal HeaderRenderer Header
		{
			get { return this.header; }
		}

		internal FooterRenderer Footer
		{
			get { return this.footer; }
		}

		/// <summary>
		/// The top of the footer: the page body's height less the footer's.
		/// </summary>
		internal float BottomY
		{
			get { return this.report.PageDimensions.Body.Height - this.report.Footer.Height; }
		}

		/// <summary>
		/// The structure element of the report in tagged output.
		/// </summary>
		internal StructureElement Tag
		{
			get
			{
				if (this.tag == null)
				{
					this.tag = new StructureElement(new StructureTagElement(this.report.Id, StructureTagType.Section));
				}
				return this.tag;
			}
		}

		/// <summary>
		/// Lays the report out: one record per data row, split over as many pages as needed, then
		/// the page totals of each page.
		/// </summary>
		internal override void ApplyLayout()
		{
			if (this.report.Template2 != null)
			{
				this.template = new TemplateSection(this, this.report.Template2);
			}
			this.header = new HeaderRenderer(this, this.report.Header);
			this.footer = new FooterRenderer(this, this.report.Footer);

			RecordList records = new RecordList(this.report);
			this.Data.OpenSubReportData(this.report.Id, this.report.DataName, this);
			RecordSet data = this.Data.CurrentReportData;
			PageScope pageScope = this.report.PageAggregateFunctions;
			if (data.HasData)
			{
				int index = -1;
				do
				{
					ExpandableRecord record = this.report.Detail.CreateRecord(this);
					record.IndexNumber = ++index;
					records.AddRecord(record);
					if (pageScope != null && pageScope.HasAggregateFunctions())
					{
						pageScope.AggregateFunctions.UpdateValues(this);
					}
					this.NextRow();
					LayoutBody.WriteSubReports(this, this.report.SubReportList);
				}
				while (data.MoveNext(this));
			}
			this.Data.CloseSubReportData();
			// Sub-reports are measured (nested ones first), then each record grows by what its
			// sub-reports and expandable elements add.
			ExpanderSet.RunExpanders(records);
			for (RecordBase record = records.Head_S; record != null; record = record.Next)
			{
				((ExpandableRecord)record).ApplyExpansions();
			}

			int firstPage = this.context.Document.Pages.Count;
			Length2 available = Length2.FromSingle(this.report.PageDimensions.Body.Height - this.report.Header.Height - this.report.Footer.Height);
			new LayoutPartBuilder(available, this.report, false).SplitAndLayout(records, this.report, this.context, this, false, true);

			if (pageScope != null && pageScope.HasAggregateFunctions())
			{
				for (int i = firstPage; i < this.context.Document.Pages.Count; i++)
				{
					ReportPage page = this.context.Document.Pages[i] as ReportPage;
					if (page != null)
					{
						page.DrawAggregates(this);
					}
				}
				pageScope.AggregatePageElements.Write(this, true);
			}
			if (this.aggregatePageElements != null && this.aggregatePageElements.Count > 0)
			{
				// Every record is laid out, so the report's own totals are final.
				if (this.AggregateFunctionValues != null)
				{
					this.report.AggregateFunctions.CalculateAll(this);
				}
				this.aggregatePageElements.Write(this, false);
			}
		}

		internal override DataBinding.AggregateFunctionValues AggregateFunctionValues
		{
			get { return this.context.AggregateFunctionValues; }
		}

		internal override LayoutContext GetLayoutState()
		{
			return this.context;
		}

		/// <summary>
		/// Elements of the report whose values wait for the report's totals.
		/// </summary>
		internal override DataBinding.AggregatePageElements AggregatePageElements
		{
			get
			{
				if (this.aggregatePageElements == null)
				{
					this.aggregatePageElements = new DataBinding.AggregatePageElements();
				}
				return this.aggregatePageElements;
			}
		}

		internal override float PageWidth
		{
			get { return this.report.PageDimensions.Body.Width; }
		}

		public override LayoutData Data
		{
			get { return this.context.Data; }
		}

		public override PdfResources Document
		{
			get { return this.context.Document; }
		}

		internal override NamedParameters Parameters
		{
			get { return this.context.Parameters; }
		}

		public override DocumentLayout DocumentLayout
		{
			get { return this.context.DocumentLayout; }
		}

		/// <summary>
		/// The next record starts again with the first row kind.
		/// </summary>
		internal override void ResetRowState()
		{
			this.rowIndex = 0;
		}

		/// <summary>
		/// Moves on to the next record's row.
		/// </summary>
		internal override void NextRow()
		{
			this.rowIndex++;
		}

		/// <summary>
		/// Whether the current row is odd or even (the first row is odd, or as set).
		/// </summary>
		internal override AlternateRowKind AlternateRow
		{
			get
			{
				if (this.rowIndex % 2 == 0)
				{
					return this.firstRow;
				}
				return this.firstRow == AlternateRowKind.Odd ? AlternateRowKind.Even : AlternateRowKind.Odd;
			}
			set
			{
				this.firstRow = value;
				this.rowIndex = 0;
			}
		}

		internal override TemplateSection Template
		{
			get { return this.template; }
		}
	}
}
