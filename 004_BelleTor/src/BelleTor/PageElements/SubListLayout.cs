using System.Collections;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The sub-lists (SubList or BulletList) nested in one list item, laid out one after another
	/// below the item's text, in the item's text column. A split inside them is stored as the
	/// sub-list's index followed by the split inside that sub-list.
	/// </summary>
	internal class SubListLayout
	{
		private readonly ArrayList subLists = new ArrayList();
		private readonly ListItemLayout parent;
		private readonly bool rightToLeft;
		private float baseHeight;
		private int lineCount;
		private LineSequence reAssignedQOut;

		internal SubListLayout(float width, float height, ListItemLayout parent, bool rightToLeft)
		{
			this.parent = parent;
			this.rightToLeft = rightToLeft;
		}

		internal int Count
		{
			get { return subLists.Count; }
		}

		internal ArrayList GetSublist
		{
			get { return subLists; }
		}

		internal float BaseHeight
		{
			set { baseHeight = value; }
		}

		internal int LineCount
		{
			get { return lineCount; }
		}

		internal LineSequence ReAssignedQOut
		{
			get { return reAssignedQOut; }
		}

		/// <summary>
		/// The sub-list to start at: the one the sequence names when its split lies inside the
		/// sub-lists (then the sequence is read past that level), else the first one.
		/// </summary>
		private int Start(ref LineSequence sequence)
		{
			if (sequence != null && sequence.GetPosition() < sequence.GetCount() - 2)
			{
				return (int)sequence.ReadNext();
			}
			sequence = null;
			return 0;
		}

		/// <summary>
		/// Measures on a copy of the sequence, which the drawing or splitting then reads.
		/// </summary>
		private static float Measure(ListContainer list, LineSequence sequence)
		{
			return list.MeasureItems(sequence == null ? null : sequence.Copy());
		}

		internal float GetRequiredHeight(LineSequence sequence)
		{
			lineCount = 0;
			float height = 0f;
			for (int i = Start(ref sequence); i < subLists.Count; i++)
			{
				ListContainer list = (ListContainer)subLists[i];
				// The sequence itself is read here, so that the items after this one, measured
				// with the same sequence, find it used up.
				height += list.MeasureItems(sequence);
				lineCount += list.Items.LineCount;
				sequence = null;
			}
			return height;
		}

		internal float Draw(ContentWriter writer, float x, float y, float availableHeight, LineSequence sequence)
		{
			if (!rightToLeft)
			{
				x += parent.LeftIndent;
			}
			for (int i = Start(ref sequence); i < subLists.Count; i++)
			{
				ListContainer list = (ListContainer)subLists[i];
				bool fits = Measure(list, sequence) <= availableHeight;
				list.BaseHeight = baseHeight;
				float end = list.DrawItems(writer, x, y, sequence, availableHeight);
				availableHeight -= end - y;
				y = end;
				if (!fits)
				{
					break;
				}
				sequence = null;
			}
			return y;
		}

		internal void CalculateSplit(LineSequence sequenceIn, LineSequence sequenceOut, float availableHeight)
		{
			reAssignedQOut = sequenceOut;
			for (int i = Start(ref sequenceIn); i < subLists.Count; i++)
			{
				ListContainer list = (ListContainer)subLists[i];
				float height = Measure(list, sequenceIn);
				if (height > availableHeight)
				{
					sequenceOut.Add(i);
					list.BaseHeight = baseHeight;
					list.SplitItems(sequenceIn, sequenceOut, availableHeight);
					reAssignedQOut = list.ReAssignedQOut;
					return;
				}
				availableHeight -= height;
				sequenceIn = null;
			}
		}

		internal ListItemLayout GetLastItem()
		{
			return ((ListContainer)subLists[subLists.Count - 1]).GetLastItem();
		}
	}
}
