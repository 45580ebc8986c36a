/*
 * Holds the no-split zones of a layout in a growable array and keeps a current index that marks
 * the first zone still in play. AdvanceTo and FindSplitPoint scan forward from that index in array
 * order, so they rely on Sort having ordered the zones by top. The zones' nodes must also be
 * linked to records first. FindSplitPoint then moves a proposed break out of a zone whose elements
 * do not sit intact in the column.
 */
using System;
using App.Pagination;
using App.Tables;
using ReportRendering;
using Units;

namespace Layout.PageBreaks
{
	internal class NoSplitZoneList
	{
		private int count;

		private int currentIndex;

		private NoSplitZone[] zones = new NoSplitZone[2];

		internal NoSplitZoneList()
		{
		}

		internal void AddZone(Length2 noSplitZoneTop, Length2 noSplitZoneBottom, RelationshipSet rList)
		{
			if (zones.Length == count)
			{
				NoSplitZone[] array = new NoSplitZone[count * 2];
				zones.CopyTo(array, 0);
				zones = array;
			}
			zones[count++] = new NoSplitZone(noSplitZoneTop, noSplitZoneBottom, rList);
		}

		internal int Count => count;

		internal Length2 CurrentNoSplitZoneTop
		{
			get
			{
				// Past the last zone the top reads as zero.
				if (currentIndex < count)
				{
					return zones[currentIndex].Top;
				}
				return Length2.Zero;
			}
		}

		internal void AdvanceTo(Length2 dy)
		{
			// The index only moves forward; if no remaining zone starts at or after dy, it stays
			// where it is.
			for (int i = currentIndex; i < count; i++)
			{
				if (Length2.GreaterThanOrEqual(zones[i].Top, dy))
				{
					currentIndex = i;
					break;
				}
			}
		}

		internal void LinkElements(RecordBase head)
		{
			for (int i = 0; i < count; i++)
			{
				zones[i].LinkElements(head);
			}
		}

		internal void ShiftZones(Length2 dy)
		{
			for (int i = currentIndex; i < count; i++)
			{
				zones[i].ShiftBy(dy);
			}
		}

		internal void ApplyOffset(ExpansionState pdfDisplayDirection)
		{
			Length2 bottom = Length2.Zero;
			for (int i = 0; i < count; i++)
			{
				// Each edge is expanded by the amount computed at its own unexpanded position; the
				// bottom is read before the top is written.
				bottom = zones[i].Bottom;
				NoSplitZone zone = zones[i];
				zone.Top = Length2.Add(zone.Top, pdfDisplayDirection.Build().GetExpansion(zones[i].Top));
				NoSplitZone sameZone = zones[i];
				sameZone.Bottom = Length2.Add(sameZone.Bottom, pdfDisplayDirection.Build().GetExpansion(bottom));
			}
		}

		internal void Sort()
		{
			QuickSort(0, count - 1);
		}

		/// <summary>
		/// Quicksort on Top with the middle element as pivot; zones with equal tops may swap order.
		/// </summary>
		private void QuickSort(int left, int right)
		{
			if (right <= left)
			{
				return;
			}
			int low = left;
			int high = right;
			int middle = (left + right) / 2;
			NoSplitZone pivot = zones[middle];
			while (low <= high)
			{
				while (Length2.LessThan(zones[low].Top, pivot.Top) && low < right)
				{
					low++;
				}
				while (Length2.LessThan(pivot.Top, zones[high].Top) && high > left)
				{
					high--;
				}
				if (low <= high)
				{
					NoSplitZone swap = zones[low];
					zones[low] = zones[high];
					zones[high] = swap;
					low++;
					high--;
				}
			}
			if (left < high)
			{
				QuickSort(left, high);
			}
			if (low < right)
			{
				QuickSort(low, right);
			}
		}

		/// <summary>
		/// Looks up whether the ideal Y position falls within a no-split zone
		/// and returns the Y position that prevents a break inside such a zone.
		/// </summary>
		/// <param name="y">The Y position to look up in the no-split zone collection</param>
		/// <returns>The adjusted Y position, or the original Y if no zone applies</returns>
		internal Length2 FindSplitPoint(NodeChain column, Length2 y, bool exclusive)
		{
			// An empty list gives MinValue here and, with no zones to scan, falls through to
			// return y. If every linked element of the current zone starts at or after y, y needs
			// no change.
			Length2 earliestTop = this.count > 0 ? this.zones[this.currentIndex].GetEarliestElementTop() : Length2.MinValue;
			bool columnBreak = false;
			if (Length2.GreaterThanOrEqual(earliestTop, y))
			{
				return y;
			}
			int visited = 0;
			bool outsideZone = true;
			int firstZone = -1;
			int lastZone = 0;
			RelationshipNode lastNode = null;
			for (int i = this.currentIndex; i < this.count; i++)
			{
				RelationshipNode node = this.zones[i].RelationshipList.First;
				// Zones lying wholly at or above zero are skipped, and so are zones that start
				// after y.
				if (Length2.LessThanOrEqual(this.zones[i].Top, Length2.Zero) && Length2.LessThanOrEqual(this.zones[i].Bottom, Length2.Zero))
				{
					continue;
				}
				if (Length2.GreaterThan(this.zones[i].Top, y))
				{
					continue;
				}
				for (; node != null; node = node.Next)
				{
					visited = 1;
					if (node.Record == null)
					{
						continue;
					}
					if (columnBreak && Length2.GreaterThan(node.Record.PageElement.Top, y))
					{
						continue;
					}
					lastNode = node;
					lastZone = i;
					if (firstZone == -1)
					{
						firstZone = i;
					}
					// Column relations are read in pairs: the first position is compared with the
					// element's top and the second with its bottom, as the node's alignment
					// requires. A node counts as intact only if its record appears and no compared
					// position differs.
					RecordRelation relation = column.Head;
					bool matched = false;
					while (relation != null)
					{
						if (relation.Record.PageElement.RelationshipId == node.RelationshipId)
						{
							matched = true;
							// A column-break pair ends the walk for this node. Bottom alignment
							// then ignores later nodes whose element starts after y, Center
							// alignment counts as inside the zone, and Top alignment leaves the
							// state as it was.
							if (Length2.Equal(relation.Position, LayoutPartBuilder.SplitActionColumnBreak) || (object)relation.Next.Record == (object)relation.Record && Length2.Equal(relation.Next.Position, LayoutPartBuilder.SplitActionColumnBreak))
							{
								relation = relation.Next.Next;
								if (node.Alignment == ElementRelationship.Bottom)
								{
									columnBreak = true;
								}
								if (node.Alignment != ElementRelationship.Center)
								{
									break;
								}
								outsideZone = false;
								break;
							}
							if (node.Alignment == ElementRelationship.Bottom)
							{
								if (Length2.NotEqual(relation.Next.Position, relation.Record.PageElement.Bottom))
								{
									outsideZone = false;
									break;
								}
							}
							else if (node.Alignment == ElementRelationship.Top)
							{
								if (Length2.NotEqual(relation.Position, relation.Record.PageElement.Top))
								{
									outsideZone = false;
									break;
								}
							}
							else if (node.Alignment == ElementRelationship.Center && (Length2.NotEqual(relation.Position, relation.Record.PageElement.Top) || Length2.NotEqual(relation.Next.Position, relation.Record.PageElement.Bottom)))
							{
								outsideZone = false;
								break;
							}
						}
						if (relation.Next != null)
						{
							relation = relation.Next.Next;
						}
						else
						{
							relation = null;
						}
					}
					if (!matched || !outsideZone)
					{
						outsideZone = false;
						break;
					}
				}
				if (!outsideZone)
				{
					break;
				}
			}
			// If nodes were seen but none was linked, the first zone still counts as hit when it
			// starts at or after y with a positive bottom, and the last zone becomes the target.
			if (firstZone == -1 && outsideZone && visited > 0)
			{
				if (count > 0 && Length2.GreaterThanOrEqual(zones[0].Top, y) && Length2.GreaterThan(zones[0].Bottom, Length2.Zero))
				{
					outsideZone = false;
					firstZone = 0;
					lastZone = count - 1;
				}
			}
			if (!outsideZone)
			{
				// Exclusive mode returns the zone bottom, or the bottom of a top-aligned,
				// unsplittable last element. Otherwise the result lies just above the zone top, so
				// a top of 100 gives 100 minus 0.0001. Sentinel values fall back to y.
				if (exclusive)
				{
					Length2 result;
					if (lastNode != null && lastNode.Alignment == ElementRelationship.Top && !lastNode.Record.PageElement.Splittable)
					{
						result = lastNode.Record.PageElement.Bottom;
					}
					else
					{
						result = zones[lastZone].Bottom;
					}
					if (!Length2.Equal(result, Length2.MinValue))
					{
						return result;
					}
					return y;
				}
				Length2 aboveZone = Length2.Subtract(zones[lastZone].Top, Length2.FromSingle(0.0001f));
				if (!Length2.Equal(aboveZone, Length2.MaxValue))
				{
					return aboveZone;
				}
				return y;
			}
			return y;
		}
	}

}
