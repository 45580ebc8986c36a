/*
 * Cuts one record into two records at a vertical position. SplitRecords gathers the elements that
 * start above the cut with CollectBreakCandidates. ApplyBreaks then uses FindSplitTop to ask each
 * element crossing the cut how it splits, and prunes the list. DistributeElements moves elements
 * and split fragments into the first or second record and shifts the second record's elements,
 * breaks and zones up. When the record has no-split zones, the gather and prune steps repeat with
 * a moved cut until the zones accept it.
 */
using System.Collections;
using Graphics.BelleTor;
using BelleTor.LayoutEngine.LayoutElements;
using ReportRendering;
using Units;

namespace App.Pagination
{
	/// <summary>
	/// Handles the splitting of a generic element.
	/// </summary>
	internal class ZoneSplitter
	{
		/// <summary>
		/// Element taller than the cutoff chosen for pushing down, keeping the highest one seen. It
		/// persists across SplitRecords calls on this instance and can be set from outside through
		/// PushDownSplitDone.
		/// </summary>
		private ElementRecord pushedDownElement;

		/// <summary>
		/// The FirstRecord passed in when pushedDownElement was last chosen.
		/// </summary>
		private RecordBase pushedDownRecord;

		private Length2 layoutCutoff;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal ZoneSplitter(Length2 LayoutCutoff)
		{
			layoutCutoff = LayoutCutoff;
		}

		internal ElementRecord PushDownSplitDone
		{
			set
			{
				pushedDownElement = value;
			}
		}
		internal RecordBase PushDownSplitDoneReference
		{
			get
			{
				return pushedDownRecord;
			}
		}

		/// <summary>
		/// This function splits the items of a record into two separate new records
		/// </summary>
		internal void SplitRecords(RecordBase Record, RecordBase FirstRecord, RecordBase SecondRecord, bool Start, Length2 RecordMoveY, bool IsReference)
		{
			if (Record.NoSplitZones != null && Record.NoSplitZones.Count > 0)
			{
				FirstRecord.NoSplitZones = Record.NoSplitZones;
				SecondRecord.NoSplitZones = Record.NoSplitZones;
				// zoneCutoff, attempts and the two flags steer the retry loop: movedToZone marks a
				// cut moved by the zones, and movedToStart marks a cut moved to zero.
				Length2 zoneCutoff = Length2.MinValue;
				Length2 initialMoveY = RecordMoveY;
				int attempts = 0;
				bool movedToZone = false;
				bool movedToStart = false;
				NodeChain splitList;
				ArrayList disabledElements;
				while (true)
				{
					attempts++;
					splitList = new NodeChain();
					disabledElements = new ArrayList();
					CollectBreakCandidates(splitList, RecordMoveY, Record);
					ApplyBreaks(splitList, RecordMoveY, Start, FirstRecord, disabledElements, IsReference);
					// Nothing crosses the cut and no earlier move was made, so the cut already
					// lies between elements.
					if (splitList.Head == null && !movedToZone)
					{
						break;
					}

					// A cut moved to zero is final; one more gather pass runs after the move so
					// the lists match it.
					if (movedToStart)
						break;
					zoneCutoff = Record.NoSplitZones.FindSplitPoint(splitList, RecordMoveY, movedToZone);
					// If the zones accept the current cut, the loop ends.
					if (!Length2.NotEqual(zoneCutoff, RecordMoveY))
						break;
					// Moving the cut to zero puts the whole record into the second part. This
					// happens only when the zones push the cut below its starting point and the
					// record fits within the cutoff. Example: start 120, zones ask for 150, record
					// 180 tall, cutoff 200 gives a first height of 0 and a second height of 180.
					if (Length2.GreaterThan(zoneCutoff, initialMoveY) && Length2.LessThan(Record.Height, layoutCutoff))
					{
						RecordMoveY = Length2.Zero;
						FirstRecord.Height = RecordMoveY;
						SecondRecord.Height = Length2.Subtract(Record.Height, RecordMoveY);
						movedToStart = true;
					} else if (attempts > 4) {
						RecordMoveY = Record.Height;
						movedToZone = true;
						FirstRecord.Height = RecordMoveY;
						SecondRecord.Height = Length2.Subtract(Record.Height, RecordMoveY);
					} else {
						RecordMoveY = zoneCutoff;
						movedToZone = true;
						FirstRecord.Height = RecordMoveY;
						SecondRecord.Height = Length2.Subtract(Record.Height, RecordMoveY);
					}
				}

				// Uses the lists from the last pass, which match the final RecordMoveY.
				DistributeElements(splitList, RecordMoveY, disabledElements, Record, FirstRecord, SecondRecord, Start, IsReference);
				return;
			}
			// Without zones, one pass is made at the given cut.
			NodeChain splitList2 = new NodeChain();
			ArrayList disabledElements2 = new ArrayList();
			CollectBreakCandidates(splitList2, RecordMoveY, Record);
			ApplyBreaks(splitList2, RecordMoveY, Start, FirstRecord, disabledElements2, IsReference);
			DistributeElements(splitList2, RecordMoveY, disabledElements2, Record, FirstRecord, SecondRecord, Start, IsReference);
		}

		/// <summary>
		/// This builds the split element list of a record from the elements that start above the cutoff
		/// </summary>
		internal static void CollectBreakCandidates(NodeChain SplitElementList, Length2 RecordMoveY, RecordBase Record)
		{
			ElementRecord next = Record.Head;
			while (next != null)
			{
				if (Length2.LessThan(next.PageElement.Top, RecordMoveY))
				{
					SplitElementList.Append(next, next.PageElement.Top);
					if (Length2.LessThan(next.PageElement.Bottom, RecordMoveY))
						SplitElementList.Append(next, next.PageElement.Bottom);
				}

				// Related elements write tagging for the record whether or not they are near the
				// cut.
				if (next.PageElement.HasRelation)
					next.PageElement.WriteTagging(Record);
				next = next.Next;
			}

			if (Record.NoSplitZones != null && Record.NoSplitZones.Count > 0)
				Record.NoSplitZones.LinkElements(Record);
		}

		/// <summary>
		/// This function removes from the split element list the elements that are not split at the cutoff,
		/// the disabled elements and, for references, the related elements without a related record.
		/// </summary>
		internal void ApplyBreaks(NodeChain SplitElementList, Length2 RecordMoveY, bool Start, RecordBase FirstRecord, ArrayList ElementsDisabled, bool IsReference)
		{
			Length2 splitTop = FindSplitTop(SplitElementList, RecordMoveY, Start, FirstRecord, ElementsDisabled);
			if (Length2.GreaterThan(splitTop, Length2.MinValue))
				SplitElementList.RemoveMatching(splitTop);
			if (ElementsDisabled.Count > 0)
			{
				if (ElementsDisabled.Count == 1)
				{
					SplitElementList.RemoveByOwner(ElementsDisabled[0]);
				} else {
					for (int index = 0; index < ElementsDisabled.Count; index++)
						SplitElementList.RemoveByOwner(ElementsDisabled[index]);
				}
			}

			Length2 relationTop = Length2.MinValue;
			if (IsReference) {
				for (RecordRelation node = SplitElementList.Head; node != null; node = node.Next) {
					if (node.Record.PageElement.HasRelation && !((RelationPageElement)node.Record.PageElement).HasRelatedRecord(SplitElementList)) {
						if ((Length2.Equal(relationTop, Length2.MinValue) || Length2.GreaterThan(relationTop, node.Record.PageElement.Top)))
							relationTop = node.Record.PageElement.Top;
						SplitElementList.Unlink(node);
						// An element wholly above the cut has two adjacent entries, so its second
						// entry is unlinked as well.
						if (node.Next != null && node.Record == node.Next.Record) {
							node = node.Next;
							SplitElementList.Unlink(node);
						}
					}
				}
			}

			if (Length2.GreaterThan(relationTop, Length2.MinValue))
				SplitElementList.RemoveMatching(relationTop);
		}

		/// <summary>
		/// This function distributes the elements of a record over the two split records and rebases the second record
		/// </summary>
		internal static void DistributeElements(NodeChain SplitElementList, Length2 RecordMoveY, ArrayList ReferenceElements, RecordBase Record, RecordBase FirstRecord, RecordBase SecondRecord, bool Start, bool IsReference)
		{
			ElementRecord element = Record.Head;
			SplitElementList.ResetCursor();
			RecordRelation splitR = SplitElementList.ReadNext();
			// fragmentCutoff is the highest absolute cut among fragments of unrelated elements
			// that reach past RecordMoveY. secondTop is the highest top of whole elements moved to
			// the second record, not counting reference elements. MaxValue means none was found.
			Length2 fragmentCutoff = Length2.MaxValue;
			Length2 secondTop = Length2.MaxValue;
			ElementRecord nextElement;
			while (element != null) {
				nextElement = element.Next;
				element.Next = null;
				if (splitR != null && splitR.Record == element) {
					// The entry read here is the element's second one, which the code requires. It
					// holds either the element's bottom, a split position relative to its top, or
					// the column-break marker.
					splitR = SplitElementList.ReadNext();
					if (Length2.NotEqual(splitR.Position, element.PageElement.Bottom)) {
						Length2 bottom = element.PageElement.Bottom;
						DocumentElement fragment;
						// For the column-break marker, the element is cut at the cut line and the
						// position is rewritten to element height minus fragment height, or to
						// zero if no fragment is made.
						if (Length2.Equal(splitR.Position, LayoutPartBuilder.SplitActionColumnBreak)) {
							fragment = element.PageElement.CreateSplit(Length2.Subtract(RecordMoveY, element.PageElement.Top));
							if (fragment != null)
								splitR.Position = Length2.Subtract(Length2.Subtract(bottom, element.PageElement.Top), Length2.Subtract(fragment.Bottom, fragment.Top));
							else
								splitR.Position = Length2.Zero;
						} else {
							fragment = element.PageElement.CreateSplit(splitR.Position);
						}

						if (fragment != null) {
							SecondRecord.AddElement(fragment);
							// Position is relative to the element, so adding its top gives the
							// absolute cut. Example: top 80 and position 30 give 110.
							if (Length2.GreaterThan(bottom, RecordMoveY) && !fragment.HasRelation && Length2.GreaterThan(fragmentCutoff, Length2.Add(splitR.Position, element.PageElement.Top)))
								fragmentCutoff = Length2.Add(splitR.Position, element.PageElement.Top);
						}
					}

					FirstRecord.AddElement(element);
					splitR = SplitElementList.ReadNext();
				} else {
					if (Length2.GreaterThan(secondTop, element.PageElement.Top) && !IsReferenceElement(ReferenceElements, element))
						secondTop = element.PageElement.Top;
					SecondRecord.AddElement(element);
				}

				element = nextElement;
			}

			// With nothing in the first record, the second keeps the full height; otherwise the
			// zones advance past the first record's height.
			if (FirstRecord.Head == null) {
				SecondRecord.Height = Record.Height;
			} else if (SecondRecord.NoSplitZones != null) {
				SecondRecord.NoSplitZones.AdvanceTo(FirstRecord.Height);
			}

			// No rebasing is done when the first record is empty, unless Start is set and the
			// split list is empty.
			if (FirstRecord.Head == null && (!Start || SplitElementList.Head != null))
				return;
			
			Length2 zero = Length2.Zero;
			RangePair referenceRange = new RangePair(Length2.MinValue, Length2.MinValue);
			if (ReferenceElements.Count > 0)
				referenceRange = GetReferenceRange(ReferenceElements);
			// Rebases by the fragment cut when one lies above zero and above the first whole
			// element in the second record; otherwise rebases by secondTop.
			if (SecondRecord.Head != null && Length2.NotEqual(fragmentCutoff, Length2.MaxValue) && Length2.GreaterThan(fragmentCutoff, zero) && Length2.LessThan(fragmentCutoff, secondTop))
			{
				if (SecondRecord.PageBreaks != null)
					SecondRecord.PageBreaks.ShiftBy(fragmentCutoff);
				if (SecondRecord.SoftBreaks != null)
					SecondRecord.SoftBreaks.ShiftBy(fragmentCutoff);
				if (SecondRecord.NoSplitZones != null)
					SecondRecord.NoSplitZones.ShiftZones(ResolveCutoff(referenceRange, fragmentCutoff, SecondRecord.NoSplitZones.CurrentNoSplitZoneTop));
				element = SecondRecord.Head;
				while (element != null) {
					// Elements above the reference range's End shift by the record cut, and the
					// others by the range's Start, as ResolveCutoff decides.
					Length2 rebaseY = ResolveCutoff(referenceRange, fragmentCutoff, element.PageElement.Top);
					// Negative tops pass their negated top, tops at zero are left alone, and
					// elements above the rebase line are passed their own top.
					if (Length2.LessThan(element.PageElement.Top, zero)) {
						element.PageElement.MoveUpAfterSplit(Length2.FromSingle(0f - (float)Length2.ToPoints(element.PageElement.Top) * 1f));
					} else if (Length2.NotEqual(element.PageElement.Top, zero)) {
						if (Length2.GreaterThanOrEqual(element.PageElement.Top, rebaseY)) {
							element.PageElement.MoveUpAfterSplit(rebaseY);
						} else {
							element.PageElement.MoveUpAfterSplit(element.PageElement.Top);
						}
					}

					element = element.Next;
				}

				if (Length2.GreaterThan(referenceRange.Start, Length2.MinValue))
				{
					if (Length2.GreaterThan(referenceRange.Start, fragmentCutoff))
					{
						// The new height is what lies below the cut plus the distance between the
						// cut and the range's Start.
						SecondRecord.Height = Length2.Add(Length2.Subtract(Record.Height, fragmentCutoff), Length2.Subtract(referenceRange.Start, fragmentCutoff));
					} else {
						SecondRecord.Height = Length2.Add(Length2.Subtract(Record.Height, fragmentCutoff), Length2.Subtract(fragmentCutoff, referenceRange.Start));
					}
				} else if (Length2.GreaterThan(Length2.Add(SecondRecord.Height, Length2.Subtract(RecordMoveY, fragmentCutoff)), zero)) {
					SecondRecord.Height = Length2.Add(SecondRecord.Height, Length2.Subtract(RecordMoveY, fragmentCutoff));
				}

			} else {
				if (SecondRecord.PageBreaks != null)
					SecondRecord.PageBreaks.ShiftBy(secondTop);
				if (SecondRecord.SoftBreaks != null)
					SecondRecord.SoftBreaks.ShiftBy(secondTop);
				if (SecondRecord.NoSplitZones != null)
					SecondRecord.NoSplitZones.ShiftZones(ResolveCutoff(referenceRange, secondTop, SecondRecord.NoSplitZones.CurrentNoSplitZoneTop));
				element = SecondRecord.Head;
				while (element != null) {
					Length2 rebaseY2 = ResolveCutoff(referenceRange, secondTop, element.PageElement.Top);
					if (Length2.GreaterThanOrEqual(element.PageElement.Top, rebaseY2)) {
						element.PageElement.MoveUpAfterSplit(rebaseY2);
					} else {
						element.PageElement.MoveUpAfterSplit(element.PageElement.Top);
					}

					element = element.Next;
				}

				if (Length2.GreaterThan(referenceRange.Start, Length2.MinValue))
				{
					if (Length2.GreaterThan(referenceRange.Start, secondTop))
					{
						SecondRecord.Height = Length2.Add(Length2.Subtract(Record.Height, secondTop), Length2.Subtract(referenceRange.Start, secondTop));
					} else {
						SecondRecord.Height = Length2.Add(Length2.Subtract(Record.Height, secondTop), Length2.Subtract(secondTop, referenceRange.Start));
					}
				} else {
					// Example: a record 300 tall with secondTop 120 gives a second height of 180,
					// and an element at 150 is passed 120.
					SecondRecord.Height = Length2.Subtract(Record.Height, secondTop);
				}
			}

			// For references, related elements now at the top whose ApplyRelationHeights returns
			// false are unlinked from the second record; previous stays on the last kept element.
			if (IsReference) 
			{
				element = SecondRecord.Head;
				ElementRecord previous = null;
				while (element != null) {
					if (element.PageElement.HasRelation && Length2.Equal(element.PageElement.Top, Length2.Zero) && !((RelationPageElement)element.PageElement).ApplyRelationHeights(SecondRecord))
					{
						if (element == SecondRecord.Head)
						{
							SecondRecord.Head = element.Next;
						} else {
							previous.Next = element.Next;
						}
					} else {
						previous = element;
					}

					element = element.Next;
				}
			}
		}

		/// <summary>
		/// With no reference range, or an element top above its End, the record cut is used;
		/// elements at or below End use the range's Start. Example: with range 10..40 and cut 100,
		/// top 30 gives 100 and top 50 gives 10.
		/// </summary>
		private static Length2 ResolveCutoff(RangePair Res_t, Length2 RecordCutoffY, Length2 PETop)
		{
			if (Length2.Equal(Res_t.Start, Length2.MinValue))
				return RecordCutoffY;
			if (!Length2.GreaterThanOrEqual(PETop, Res_t.End))
				return RecordCutoffY;
			return Res_t.Start;
		}

		/// <summary>
		/// Start becomes the smallest top and End the smallest bottom over all reference elements,
		/// so the list must not be empty. Example: elements 10..50 and 30..40 give 10..40.
		/// </summary>
		private static RangePair GetReferenceRange(ArrayList ReferenceElements)
		{
			RangePair range = new RangePair(((ElementRecord)ReferenceElements[0]).PageElement.Top, ((ElementRecord)ReferenceElements[0]).PageElement.Bottom);
			for (int index = 1; index < ReferenceElements.Count; index++) {
				if (Length2.GreaterThan(range.Start, ((ElementRecord)ReferenceElements[index]).PageElement.Top)) {
					range.Start = ((ElementRecord)ReferenceElements[index]).PageElement.Top;
				}
				if (Length2.GreaterThan(range.End, ((ElementRecord)ReferenceElements[index]).PageElement.Bottom)) {
					range.End = ((ElementRecord)ReferenceElements[index]).PageElement.Bottom;
				}
			}

			return range;
		}

		/// <summary>
		/// Compares by reference; an empty list returns false without looping.
		/// </summary>
		private static bool IsReferenceElement(ArrayList ReferenceElements, ElementRecord PageElement)
		{
			if (ReferenceElements.Count == 0)
				return false;
			if (ReferenceElements.Count == 1)
				return PageElement == (ElementRecord)ReferenceElements[0];
			for (int i = 0; i < ReferenceElements.Count; i++) {
				if (ReferenceElements[i] == PageElement) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reads the split list once, skipping paired entries, which mark elements wholly above the
		/// cut, together with their partner. Each crossing element is asked through AdjustHeight
		/// how to split at its offset from the cut. Unsupported throws. Split or Defer either
		/// disables the element, adds a second entry, or lowers splitTop to the element's top. Any
		/// other result is a split position added as a second entry, with Relocate turned into the
		/// offset itself.
		/// </summary>
		private Length2 FindSplitTop(NodeChain SplitElementList, Length2 RecordMoveY, bool Start, RecordBase Record, ArrayList ElementsDisabled)
		{
			Length2 splitTop = Length2.MinValue;
			SplitElementList.ResetCursor();
			RecordRelation splitR;
			while ((splitR = SplitElementList.ReadNext()) != null) {
				if (splitR.Next != null && splitR.Record == (object)splitR.Next.Record) {
					SplitElementList.ReadNext();
				} else {
					ElementRecord element = splitR.Record;
					Length2 splitAction = element.PageElement.AdjustHeight(Length2.Subtract(RecordMoveY, element.PageElement.Top));
					if (Length2.Equal(splitAction, LayoutPartBuilder.SplitActionUnsupported))
					{
						throw new ColorException("Splitting operation is not implemented for this element");
					}

					if (Length2.Equal(splitAction, LayoutPartBuilder.SplitActionSplit) || Length2.Equal(splitAction, LayoutPartBuilder.SplitActionDefer))
					{
						if (Start) {
							// With Start set, a PageElementType 239 element that has a column
							// record list past index 0 gets the column-break marker as its second
							// entry.
							if (element.PageElement.PageElementType == 239) {
								SubReportElement Row = (SubReportElement)element.PageElement;
								if (Row.ColumnRecordList != null && Row.ColumnRecordListIndex > 0)
								{
									SplitElementList.Prepend(element, LayoutPartBuilder.SplitActionColumnBreak);
									SplitElementList.ReadNext();
									continue;
								}
							}

							Length2 height = Length2.Subtract(element.PageElement.Bottom, element.PageElement.Top);
							// An oversized element already at zero, or at the top of the element
							// already pushed down, gets its bottom as its second entry.
							// DistributeElements then keeps it whole in the first record instead
							// of pushing it again.
							if (Length2.GreaterThan(height, layoutCutoff) && (pushedDownElement == null && Length2.Equal(element.PageElement.Top, Length2.Zero) || pushedDownElement != null && Length2.Equal(pushedDownElement.PageElement.Top, element.PageElement.Top)))
							{
								SplitElementList.Prepend(element, element.PageElement.Bottom);
								SplitElementList.ReadNext();
								continue;
							}

							// Otherwise an oversized element becomes the pushed-down one if it is
							// the highest seen.
							if (Length2.GreaterThan(height, layoutCutoff) && (pushedDownElement == null || pushedDownElement != null && Length2.GreaterThan(pushedDownElement.PageElement.Top, element.PageElement.Top)))
							{
								pushedDownRecord = Record;
								pushedDownElement = element;
							}

							if (Length2.Equal(splitTop, Length2.MinValue) || Length2.GreaterThan(splitTop, element.PageElement.Top))
								splitTop = element.PageElement.Top;
						} else if (Length2.Equal(splitAction, LayoutPartBuilder.SplitActionDefer)) {
							ElementsDisabled.Add(element);
						} else if (Length2.Equal(splitTop, Length2.MinValue) || Length2.GreaterThan(splitTop, element.PageElement.Top)) {
							splitTop = element.PageElement.Top;
						}
					} else {
						if (Length2.Equal(splitAction, LayoutPartBuilder.SplitActionRelocate))
							splitAction = Length2.Subtract(RecordMoveY, element.PageElement.Top);
						SplitElementList.Prepend(element, splitAction);
						SplitElementList.ReadNext();
					}
				}
			}

			return splitTop;
		}
	}
}
