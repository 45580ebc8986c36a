/*
 * Describes one vertical range that a page break should avoid, along with its relationship nodes,
 * which LinkElements ties to matching records so the earliest element top can be read.
 */
using App.Pagination;
using ReportRendering;
using Units;

namespace Layout.PageBreaks
{
	internal class NoSplitZone
	{
		private Length2 top;

		private Length2 bottom;

        private RelationshipSet relationships;

		internal NoSplitZone(Length2 topBound, Length2 bottomBound, RelationshipSet rList)
		{
			top = topBound;
			bottom = bottomBound;
			relationships = rList;
		}

		internal Length2 GetEarliestElementTop()
		{
            Length2 result = Length2.MaxValue;
            for (RelationshipNode node = relationships.First; node != null; node = node.Next)
			{
				if (node.Record != null && Length2.GreaterThan(result, node.Record.PageElement.Top))
				{
					result = node.Record.PageElement.Top;
				}
			}
			return result;
		}

		internal Length2 Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		internal Length2 Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				bottom = value;
			}
		}

        internal RelationshipSet RelationshipList => relationships;
        internal void LinkElements(RecordBase list)
		{
			ElementRecord head = list.Head;
            // Matches nodes in order. After a match the scan resumes at the next record; a node
            // that reaches the end unmatched gets a null Record, and the next node restarts from
            // the list head.
            for (RelationshipNode node = relationships.First; head != null || node != null; head = head.Next)
			{
				while (head == null && node != null)
				{
					node.Record = null;
					node = node.Next;
					head = list.Head;
				}
				if (node == null)
				{
					break;
				}
				if (head.PageElement.RelationshipId == node.RelationshipId)
				{
					node.Record = head;
					node = node.Next;
				}
			}
		}

		internal void ShiftBy(Length2 dy)
		{
			// dy is capped at top, so top stops at zero: top 10, bottom 30 and dy 15 give 0 and
			// 20.
			if (Length2.LessThan(top, dy))
			{
				dy = top;
			}
			top = Length2.Subtract(top, dy);
			bottom = Length2.Subtract(bottom, dy);
		}
	}

}
