/*
 * Lays out one record list of a report part onto pages. SplitAndLayout stores the record, page
 * creator, context and page options in fields. It can first cut the record into regions at its
 * break points with SplitIntoRegions and ZoneSplitter, and then picks one layout routine by column
 * count, the AutoSplit setting and the column layout. Each routine walks the regions in order and
 * hands each one to a ColumnFlowLayout split method until that method reports done. Every
 * remainder is placed through AddToPage, which fills an empty page or appends a new one to the
 * document, and the first and last pages made are flagged LayoutPartFirstPage and
 * LayoutPartLastPage.
 */
using BelleTor.LayoutEngine.Layout;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.LayoutElements;
using Native.Constants;
using ReportRendering;
using Units;

namespace App.Pagination
{
	/// <summary>
	/// This class deals with the splitting of a layout part over pages.
	/// </summary>
	internal partial class LayoutPartBuilder
	{
		/// <summary>
		/// Regions of the part. Until SplitIntoRegions replaces it with its region array, this
		/// holds one slot with the whole record; the loops read only indexes 0 through
		/// lastRegionIndex.
		/// </summary>
		private RecordList[] records;

		/// <summary>
		/// Slot of records that receives the incoming record; SplitAndLayout allocates a
		/// one-element array, so this must be 0 there.
		/// </summary>
		private int recordIndex;

		/// <summary>
		/// Column settings read by the layout routines; SplitAndLayout overwrites the constructor's
		/// value with the page creator.
		/// </summary>
		private LayoutInfo layout;

		private FixedLayout pageCreator;

		private LayoutContext context;

		/// <summary>
		/// Height limit handed to every ColumnFlowLayout and ZoneSplitter; GetBalancingRecords also
		/// multiplies it to get its balancing limit.
		/// </summary>
		private Length2 layoutCutoff;

		private ReportPart pageOptions;

		/// <summary>
		/// Index of the last region filled by SplitIntoRegions; the layout loops run from index 0
		/// through this value inclusive.
		/// </summary>
		private int lastRegionIndex;

		private bool allowTableHeaderSplitting;

		internal LayoutPartBuilder(Length2 LayoutCutoff, LayoutInfo Layout, bool AllowTableHeaderSplitting)
		{
			allowTableHeaderSplitting = AllowTableHeaderSplitting;
			layoutCutoff = LayoutCutoff;
			layout = Layout;
		}

		/// <summary>
		/// Splits a record over pages and adds those pages to the document
		/// </summary>
		internal void SplitAndLayout(RecordList Record, FixedLayout PageCreator, LayoutContext PageArray, ReportPart PageProperties, bool IsReference_t, bool StartFirstColumn)
		{
			// A fresh one-slot array is made on each call, so regions from an earlier call are
			// dropped.
			records = new RecordList[1];
			records[recordIndex] = Record;
			layout = PageCreator;
			pageCreator = PageCreator;
			context = PageArray;
			pageOptions = PageProperties;
			// Only this flag triggers cutting at break points; without it, records keeps the
			// single record and lastRegionIndex keeps whatever value it already has.
			if (StartFirstColumn)
				lastRegionIndex = SplitIntoRegions(IsReference_t);
			// With a single column, AutoSplit picks page-break splitting and otherwise soft breaks
			// are used. With several columns, AutoSplit and a non-fixed-height layout go to the
			// auto-split column routines, and every other case goes to LayoutColumns.
			if (((LayoutInfo)PageCreator).ColumnCount <= 1)
			{
				if (!PageCreator.Detail.AutoSplit)
				{
					LayoutWithSoftBreaks(IsReference_t);
				} else {
					LayoutWithPageBreaks(IsReference_t);
				}
			} else if (PageCreator.Detail.AutoSplit && ((LayoutInfo)PageCreator).ColumnLayout != NativeCodes.FixedHeight) {
				LayoutAutoSplitColumns(IsReference_t);
			} else {
				LayoutColumns(IsReference_t);
			}
		}

		/// <summary>
		/// Only the Balanced and Flowing layouts are handled here; any other value adds no page.
		/// The flag passed on is the caller's IsReference_t, whatever the callee's parameter is
		/// named.
		/// </summary>
		private void LayoutAutoSplitColumns(bool IsReference_t)
		{
			switch (layout.ColumnLayout)
			{
				case NativeCodes.Balanced:
					LayoutBalancedRows(IsReference_t);
					break;
				case NativeCodes.Flowing:
					LayoutFlowingElements(IsReference_t);
					break;
			}
		}

		/// <summary>
		/// Dispatches column layouts that are not auto-split. The default branch handles Flowing,
		/// and any value other than Flowing, Balanced or FixedHeight adds no page.
		/// </summary>
		private void LayoutColumns(bool IsReference_t)
		{
			NativeCodes columnLayout = layout.ColumnLayout;
			switch (columnLayout)
			{
				default:
					if (columnLayout == NativeCodes.Flowing)
						LayoutColumnsWithSoftBreaks(IsReference_t);
					break;
				case NativeCodes.Balanced:
					LayoutBalancedColumns();
					break;
				case NativeCodes.FixedHeight:
					LayoutFixedColumns();
					break;
			}
		}

		
		/// <summary>
		/// Cuts each region by column height. Each remainder the splitter returns in Record becomes
		/// the input of the next pass and is placed by AddToPage.
		/// </summary>
		private void LayoutFixedColumns()
		{
			int index = 0;
			ColumnRecordList columns = null;
			ColumnRecordList Record = null;
			ReportPage page = null;
			ColumnFlowLayout flowLayout = new ColumnFlowLayout(layoutCutoff, pageCreator, allowTableHeaderSplitting);
			// Regions without a head record are skipped, so only non-empty regions reach the
			// splitter.
			while (index <= lastRegionIndex) {
				if (records[index].Head_S != null) {
					columns = new ColumnRecordList(records[index].Head_S, layout);
				} else {
					index++;
					continue;
				}
				// Regions after the first go through AddToPage once a page exists, so they reuse a
				// still-empty page instead of leaving one blank.
				if (index > 0 && page != null) {
					AddToPage(ref page, columns);
				} else {
					page = pageCreator.CreatePartHandler(columns, pageOptions);
					page.LayoutPartFirstPage = true;
					context.Document.Pages.Add(page);
				}
				// Record is overwritten on each call; the loop stops once the splitter reports
				// that what is left fits.
				bool done = flowLayout.SplitByColumnHeight(columns, ref Record);
				while (!done) {
					AddToPage(ref page, Record);
					columns = Record;
					done = flowLayout.SplitByColumnHeight(columns, ref Record);
				}
				index++;
			}
			// With every region empty, the part still gets its one page, as in the single-column layouts.
			if (page == null) {
				columns = new ColumnRecordList(records[0].Head_S, layout);
				page = pageCreator.CreatePartHandler(columns, pageOptions);
				page.LayoutPartFirstPage = true;
				context.Document.Pages.Add(page);
			}
			page.LayoutPartLastPage = true;
		}
		
		/// <summary>
		/// Uses the same region loop as LayoutFixedColumns, but each pass cuts with
		/// SplitColumnsWithSoftBreaks.
		/// </summary>
		private void LayoutColumnsWithSoftBreaks(bool StartFirstColumn)
		{
			int index = 0;
			ColumnRecordList columns = null;
			ColumnRecordList remainder = null;
			ReportPage page = null;
			ColumnFlowLayout flowLayout = new ColumnFlowLayout(layoutCutoff, pageCreator, allowTableHeaderSplitting);
			while (index <= lastRegionIndex) {
				if (records[index].Head_S != null) {
					columns = new ColumnRecordList(records[index].Head_S, layout);
				} else {
					index++;
					continue;
				}
				if (index > 0 && page != null) {
					AddToPage(ref page, columns);
				} else {
					page = pageCreator.CreatePartHandler(columns, pageOptions);
					page.LayoutPartFirstPage = true;
					context.Document.Pages.Add(page);
				}
				bool done = flowLayout.SplitColumnsWithSoftBreaks(columns, ref remainder, StartFirstColumn);
				while (!done) {
					AddToPage(ref page, remainder);
					columns = remainder;
					done = flowLayout.SplitColumnsWithSoftBreaks(columns, ref remainder, StartFirstColumn);
				}
				index++;
			}
			// With every region empty, the part still gets its one page, as in the single-column layouts.
			if (page == null) {
				columns = new ColumnRecordList(records[0].Head_S, layout);
				page = pageCreator.CreatePartHandler(columns, pageOptions);
				page.LayoutPartFirstPage = true;
				context.Document.Pages.Add(page);
			}
			page.LayoutPartLastPage = true;
		}
		
		/// <summary>
		/// Uses the same region loop as LayoutFixedColumns, cutting with SplitFlowingElements.
		/// </summary>
		private void LayoutFlowingElements(bool StartFirstColumn)
		{
			int index = 0;
			ColumnRecordList columns = null;
			ColumnRecordList remainder = null;
			ReportPage page = null;
			ColumnFlowLayout flowLayout = new ColumnFlowLayout(layoutCutoff, pageCreator, allowTableHeaderSplitting);
			while (index <= lastRegionIndex) {
				if (records[index].Head_S != null) {
					columns = new ColumnRecordList(records[index].Head_S, layout);
				} else {
					index++;
					continue;
				}
				if (index > 0 && page != null) {
					AddToPage(ref page, columns);
				} else {
					page = pageCreator.CreatePartHandler(columns, pageOptions);
					page.LayoutPartFirstPage = true;
					context.Document.Pages.Add(page);
				}
				bool done = flowLayout.SplitFlowingElements(columns, ref remainder, StartFirstColumn);
				while (!done) {
					AddToPage(ref page, remainder);
					columns = remainder;
					done = flowLayout.SplitFlowingElements(columns, ref remainder, StartFirstColumn);
				}
				index++;
			}
			// With every region empty, the part still gets its one page, as in the single-column layouts.
			if (page == null) {
				columns = new ColumnRecordList(records[0].Head_S, layout);
				page = pageCreator.CreatePartHandler(columns, pageOptions);
				page.LayoutPartFirstPage = true;
				context.Document.Pages.Add(page);
			}
			page.LayoutPartLastPage = true;
		}
		
		/// <summary>
		/// Flowing-row layout that can also balance the tail of the part. For each region and each
		/// remainder, GetBalancingRecords decides whether the content is short enough to balance;
		/// once it is, balance stays true for the rest of that region.
		/// </summary>
		private void LayoutBalancedRows(bool StartFirstColumn)
		{
			int index = 0;
			ColumnRecordList columns = null;
			ColumnRecordList remainder = null;
			ReportPage page = null;
			ColumnRecordList balancing = null;
			ColumnFlowLayout flowLayout = new ColumnFlowLayout(layoutCutoff, pageCreator, allowTableHeaderSplitting);
			while (index <= lastRegionIndex) {
				if (records[index].Head_S != null) {
					columns = new ColumnRecordList(records[index].Head_S, layout);
				} else {
					index++;
					continue;
				}
				if (index > 0 && page != null) {
					AddToPage(ref page, columns);
				} else {
					page = pageCreator.CreatePartHandler(columns, pageOptions);
					page.LayoutPartFirstPage = true;
					context.Document.Pages.Add(page);
				}
				bool balance = false;
				balancing = GetBalancingRecords(columns, layoutCutoff);
				if (!(balancing == null))
					balance = true;
				bool done = flowLayout.SplitFlowingRows(columns, ref remainder, StartFirstColumn, balance);
				while (!done) {
					AddToPage(ref page, remainder);
					columns = remainder;
					balancing = GetBalancingRecords(columns, layoutCutoff);
					if (!(balancing == null)) {
						balance = true;
					}
					done = flowLayout.SplitFlowingRows(columns, ref remainder, StartFirstColumn, balance);
				}
				index++;
			}
			// With every region empty, the part still gets its one page, as in the single-column layouts.
			if (page == null) {
				columns = new ColumnRecordList(records[0].Head_S, layout);
				page = pageCreator.CreatePartHandler(columns, pageOptions);
				page.LayoutPartFirstPage = true;
				context.Document.Pages.Add(page);
			}
			// Only the list from the last GetBalancingRecords call is balanced. If
			// BalanceColumnHeights leaves it non-null, it replaces the records of the last page.
			if (balancing != null && balancing.Head_S != null) {
				flowLayout.BalanceColumnHeights(ref balancing, StartFirstColumn);
				if (balancing != null)
					page.RecordList = balancing;
			}
			page.LayoutPartLastPage = true;
		}
		
		/// <summary>
		/// Sums record heights while the running total stays below ColumnWidth_t times twice the
		/// column count; the callers pass layoutCutoff here. A copy is returned only when the chain
		/// runs out, meaning every record except the last fit below the limit. Example: 100 × 2
		/// columns × 2 gives 400. Heights 150, 150, 150 total 450, but the third is added without a
		/// check, so a clone is returned. With a fourth record of 150 the loop stops on it and null
		/// is returned. An empty list returns a clone.
		/// </summary>
		private ColumnRecordList GetBalancingRecords(ColumnRecordList BackgroundSplitRecords_t, Length2 ColumnWidth_t)
		{
			Length2 totalHeight = Length2.Zero;
			Length2 limit = Length2.Multiply(ColumnWidth_t, layout.ColumnCount * 2);
			RecordBase current = BackgroundSplitRecords_t.Head_S;
			for (; current != null && Length2.LessThan(totalHeight, limit); totalHeight = Length2.Add(totalHeight, current.Height), current = current.Next) {
			}
			if (current == null)
				return BackgroundSplitRecords_t.Clone();
			return null;
		}

		/// <summary>
		/// Balances columns by accumulated height. SplitAccumulatingHeights adds to
		/// accumulatedHeight through ref, and the total is reset only when a remainder starts a new
		/// page, so it carries across regions that fit.
		/// </summary>
		private void LayoutBalancedColumns()
		{
			int index = 0;
			ColumnRecordList columns = null;
			ColumnRecordList remainder = null;
			Length2 accumulatedHeight = Length2.Zero;
			ReportPage page = null;
			ColumnFlowLayout flowLayout = new ColumnFlowLayout(layoutCutoff, pageCreator, allowTableHeaderSplitting);
			while (index <= lastRegionIndex) {
				if (records[index].Head_S != null) {
					columns = new ColumnRecordList(records[index].Head_S, layout);
				} else {
					index++;
					continue;
				}
				if (index > 0 && page != null) {
					AddToPage(ref page, columns);
				} else {
					page = pageCreator.CreatePartHandler(columns, pageOptions);
					page.LayoutPartFirstPage = true;
					context.Document.Pages.Add(page);
				}
				bool done = flowLayout.SplitAccumulatingHeights(columns, ref remainder, ref accumulatedHeight);
				while (!done) {
					accumulatedHeight = Length2.Zero;
					AddToPage(ref page, remainder);
					columns = remainder;
					done = flowLayout.SplitAccumulatingHeights(columns, ref remainder, ref accumulatedHeight);
				}
				index++;
			}
			// With every region empty, the part still gets its one page, as in the single-column layouts.
			if (page == null) {
				columns = new ColumnRecordList(records[0].Head_S, layout);
				page = pageCreator.CreatePartHandler(columns, pageOptions);
				page.LayoutPartFirstPage = true;
				context.Document.Pages.Add(page);
			}
			// Balances using the last list processed and the height gathered since the last page
			// break.
			flowLayout.BalanceColumns(columns, accumulatedHeight);
			page.LayoutPartLastPage = true;
		}
		
		/// <summary>
		/// Cuts Current at BackgroundCutoffY into the two given records through a new ZoneSplitter.
		/// Start is false, so FindSplitTop does not push oversized elements down.
		/// </summary>
		internal void SplitNoSplitSection(RecordBase Current, Length2 BackgroundCutoffY, RecordBase FirstSplitRecord, RecordBase SecondSplitRecord, bool StartFirstColumn)
		{
			ZoneSplitter splitter = new ZoneSplitter(layoutCutoff);
			splitter.SplitRecords(Current, FirstSplitRecord, SecondSplitRecord, false, BackgroundCutoffY, StartFirstColumn);
		}
		
		/// <summary>
		/// Single-column layout with soft breaks. The first page is made from records[0] before the
		/// loop, so the part gets a page even when every region is empty. A later region reuses
		/// that page through AddToPage while it is still empty.
		/// </summary>
		private void LayoutWithSoftBreaks(bool StartFirstColumn)
		{
			int index = 0;
			RecordList current = null;
			RecordList Record = null;
			ColumnFlowLayout flowLayout = new ColumnFlowLayout(layoutCutoff, pageCreator, allowTableHeaderSplitting);
			ReportPage page = pageCreator.CreatePartHandler(records[index], pageOptions);
			page.LayoutPartFirstPage = true;
			context.Document.Pages.Add(page);
			while (index <= lastRegionIndex) {
				if (records[index].Head_S != null) {
					current = records[index];
				} else {
					index++;
					continue;
				}
				// Region 0 already owns the first page; later regions go through AddToPage, which
				// starts a new page unless the current one has no records yet.
				if (index > 0) {
					AddToPage(ref page, current);
				}
				bool done = flowLayout.SplitPageWithSoftBreaks(current, ref Record, StartFirstColumn);
				while (!done) {
					AddToPage(ref page, Record);
					current = Record;
					done = flowLayout.SplitPageWithSoftBreaks(current, ref Record, StartFirstColumn);
				}
				index++;
			}
			page.LayoutPartLastPage = true;
		}
		
		/// <summary>
		/// Works like LayoutWithSoftBreaks but cuts with SplitByPageBreaks, the routine the
		/// AutoSplit setting selects.
		/// </summary>
		private void LayoutWithPageBreaks(bool StartFirstColumn)
		{
			int index = 0;
			RecordList current = null;
			RecordList Record = null;
			ColumnFlowLayout flowLayout = new ColumnFlowLayout(layoutCutoff, pageCreator, allowTableHeaderSplitting);
			ReportPage page = pageCreator.CreatePartHandler(records[index], pageOptions);
			page.LayoutPartFirstPage = true;
			context.Document.Pages.Add(page);
			while (index <= lastRegionIndex) {
				if (records[index].Head_S != null) {
					current = records[index];
				} else {
					index++;
					continue;
				}
				if (index > 0) {
					AddToPage(ref page, current);
				}
				bool done = flowLayout.SplitByPageBreaks(current, ref Record, StartFirstColumn);
				while (!done) {
					AddToPage(ref page, Record);
					current = Record;
					done = flowLayout.SplitByPageBreaks(current, ref Record, StartFirstColumn);
				}
				index++;
			}
			page.LayoutPartLastPage = true;
		}
		
		/// <summary>
		/// Page is passed by ref, so the caller continues with the page that now holds
		/// SplitRecords. An empty page, such as one made from an empty region, is reused; otherwise
		/// a new page is created and appended, and it is not flagged as the part's first page.
		/// </summary>
		private void AddToPage(ref ReportPage Page, RecordList SplitRecords)
		{
			if (Page.RecordList.Head_S == null) {
				Page.RecordList = SplitRecords;
			} else {
				Page = pageCreator.CreatePartHandler(SplitRecords, pageOptions);
				context.Document.Pages.Add(Page);
			}
		}

		/// <summary>
		/// Walks the record chain once and starts a new region after every record that has a break
		/// point. Such a record is cut at its break position into two ElementFragments. The first
		/// part ends the current region, and the second part, or the next record if that part is
		/// empty, heads the next region. Example: a record 300 tall with a break at 120 yields
		/// parts of 120 and 180.
		/// </summary>
		private int SplitIntoRegions(bool IsReference_t)
		{
			RecordBase current = records[recordIndex].Head_S;
			RecordBase previous = null;
			// Starts with ten slots; AppendRegion receives the array by ref.
			RecordList[] regions = new RecordList[10];
			int lastRegion = -1;
			Length2 breakY = Length2.Zero;
			// The first region starts at the head record.
			ColumnFlowLayout.AppendRegion(ref regions, ref lastRegion, current, layout);
			ZoneSplitter splitter = new ZoneSplitter(layoutCutoff);
			while (current != null)
			{
				if (current.HasBreakPoint(pageCreator))
				{
					breakY = current.ComputeBreakPosition(pageCreator, Length2.Zero);
					ElementFragment firstPart = new ElementFragment(breakY);
					ElementFragment secondPart = new ElementFragment(Length2.Subtract(current.Height, breakY));
					// Both halves keep the original page breaks and IndexNumber, so later
					// splitting sees the same break list.
					firstPart.PageBreaks = current.PageBreaks;
					secondPart.PageBreaks = current.PageBreaks;
					splitter.SplitRecords(current, firstPart, secondPart, false, breakY, IsReference_t);
					firstPart.IndexNumber = secondPart.IndexNumber = current.IndexNumber;
					// An empty first part is dropped. The region then ends at previous, or is left
					// with no head if the cut record was its first.
					if (firstPart.Head != null) {
						if (previous != null) {
							previous.Next = firstPart;
						} else {
							regions[lastRegion].Head_S = firstPart;
						}
					} else if (previous != null) {
						previous.Next = null;
					} else {
						regions[lastRegion].Head_S = null;
					}

					// A non-empty second part replaces the cut record in the chain, so the loop
					// examines it again and can cut it once more.
					if (secondPart.Head != null) {
						secondPart.Next = current.Next;
						current = secondPart;
					} else {
						current = current.Next;
					}
					// No region is opened after a break at the very end of the chain.
					if (current == null)
						break;
					ColumnFlowLayout.AppendRegion(ref regions, ref lastRegion, current, layout);
					// previous is reset because the new region's head has no predecessor inside
					// that region.
					previous = null;
					continue;
				}

				previous = current;
				current = current.Next;
			}

			records = regions;
			return lastRegion;
		}

		/// <summary>
		/// Splits one element's record list for a caller, building the ColumnFlowLayout from layout
		/// rather than pageCreator. AutoSplit or a reference sends the list to SplitByPageBreaks;
		/// otherwise soft breaks are used.
		/// </summary>
		internal void LayoutElement(RecordList BackgroundSplitRecord, ref RecordList BalancedElement_p0, bool AllowHeaderSplitting_t, LayoutBody ObjectCreator, bool IsReference_t)
		{
			ColumnFlowLayout flowLayout = new ColumnFlowLayout(layoutCutoff, layout, allowTableHeaderSplitting);
			if (ObjectCreator.Detail.AutoSplit | IsReference_t) {
				flowLayout.SplitByPageBreaks(BackgroundSplitRecord, ref BalancedElement_p0, AllowHeaderSplitting_t);
				return;
			}
			if (!ObjectCreator.Detail.AutoSplit) {
				flowLayout.SplitPageWithSoftBreaks(BackgroundSplitRecord, ref BalancedElement_p0, AllowHeaderSplitting_t);
				return;
			}
		}
	}
}
