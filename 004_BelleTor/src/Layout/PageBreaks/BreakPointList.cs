/*
 * Keeps candidate page-break offsets in a growable array that starts at two slots and doubles when
 * full, and hands them out through a forward cursor. The array is sorted ascending once, on the
 * first Next or EnsureSorted call. The Take methods read in array order without sorting, so they
 * expect a sort to have run. Next and NextAtOrBelow save the cursor before reading so Restore can
 * undo that read.
 */
using System;
using App.Tables;
using Units;

namespace Layout.PageBreaks
{
	internal class BreakPointList
	{
		private int count;

		private int position;

		private int savedPosition;

		private bool sorted;

		private Length2[] breakPoints = new Length2[2];

		internal BreakPointList()
		{
		}

		internal void Add(Length2 dy)
		{
			if (breakPoints.Length == count)
			{
				Length2[] array = new Length2[count * 2];
				breakPoints.CopyTo(array, 0);
				breakPoints = array;
			}
			breakPoints[count++] = dy;
		}

		internal int Count => count;

		internal bool BreakPointAvailable => position < count;

		internal Length2 Next()
		{
			if (!sorted)
			{
				EnsureSorted();
			}
			savedPosition = position;
			if (position < count)
			{
				return breakPoints[position++];
			}
			// MaxValue signals that no break point remains.
			return Length2.MaxValue;
		}

		internal void Restore()
		{
			position = savedPosition;
		}

		internal Length2 NextAtOrBelow(Length2 dy, bool checkVerticalAlignrBottom)
		{
			savedPosition = position;
			Length2 result = TakeEqual(dy);
			// When nothing lies at or below dy, the flag makes it go back to the saved cursor and
			// take the first point above dy instead.
			if (Length2.Equal(result, Length2.MinValue) & checkVerticalAlignrBottom)
			{
				Restore();
				result = TakeAtOrAbove(dy);
			}
			return result;
		}

		internal Length2 TakeEqual(Length2 dy)
		{
			// Stops on the last point from 0 to dy that comes before the first point past dy. For
			// [-5, 10, 20, 35] and dy 25 it returns 20 and leaves the cursor on 35. A miss runs
			// the cursor to the end and returns MinValue.
			while (position < count)
			{
				if (Length2.LessThanOrEqual(breakPoints[position], dy) && Length2.GreaterThanOrEqual(breakPoints[position], Length2.Zero))
				{
					if (position + 1 >= count || !Length2.LessThanOrEqual(breakPoints[position + 1], dy))
					{
						break;
					}
					position++;
				}
				else
				{
					position++;
				}
			}
			if (position < count && Length2.LessThanOrEqual(breakPoints[position], dy))
			{
				return breakPoints[position++];
			}
			return Length2.MinValue;
		}

		internal Length2 TakeAtOrAbove(Length2 dy)
		{
			while (position < count)
			{
				// Returns and consumes the first point strictly greater than dy, or MinValue after
				// running to the end.
				if (Length2.GreaterThan(breakPoints[position], dy))
				{
					break;
				}
				position++;
			}
			if (position < count && Length2.GreaterThan(breakPoints[position], dy))
			{
				return breakPoints[position++];
			}
			return Length2.MinValue;
		}

		internal void ShiftBy(Length2 dyOffset)
		{
			// Only points from the cursor onward move; consumed points keep their values.
			for (int i = position; i < count; i++)
			{
				ref Length2 reference = ref breakPoints[i];
				reference = Length2.Subtract(reference, dyOffset);
			}
		}

		internal void ApplyOffset(ExpansionState pdfDisplayDirection)
		{
			for (int i = 0; i < count; i++)
			{
				ref Length2 reference = ref breakPoints[i];
				reference = Length2.Add(reference, pdfDisplayDirection.Build().GetExpansion(breakPoints[i]));
			}
		}

		internal void EnsureSorted()
		{
			if (!sorted)
			{
				QuickSort(0, count - 1);
				sorted = true;
			}
		}

		private void QuickSort(int left, int right)
		{
			if (right <= left)
			{
				return;
			}
			int low = left;
			int high = right;
			int middle = (left + right) / 2;
			Length2 pivot = breakPoints[middle];
			while (low <= high)
			{
				while (Length2.LessThan(breakPoints[low], pivot) && low < right)
				{
					low++;
				}
				while (Length2.LessThan(pivot, breakPoints[high]) && high > left)
				{
					high--;
				}
				if (low <= high)
				{
					Length2 swap = breakPoints[low];
					breakPoints[low] = breakPoints[high];
					breakPoints[high] = swap;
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
	}

}
