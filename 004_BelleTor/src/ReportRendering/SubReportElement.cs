/*
 * Lays out a sub-report inside a page by reading its data rows into a list of expandable records,
 * measuring them, and drawing the header, the records and the footer at the element's position.
 * During pagination the engine asks AdjustHeight for a split action and CreateSplit for the part
 * that continues on the next page or column. For multi-column sub-reports, TrySplitIntoColumns
 * first builds one record list per column, and later parts step through those lists. Page
 * aggregate values captured after layout are carried by reference into every split part. They are
 * merged back into the layout context when the element is drawn or its page is finished, and
 * nested sub-reports are handled recursively.
 */
using System.Collections;
using Aggregates;
using System.Collections.Specialized;
using App.Pagination;
using App.Tables;
using Core.BelleTor.IO;
using DataBinding;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.Layout;
using BelleTor.LayoutEngine.LayoutElements;
using BelleTor.PageElements;
using Graphics.BelleTor;
using Layout.PageBreaks;
using Native.Constants;
using Units;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace ReportRendering
{
	internal class SubReportElement : DocumentElement, IExpandableElement
	{
		/// <summary>
		/// Layout definition being rendered; every split part and copy refers to the same instance.
		/// </summary>
		private LayoutBody subReport;

		private HeaderSection header;

		private SubReportFooter footer;

		/// <summary>
		/// Records drawn by Draw; in column mode this is the list for the column at columnIndex,
		/// and it stays null when the data source had no rows.
		/// </summary>
		private RecordList records;

		/// <summary>
		/// MeasureRecords adds only record heights here; Render, CreateSplit and
		/// TrySplitIntoColumns add or replace the header and footer share.
		/// </summary>
		private Length2 height;

		private bool layoutFlag;

		/// <summary>
		/// Set on both the original and the part that CreateSplit returns; ApplyPageAggregates
		/// merges and releases page values only while this is false.
		/// </summary>
		private bool isSplitted;

		private Length2 x;

		private Length2 y;

		/// <summary>
		/// Page aggregate values and pending aggregate page elements taken by StorePageAggregates;
		/// split parts share this object rather than copying it.
		/// </summary>
		private AggregateState pageValues;

		/// <summary>
		/// While set, CreateSplit splits records even when the sub-report has several columns; each
		/// path that decides to defer clears it.
		/// </summary>
		private bool pageBreakPending;

		/// <summary>
		/// One ColumnRecordList per column, built by TrySplitIntoColumns and shared by every part
		/// created from it; null outside column mode.
		/// </summary>
		private ArrayList columnRecords;

		private int columnIndex;

		/// <summary>
		/// Pre-split copy of records kept so that TrySplitIntoColumns can revert or start again
		/// from the unsplit list.
		/// </summary>
		private RecordList savedRecords;

		/// <summary>
		/// Height before column splitting or expansion; Render reports growth relative to this
		/// value.
		/// </summary>
		private Length2 initialHeight = Length2.Zero;

		private short relationshipId = -32768;

		/// <summary>
		/// After a split the original keeps its first-page flag and the new part gets false; the
		/// last-page flag moves from the original to the new part.
		/// </summary>
		private bool isFirstPage = true;

		private bool isLastPage = true;

		/// <summary>
		/// Builds the element from the definition before any data is read; height is left for
		/// MeasureRecords to accumulate.
		/// </summary>
		internal SubReportElement(LayoutBody subReport, bool layoutFlag)
		{
			SetFullLicenseLevel();
			this.subReport = subReport;
			this.x = (Length2)subReport.X;
			this.y = (Length2)subReport.Y;
			this.relationshipId = subReport.RelationshipId;
			this.layoutFlag = layoutFlag;
			this.initialHeight = (Length2)subReport.Height;
		}

		/// <summary>
		/// Builds a continuation part at top whose height is recordsHeight plus header and footer;
		/// for example 300 + (40 + 20) gives 360.
		/// </summary>
		internal SubReportElement(Length2 top, LayoutBody subReport, Length2 recordsHeight)
		{
			SetFullLicenseLevel();
			this.subReport = subReport;
			this.x = (Length2)subReport.X;
			this.y = top;
			this.height = recordsHeight + (Length2)(subReport.Header.Height + subReport.Footer.Height);
			this.relationshipId = subReport.RelationshipId;
		}

		/// <summary>
		/// Copy used by Clone; both record lists are cloned with their columns, while header,
		/// footer, columnRecords and pageValues are shared with the source.
		/// </summary>
		internal SubReportElement(SubReportElement source)
		{
			SetFullLicenseLevel();
			this.x = source.x;
			this.y = source.y;
			this.subReport = source.subReport;
			this.height = source.height;
			this.layoutFlag = source.layoutFlag;
			this.relationshipId = source.relationshipId;
			if (source.savedRecords != null)
			{
				this.savedRecords = source.savedRecords.CloneWithColumns(true);
			}
			this.columnRecords = source.columnRecords;
			this.columnIndex = source.columnIndex;
			// Assumes source.records is set; this line does not check for null.
			this.records = source.records.CloneWithColumns(true);
			this.pageValues = source.LayoutSubReportPageValues;
			this.isSplitted = source.IsSplittedSubReport;
			this.header = source.header;
			this.footer = source.footer;
			this.isFirstPage = source.isFirstPage;
			this.isLastPage = source.isLastPage;
			this.initialHeight = source.initialHeight;
			this.pageBreakPending = source.pageBreakPending;
		}

		/// <summary>
		/// Starts row alternation at Odd inside the sub-report and restores the caller's
		/// alternation afterward, so the outer report's striping is unaffected.
		/// </summary>
		internal void LayoutSubReport(LayoutContext context)
		{
			AlternateRowKind alternateRow = context.AlternateRow;
			context.AlternateRow = AlternateRowKind.Odd;
			if (this.subReport.GroupByField != null)
			{
				LayoutGrouped(context);
			}
			else
			{
				LayoutUngrouped(context);
			}
			context.AlternateRow = alternateRow;
		}

		/// <summary>
		/// Opens the sub-report's own data, builds the header and footer, then creates one record
		/// per row, numbered from 0, laying out nested sub-reports after each row; with no rows,
		/// records stays null.
		/// </summary>
		internal void LayoutUngrouped(LayoutContext context)
		{
			context.Data.OpenSubReportData(this.subReport.Id, this.subReport.DataName, context);
			this.header = new HeaderSection(context, this.subReport.Header);
			this.footer = new SubReportFooter(context, this.subReport.Footer);
			if (context.Data.CurrentReportData.HasData)
			{
				this.records = new RecordList((LayoutInfo)this.subReport);
				// Starts at -1 so the pre-increment numbers the first record 0;
				// ApplyPageAggregates uses these numbers to find each record's accumulated values.
				int i = -1;
				do
				{
					ExpandableRecord record = this.subReport.Detail.CreateRecord(context);
					record.IndexNumber = ++i;
					this.records.AddRecord(record);
					context.NextRow();
					LayoutBody.WriteSubReports(context, this.subReport.SubReportList);
				}
				while (context.Data.CurrentReportData.MoveNext(context));
			}
			context.Data.CloseSubReportData();
			// Runs after the data is closed; it reads only the context's aggregate values.
			StorePageAggregates(context);
		}

		/// <summary>
		/// Applies each record's expansions and adds its height to height; a second call would add
		/// the record heights again.
		/// </summary>
		internal void MeasureRecords()
		{
			if (this.records == null)
			{
				return;
			}
			for (ExpandableRecord record = (ExpandableRecord)this.records.Head_S; record != null; record = (ExpandableRecord)record.Next)
			{
				record.ApplyExpansions();
				this.height = this.height + record.Height;
			}
		}

		/// <summary>
		/// Works like LayoutUngrouped but reads the data already open in the context and stops at
		/// the first row whose group-by value differs from the first row's. EndGroup is called even
		/// when there is no data.
		/// </summary>
		private void LayoutGrouped(LayoutContext context)
		{
			this.header = new HeaderSection(context, this.subReport.Header);
			this.footer = new SubReportFooter(context, this.subReport.Footer);
			if (context.Data.CurrentReportData.HasData)
			{
				context.Data.CurrentReportData.BeginGroup();
				this.records = new RecordList((LayoutInfo)this.subReport);
				int i = -1;
				do
				{
					ExpandableRecord record = this.subReport.Detail.CreateRecord(context);
					record.IndexNumber = ++i;
					this.records.AddRecord(record);
					context.NextRow();
					LayoutBody.WriteSubReports(context, this.subReport.SubReportList);
				}
				while (MoveNextInGroup(context, this.subReport.GroupByField.Variable.GetObject(context)));
			}
			context.Data.CurrentReportData.EndGroup();
			StorePageAggregates(context);
		}

		/// <summary>
		/// Updates query aggregates for the current row, advances, and tells whether the new row is
		/// in the same group: "A" then "A" gives true, "A" then "B" false, null then "B" false,
		/// both null true, and "A" then null true.
		/// </summary>
		private bool MoveNextInGroup(LayoutContext context, object groupValue)
		{
			if (this.subReport.Query != null && this.subReport.Query.HasAggregateFunctions)
			{
				this.subReport.Query.AggregateFunctions.UpdateValues(context);
			}
			if (context.Data.CurrentReportData.MoveNext(context))
			{
				object value = "";
				if (this.subReport.Query != null)
				{
					value = this.subReport.GroupByField.Variable.GetObject(context);
				}
				if (value != null || groupValue == null)
				{
					if (groupValue != null)
					{
						return groupValue.Equals(value);
					}
					return value == null;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves page aggregate values out of the context into a private dictionary, so that later
		/// rows do not add to them, and takes the definition's pending aggregate page elements;
		/// without page aggregate functions, pageValues stays unchanged.
		/// </summary>
		private void StorePageAggregates(LayoutContext context)
		{
			PageScope pageAggregateFunctions = this.subReport.PageAggregateFunctions;
			if (pageAggregateFunctions.AggregateFunctions.Count != 0)
			{
				HybridDictionary hybridDictionary = new HybridDictionary();
				for (AggregateFunction2.AggregateFunctionNode node = pageAggregateFunctions.AggregateFunctions.First; node != null; node = node.Next)
				{
					// HybridDictionary.Add throws on a duplicate key, so each function must appear
					// once in the list.
					hybridDictionary.Add(node.Function, context.AggregateFunctionValues[node.Function]);
					context.AggregateFunctionValues.Remove(node.Function);
				}
				AggregateState state = new AggregateState();
				state.AggregatePageElementList = this.subReport.PageAggregateFunctions.AggregatePageElements;
				// Clearing the definition's list leaves these elements owned by this element's
				// state alone.
				this.subReport.PageAggregateFunctions.AggregatePageElements = null;
				state.AggregateFunctionValues = hybridDictionary;
				this.pageValues = state;
			}
		}

		/// <summary>
		/// Draws inside a Division structure tag for the sub-report, after merging stored page
		/// aggregates into the definition's LayoutWriter context; nothing is drawn when there are
		/// no records.
		/// </summary>
		public override void Draw(ContentWriter writer)
		{
			if (this.records == null)
			{
				return;
			}
			StructureElement containerTag = writer.ContainerTag;
			StructureElement subReportTag = new StructureElement((StructureTagType)new StructureTagElement(this.subReport.Id, StructureTagType.Division));
			subReportTag.Parent = containerTag;
			writer.ContainerTag = subReportTag;
			MergeSubReportAggregates(this.subReport.LayoutWriter, writer);
			Length2 top = this.y;
			if (this.header != null)
			{
				writer.SetDimensionsShift((float)this.x, (float)top, 0f, 0f);
				this.header.LayoutRecord(this, writer);
				writer.ResetDimensions();
			}
			if (writer.Document.Tag != null)
			{
				StructureElement detailTag = new StructureElement((StructureTagType)new StructureTagElement(this.subReport.Detail.Id, StructureTagType.Section));
				detailTag.Parent = writer.ContainerTag;
				writer.ContainerTag = detailTag;
			}
			// Records start below the header, for example y 100 with a 40-high header gives 140;
			// Arrange returns the y below the last record, which becomes the footer top.
			top = this.records.Arrange(writer, this.x, top + (Length2)this.subReport.Header.Height);
			if (writer.Document.Tag != null)
			{
				writer.ContainerTag = subReportTag;
			}
			if (this.footer != null)
			{
				writer.SetDimensionsShift((float)this.x, (float)top, 0f, 0f);
				this.footer.DrawFooter(this, writer);
				writer.ResetDimensions();
			}
			if (writer.Document.Tag != null)
			{
				writer.ContainerTag = containerTag;
			}
		}

		/// <summary>
		/// Feeds the stored values to the page aggregate functions for the writer's page, copies
		/// each accumulator back into the context, and writes the pending aggregate elements; it
		/// does nothing when no values are stored.
		/// </summary>
		internal void MergeSubReportAggregates(LayoutContext context, ContentWriter writer)
		{
			if (this.LayoutSubReportPageValues != null)
			{
				PdfPage page = null;
				if (writer != null)
				{
					// The page stays null when the writer's page is not a PdfPage or when no
					// writer is passed.
					page = writer.Page as PdfPage;
				}
				HybridDictionary aggregateFunctionValues = this.LayoutSubReportPageValues.AggregateFunctionValues;
				PageScope pageAggregateFunctions = this.SubReport.PageAggregateFunctions;
				pageAggregateFunctions.AggregateFunctions.UpdatePageValues(aggregateFunctionValues, page);
				for (AggregateFunction2.AggregateFunctionNode node = pageAggregateFunctions.AggregateFunctions.First; node != null; node = node.Next)
				{
					context.AggregateFunctionValues[node.Function] = (AggregateAccumulator)aggregateFunctionValues[node.Function];
				}
				this.LayoutSubReportPageValues.AggregatePageElementList.Write(context, true);
			}
		}

		internal ArrayList ColumnRecordList => this.columnRecords;

		internal int ColumnRecordListIndex => this.columnIndex;

		/// <summary>
		/// Only the position changes; height stays as it is.
		/// </summary>
		internal override void MoveUp(Length2 offset)
		{
			this.y = this.y - offset;
		}

		internal override Length2 Top => this.y;

		internal override Length2 Bottom => this.y + this.height;

		internal RecordList Records
		{
			get
			{
				return this.records;
			}
			set
			{
				this.records = value;
			}
		}

		internal HeaderSection Header
		{
			set
			{
				this.header = value;
			}
		}

		internal SubReportFooter Footer
		{
			set
			{
				this.footer = value;
			}
		}

		internal override short RelationshipId => this.relationshipId;

		internal void SetRelationshipId(short relationshipId)
		{
			this.relationshipId = relationshipId;
		}

		internal LayoutBody SubReport => this.subReport;

		/// <summary>
		/// Reports how far this element grows or shrinks against its design span. With no records
		/// it collapses: design Y 200 and height 50 give the span 200 to 250 shrinking by 50.
		/// Otherwise the header and footer are added first: records 300, header 40, footer 20 and
		/// initial height 100 give a growth of 260.
		/// </summary>
		void IExpandableElement.Render(ExpansionState state)
		{
			if (this.records == null)
			{
				state.Append((Length2)this.subReport.Y, (Length2)this.subReport.Y + (Length2)this.subReport.Height, -(Length2)this.subReport.Height);
				return;
			}
			// In column mode the span is measured from the current Top rather than the design Y,
			// because a part can sit elsewhere after a split.
			if (this.columnRecords != null)
			{
				this.height = this.height + (Length2)(this.subReport.Header.Height + this.subReport.Footer.Height);
				state.Append(this.Top, this.Top + this.initialHeight, this.height - this.initialHeight);
				return;
			}
			this.height = this.height + (Length2)(this.subReport.Header.Height + this.subReport.Footer.Height);
			state.Append((Length2)this.subReport.Y, (Length2)this.subReport.Y + (Length2)this.subReport.Height, this.height - this.initialHeight);
		}

		/// <summary>
		/// Shifts y by the expansion that the draw context records for positions above it.
		/// </summary>
		internal override void ApplyState(DrawContext context)
		{
			this.y = this.y + context.GetExpansion(this.y);
		}

		/// <summary>
		/// Chooses the split action for the space left. A multi-column sub-report with no columns
		/// computed and no pending break defers. Header and footer heights are reserved first, so
		/// 500 available with a 40 header and 20 footer leaves 440.
		/// </summary>
		internal override Length2 AdjustHeight(Length2 available)
		{
			if (this.subReport.ColumnCount > 1 && !this.pageBreakPending && (this.columnRecords == null || this.columnRecords.Count == 0))
			{
				return LayoutPartBuilder.SplitActionDefer;
			}
			Length2 reserved = Length2.Zero;
			if (this.header != null)
			{
				reserved = reserved + (Length2)this.subReport.Header.Height;
			}
			if (this.footer != null)
			{
				reserved = reserved + (Length2)this.subReport.Footer.Height;
			}
			Length2 remaining = available - reserved;
			// Past the first column, a column that fits in the remaining space gives a column
			// break; a column that does not fit gives a deferral.
			if (this.subReport.ColumnCount > 1 && this.columnRecords != null && this.columnRecords.Count > 0 && this.columnIndex > 0)
			{
				if (((ColumnRecordList)this.columnRecords[this.columnIndex]).MeasureByColumn() > remaining)
				{
					if (this.pageBreakPending)
					{
						this.pageBreakPending = false;
					}
					return LayoutPartBuilder.SplitActionDefer;
				}
				return LayoutPartBuilder.SplitActionColumnBreak;
			}
			return GetSplitActionForHeight(remaining);
		}

		/// <summary>
		/// Returns a column break when something fits: no records at all, or a first record
		/// strictly shorter than the space. A first record that does not fit is tried with break
		/// candidates only when AutoSplit or a pending break allows it, and the result is a
		/// deferral if the splitter keeps nothing.
		/// </summary>
		private Length2 GetSplitActionForHeight(Length2 available)
		{
			if (available <= Length2.Zero)
			{
				if (this.pageBreakPending)
				{
					this.pageBreakPending = false;
				}
				return LayoutPartBuilder.SplitActionDefer;
			}
			if (this.records.Head_S == null)
			{
				return LayoutPartBuilder.SplitActionColumnBreak;
			}
			if (available > this.records.Head_S.Height)
			{
				return LayoutPartBuilder.SplitActionColumnBreak;
			}
			if (this.subReport.Detail.AutoSplit || this.pageBreakPending)
			{
				RecordBase head = this.records.Head_S;
				NodeChain chain = new NodeChain();
				ArrayList breaks = new ArrayList();
				ZoneSplitter.CollectBreakCandidates(chain, available, head);
				ZoneSplitter splitter = new ZoneSplitter(available);
				splitter.ApplyBreaks(chain, available, false, null, breaks, this.layoutFlag);
				if (chain.Head == null)
				{
					if (this.pageBreakPending)
					{
						this.pageBreakPending = false;
					}
					return LayoutPartBuilder.SplitActionDefer;
				}
				return LayoutPartBuilder.SplitActionColumnBreak;
			}
			if (this.pageBreakPending)
			{
				this.pageBreakPending = false;
			}
			return LayoutPartBuilder.SplitActionDefer;
		}

		/// <summary>
		/// Splits off the content that does not fit. In single-column mode, or with a pending
		/// break, the builder moves records into remainder, which becomes a new part. In column
		/// mode it advances to the next precomputed column. It returns null when no further content
		/// is left.
		/// </summary>
		internal override DocumentElement CreateSplit(Length2 available)
		{
			if (this.savedRecords != null)
			{
				this.savedRecords = null;
			}
			Length2 splitHeight = (Length2)0f;
			HeaderSection savedHeader = this.header;
			SubReportFooter savedFooter = this.footer;
			// Header and footer heights are subtracted so the builder measures only the record
			// area.
			if (this.header != null)
			{
				available = available - (Length2)this.subReport.Header.Height;
			}
			if (this.footer != null)
			{
				available = available - (Length2)this.subReport.Footer.Height;
			}
			LayoutPartBuilder builder = new LayoutPartBuilder(available, this.subReport, true);
			RecordList remainder = new RecordList((LayoutInfo)this.subReport);
			if (this.subReport.ColumnCount <= 1 || this.pageBreakPending)
			{
				builder.LayoutElement(this.records, ref remainder, this.layoutFlag, this.subReport, this.pageBreakPending);
				if (this.pageBreakPending)
				{
					this.pageBreakPending = false;
				}
			}
			else
			{
				// Null is returned when this is the last column or the index is already past the
				// end.
				if (this.columnRecords.Count == this.columnIndex + 1 || this.columnIndex >= this.columnRecords.Count)
				{
					return null;
				}
				this.columnIndex++;
				// The new part's height covers all columns from the new index onward; see
				// MeasureRemainingColumns.
				SubReportElement nextPart = new SubReportElement(Length2.Zero, this.subReport, MeasureRemainingColumns());
				nextPart.columnRecords = this.columnRecords;
				nextPart.columnIndex = this.columnIndex;
				nextPart.records = (ColumnRecordList)this.columnRecords[this.columnIndex];
				nextPart.header = this.header;
				nextPart.footer = this.footer;
				nextPart.layoutFlag = this.layoutFlag;
				nextPart.relationshipId = this.relationshipId;
				nextPart.pageValues = this.pageValues;
				nextPart.isSplitted = true;
				this.isSplitted = true;
				// Both branches leave the new part's isFirstPage false.
				if (this.isFirstPage)
				{
					nextPart.isFirstPage = false;
				}
				else
				{
					nextPart.isFirstPage = this.isFirstPage;
				}
				nextPart.isLastPage = this.isLastPage;
				this.isLastPage = false;
				// This part keeps the header, the footer and the current column's height.
				this.height = (Length2)(this.subReport.Header.Height + this.subReport.Footer.Height) + ((ColumnRecordList)this.records).MeasureByColumn();
				if (nextPart.records == null || nextPart.records.Head_S == null)
				{
					return null;
				}
				return nextPart;
			}
			// When nothing stayed on this page, the element takes all the records and returns
			// itself as the next part.
			if (this.records.Head_S == null)
			{
				this.records = remainder;
				return this;
			}
			// Sums the remainder's record heights for the new part's height.
			for (RecordBase record = remainder.Head_S; record != null; record = record.Next)
			{
				splitHeight = splitHeight + record.Height;
			}
			if (remainder.Head_S != null)
			{
				SubReportElement remainderPart = new SubReportElement(Length2.Zero, this.subReport, splitHeight);
				remainderPart.Header = savedHeader;
				remainderPart.Footer = savedFooter;
				remainderPart.Records = remainder;
				remainderPart.layoutFlag = this.layoutFlag;
				remainderPart.SetRelationshipId(this.relationshipId);
				remainderPart.isSplitted = true;
				this.isSplitted = true;
				remainderPart.pageValues = this.pageValues;
				if (this.isFirstPage)
				{
					remainderPart.isFirstPage = false;
				}
				else
				{
					remainderPart.isFirstPage = this.isFirstPage;
				}
				remainderPart.isLastPage = this.isLastPage;
				this.isLastPage = false;
				// Recomputes this part's height from the records that stayed, plus header and
				// footer.
				this.height = (Length2)(this.subReport.Header.Height + this.subReport.Footer.Height);
				for (RecordBase record = this.records.Head_S; record != null; record = record.Next)
				{
					this.height = this.height + record.Height;
				}
				return remainderPart;
			}
			return null;
		}

		/// <summary>
		/// Sums column heights from the current index and adds header and footer for each later
		/// column, since each is drawn as its own part. For example, columns 200, 150 and 100 from
		/// index 0 with header and footer 60 give 200 + 150 + 60 + 100 + 60 = 570.
		/// </summary>
		private Length2 MeasureRemainingColumns()
		{
			Length2 sectionHeight = (Length2)(this.subReport.Header.Height + this.subReport.Footer.Height);
			Length2 total = Length2.Zero;
			for (int i = this.columnIndex; i < this.columnRecords.Count; i++)
			{
				total = total + ((ColumnRecordList)this.columnRecords[i]).MeasureByColumn();
				if (i != this.columnIndex)
				{
					total = total + sectionHeight;
				}
			}
			return total;
		}

		/// <summary>
		/// Accumulates page aggregates for the records on a page and recurses into nested
		/// sub-report elements, whose type code is the one this class reports. With page aggregate
		/// functions, split records or records holding nested sub-reports are accumulated element
		/// by element through the relationship map, and others are accumulated by record index.
		/// </summary>
		internal void ApplyPageAggregates(LayoutContext context, PdfPage page)
		{
			PageScope pageAggregateFunctions = this.SubReport.PageAggregateFunctions;
			bool hasSubReport = this.SubReport.Detail.Elements.HasSubReport;
			RecordBase record = this.records.Head_S;
			if (pageAggregateFunctions.AggregateFunctions.Count != 0)
			{
				HybridDictionary aggregateFunctionValues = this.pageValues.AggregateFunctionValues;
				while (record != null)
				{
					if (record.SplitedRecord || hasSubReport)
					{
						for (ElementRecord element = record.Head; element != null; element = element.Next)
						{
							AggregateFunction2 function = (AggregateFunction2)pageAggregateFunctions.RelationShips[element.PageElement.RelationshipId];
							if (function != null)
							{
								function.Accumulate(record.IndexNumber, aggregateFunctionValues);
							}
							if (hasSubReport && element.PageElement.PageElementType == 239)
							{
								((SubReportElement)element.PageElement).ApplyPageAggregates(context, page);
							}
						}
						record = record.Next;
						continue;
					}
					pageAggregateFunctions.AggregateFunctions.Accumulate(record.IndexNumber, aggregateFunctionValues);
					record = record.Next;
				}
				// Closes each accumulator's page once every record has been added.
				for (AggregateFunction2.AggregateFunctionNode node = pageAggregateFunctions.AggregateFunctions.First; node != null; node = node.Next)
				{
					((AggregateAccumulator)aggregateFunctionValues[node.Function]).OnFinishPage(page);
				}
				if (!this.isSplitted)
				{
					MergeSubReportAggregates(context, null);
					// Clearing pageValues makes a later MergeSubReportAggregates call do nothing,
					// so the values are not merged twice.
					this.pageValues = null;
				}
				return;
			}
			// Without page aggregate functions, matched functions accumulate straight into the
			// context.
			while (record != null)
			{
				for (ElementRecord element = record.Head; element != null; element = element.Next)
				{
					AggregateFunction2 function = (AggregateFunction2)pageAggregateFunctions.RelationShips[element.PageElement.RelationshipId];
					if (function != null)
					{
						function.Accumulate(context, record.IndexNumber);
					}
					if (hasSubReport && element.PageElement.PageElementType == 239)
					{
						((SubReportElement)element.PageElement).ApplyPageAggregates(context, page);
					}
				}
				record = record.Next;
			}
		}

		internal AggregateState LayoutSubReportPageValues => this.pageValues;

		internal bool IsSplittedSubReport => this.isSplitted;

		internal override DocumentElement Clone()
		{
			return new SubReportElement(this);
		}

		/// <summary>
		/// True only when the detail part exists and itself reports nested sub-reports.
		/// </summary>
		internal override bool HasSubReport
		{
			get
			{
				if (((LayoutInfo)this.subReport).DetailPart != null)
				{
					return ((LayoutInfo)this.subReport).DetailPart.HasSubReport;
				}
				return false;
			}
		}

		internal void SetPageBreakPending(bool pending)
		{
			this.pageBreakPending = pending;
		}

		/// <summary>
		/// When restore is set past the first column, the element leaves column mode and takes a
		/// clone of the current column's pre-split copy. It also returns true with no columns or
		/// while still on column 0, and false past the first column without restore.
		/// </summary>
		internal bool TryRestoreColumns(bool restore)
		{
			if (restore && this.columnIndex != 0)
			{
				this.savedRecords = null;
				this.records = ((ColumnRecordList)this.columnRecords[this.columnIndex]).CopyRecordList.Clone();
				this.columnRecords = null;
				this.columnIndex = 0;
				return true;
			}
			if (this.columnRecords == null || this.columnRecords.Count == 0 || (this.columnRecords != null && this.columnRecords.Count > 0 && this.columnIndex == 0))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds column lists for a first column of firstHeight and later columns of nextHeight,
		/// after removing header and footer. For example, 300 and 700 with header and footer 60
		/// become 240 and 640. A first record that cannot fit 240 is retried at 640, and the
		/// original records are restored when even that fails.
		/// </summary>
		internal bool TrySplitIntoColumns(Length2 firstHeight, Length2 nextHeight, bool keepCopies)
		{
			// On a repeat call at column 0, splitting starts again from the saved unsplit list
			// instead of from the first column's list.
			if (this.columnRecords != null && this.columnRecords.Count > 0 && this.columnIndex == 0 && this.savedRecords != null)
			{
				this.records = this.savedRecords;
			}
			this.savedRecords = this.records.Clone();
			firstHeight = firstHeight - (Length2)(this.subReport.Header.Height + this.subReport.Footer.Height);
			nextHeight = nextHeight - (Length2)(this.subReport.Header.Height + this.subReport.Footer.Height);
			if (GetSplitActionForHeight(firstHeight) == LayoutPartBuilder.SplitActionDefer)
			{
				firstHeight = nextHeight;
				if (GetSplitActionForHeight(firstHeight) == LayoutPartBuilder.SplitActionDefer)
				{
					this.columnRecords = null;
					this.records = this.savedRecords;
					this.savedRecords = null;
					return false;
				}
			}
			this.columnRecords = new ArrayList();
			this.columnIndex = 0;
			// The split methods add nothing when the first column overflows, which leads to the
			// revert below.
			SplitColumns(this.subReport, firstHeight, nextHeight, keepCopies);
			if (this.columnRecords.Count == 0)
			{
				this.columnRecords = null;
				this.records = this.savedRecords;
				this.savedRecords = null;
				return false;
			}
			this.records = (ColumnRecordList)this.columnRecords[0];
			// Total height counts header and footer once for every column after the first; columns
			// 200 and 180 with 60 give 200 + 180 + 60 = 440.
			Length2 totalHeight = ((ColumnRecordList)this.columnRecords[0]).MeasureByColumn();
			for (int i = 1; i < this.columnRecords.Count; i++)
			{
				totalHeight = totalHeight + (((ColumnRecordList)this.columnRecords[i]).MeasureByColumn() + (Length2)(this.subReport.Header.Height + this.subReport.Footer.Height));
			}
			this.initialHeight = this.height;
			this.height = totalHeight;
			return true;
		}

		/// <summary>
		/// Chooses the column algorithm from AutoSplit and ColumnLayout; any other layout value
		/// adds no columns, so the caller reverts.
		/// </summary>
		private void SplitColumns(LayoutInfo layout, Length2 firstHeight, Length2 nextHeight, bool keepCopies)
		{
			if (this.subReport.Detail.AutoSplit)
			{
				switch (layout.ColumnLayout)
				{
				case NativeCodes.Balanced:
					SplitBalancedRows(firstHeight, nextHeight, keepCopies);
					break;
				case NativeCodes.FixedHeight:
					SplitByHeight(firstHeight, nextHeight, keepCopies);
					break;
				case NativeCodes.Flowing:
					SplitFlowing(firstHeight, nextHeight, keepCopies);
					break;
				}
				return;
			}
			switch (layout.ColumnLayout)
			{
			case NativeCodes.Balanced:
				SplitBalanced(firstHeight, nextHeight, keepCopies);
				break;
			case NativeCodes.Flowing:
				SplitWithSoftBreaks(firstHeight, nextHeight, keepCopies);
				break;
			case NativeCodes.FixedHeight:
				SplitByHeight(firstHeight, nextHeight, keepCopies);
				break;
			}
		}

		/// <summary>
		/// Fills the first column to firstHeight and stops with no columns if it overflows, then
		/// fills later columns to nextHeight and balances the last one using the height accumulated
		/// for it. With keepCopies, each column keeps a clone of its input for TryRestoreColumns.
		/// </summary>
		private void SplitBalanced(Length2 firstHeight, Length2 nextHeight, bool keepCopies)
		{
			ColumnFlowLayout layout = new ColumnFlowLayout(firstHeight, (LayoutInfo)this.subReport, true);
			ColumnRecordList column = new ColumnRecordList(this.records.Head_S, this.subReport);
			ColumnRecordList rest = null;
			Length2 accumulated = Length2.Zero;
			ColumnRecordList copy = null;
			if (keepCopies)
			{
				copy = column.Clone();
			}
			bool finished = layout.SplitAccumulatingHeights(column, ref rest, ref accumulated);
			if (column.MeasureByRowWithSplits() > firstHeight)
			{
				return;
			}
			if (keepCopies)
			{
				column.CopyRecordList = copy;
			}
			if (!finished)
			{
				layout = new ColumnFlowLayout(nextHeight, (LayoutInfo)this.subReport, true);
			}
			while (!finished)
			{
				accumulated = Length2.Zero;
				this.columnRecords.Add(column);
				column = rest;
				if (keepCopies)
				{
					copy = column.Clone();
				}
				finished = layout.SplitAccumulatingHeights(column, ref rest, ref accumulated);
				if (keepCopies)
				{
					column.CopyRecordList = copy;
				}
			}
			this.columnRecords.Add(column);
			layout.BalanceColumns(column, accumulated);
		}

		/// <summary>
		/// Row-based flowing split. For each column, candidate is a clone of the remaining input,
		/// taken when that input is short enough (see CloneIfFits) or when copies are kept. The
		/// last candidate is balanced, and the unbalanced last column is used if balancing yields
		/// null.
		/// </summary>
		private void SplitBalancedRows(Length2 firstHeight, Length2 nextHeight, bool keepCopies)
		{
			ColumnFlowLayout layout = new ColumnFlowLayout(firstHeight, (LayoutInfo)this.subReport, true);
			ColumnRecordList column = new ColumnRecordList(this.records.Head_S, this.subReport);
			ColumnRecordList rest = null;
			ColumnRecordList candidate = null;
			candidate = CloneIfFits(column, firstHeight);
			if (keepCopies && candidate == null)
			{
				candidate = column.Clone();
			}
			bool finished = layout.SplitFlowingRows(column, ref rest, this.layoutFlag, true);
			if (keepCopies)
			{
				column.CopyRecordList = candidate;
			}
			if (column.MeasureByRowWithSplits() > firstHeight)
			{
				return;
			}
			if (!finished)
			{
				layout = new ColumnFlowLayout(nextHeight, (LayoutInfo)this.subReport, true);
			}
			while (!finished)
			{
				this.columnRecords.Add(column);
				column = rest;
				candidate = CloneIfFits(column, nextHeight);
				if (keepCopies && candidate == null)
				{
					candidate = column.Clone();
				}
				finished = layout.SplitFlowingRows(column, ref rest, this.layoutFlag, true);
				if (keepCopies)
				{
					column.CopyRecordList = candidate;
				}
			}
			if (candidate != null)
			{
				RecordList copy = null;
				if (keepCopies)
				{
					copy = candidate.Clone();
				}
				layout.BalanceColumnHeights(ref candidate, this.layoutFlag);
				if (candidate != null)
				{
					if (keepCopies)
					{
						candidate.CopyRecordList = copy;
					}
					this.columnRecords.Add(candidate);
				}
				else
				{
					this.columnRecords.Add(column);
				}
			}
			else
			{
				this.columnRecords.Add(column);
			}
		}

		/// <summary>
		/// Flows elements into a first column of firstHeight, then into columns of nextHeight, with
		/// no balancing step; a first column that overflows leaves no columns.
		/// </summary>
		private void SplitFlowing(Length2 firstHeight, Length2 nextHeight, bool keepCopies)
		{
			ColumnFlowLayout layout = new ColumnFlowLayout(firstHeight, (LayoutInfo)this.subReport, true);
			ColumnRecordList column = new ColumnRecordList(this.records.Head_S, this.subReport);
			ColumnRecordList rest = null;
			ColumnRecordList copy = null;
			if (keepCopies)
			{
				copy = column.Clone();
			}
			bool finished = layout.SplitFlowingElements(column, ref rest, this.layoutFlag);
			if (column.MeasureByRowWithSplits() > firstHeight)
			{
				return;
			}
			if (keepCopies)
			{
				column.CopyRecordList = copy;
			}
			if (!finished)
			{
				layout = new ColumnFlowLayout(nextHeight, (LayoutInfo)this.subReport, true);
			}
			while (!finished)
			{
				this.columnRecords.Add(column);
				column = rest;
				if (keepCopies)
				{
					copy = column.Clone();
				}
				finished = layout.SplitFlowingElements(column, ref rest, this.layoutFlag);
				if (keepCopies)
				{
					column.CopyRecordList = copy;
				}
			}
			this.columnRecords.Add(column);
		}

		/// <summary>
		/// Same flow as SplitFlowing, but columns are split at soft breaks.
		/// </summary>
		private void SplitWithSoftBreaks(Length2 firstHeight, Length2 nextHeight, bool keepCopies)
		{
			ColumnFlowLayout layout = new ColumnFlowLayout(firstHeight, (LayoutInfo)this.subReport, true);
			ColumnRecordList column = new ColumnRecordList(this.records.Head_S, this.subReport);
			ColumnRecordList rest = null;
			ColumnRecordList copy = null;
			if (keepCopies)
			{
				copy = column.Clone();
			}
			bool finished = layout.SplitColumnsWithSoftBreaks(column, ref rest, this.layoutFlag);
			if (column.MeasureByRowWithSplits() > firstHeight)
			{
				return;
			}
			if (keepCopies)
			{
				column.CopyRecordList = copy;
			}
			if (!finished)
			{
				layout = new ColumnFlowLayout(nextHeight, (LayoutInfo)this.subReport, true);
			}
			while (!finished)
			{
				this.columnRecords.Add(column);
				column = rest;
				if (keepCopies)
				{
					copy = column.Clone();
				}
				finished = layout.SplitColumnsWithSoftBreaks(column, ref rest, this.layoutFlag);
				if (keepCopies)
				{
					column.CopyRecordList = copy;
				}
			}
			this.columnRecords.Add(column);
		}

		/// <summary>
		/// Splits by fixed column height; an overflowing first column stops the split only when
		/// later columns are taller than the first.
		/// </summary>
		private void SplitByHeight(Length2 firstHeight, Length2 nextHeight, bool keepCopies)
		{
			ColumnFlowLayout layout = new ColumnFlowLayout(firstHeight, (LayoutInfo)this.subReport, true);
			ColumnRecordList column = new ColumnRecordList(this.records.Head_S, this.subReport);
			ColumnRecordList rest = null;
			ColumnRecordList copy = null;
			if (keepCopies)
			{
				copy = column.Clone();
			}
			bool finished = layout.SplitByColumnHeight(column, ref rest);
			if (column.MeasureByRowWithSplits() > firstHeight && firstHeight < nextHeight)
			{
				return;
			}
			if (keepCopies)
			{
				column.CopyRecordList = copy;
			}
			if (!finished)
			{
				layout = new ColumnFlowLayout(nextHeight, (LayoutInfo)this.subReport, true);
			}
			while (!finished)
			{
				this.columnRecords.Add(column);
				column = rest;
				if (keepCopies)
				{
					copy = column.Clone();
				}
				finished = layout.SplitByColumnHeight(column, ref rest);
				if (keepCopies)
				{
					column.CopyRecordList = copy;
				}
			}
			this.columnRecords.Add(column);
		}

		/// <summary>
		/// Returns a clone only when all records fit under columnHeight × ColumnCount × 2. With
		/// height 200 and 2 columns the limit is 800; records totalling 750 are cloned, but if the
		/// running total reaches 800 while records remain, null is returned.
		/// </summary>
		private ColumnRecordList CloneIfFits(ColumnRecordList column, Length2 columnHeight)
		{
			Length2 total = Length2.Zero;
			Length2 limit = columnHeight * (this.subReport.ColumnCount * 2);
			RecordBase record;
			for (record = column.Head_S; record != null && total < limit; total = total + record.Height, record = record.Next)
			{
			}
			if (record == null)
			{
				return column.Clone();
			}
			return null;
		}

		internal bool IsFirstPageSubReport => this.isFirstPage;

		internal bool IsLastPageSubReport => this.isLastPage;

		internal override byte PageElementType => 239;
	}
}
