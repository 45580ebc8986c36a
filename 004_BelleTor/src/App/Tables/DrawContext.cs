/*
 * Turns a set of vertical expansions, each recorded as a top and bottom position with an amount,
 * into a lookup that tells how far content at a given y is shifted. ExpansionState collects nodes
 * with Append in any order. Build sorts them by bottom and then top and hands the array to
 * DrawContext, which folds them into cumulative entries at strictly increasing y. GetExpansion
 * then answers for any y with the last entry whose y is not greater, and GetFinalExpansion gives
 * the shift at the end.
 */
using System;

namespace App.Tables
{
    internal class DrawContext
    {
        private DrawContext.ExpansionEntry[] entries;
        private int count;
        /// <summary>
        /// Needs at least one node, since nodes[0] is read unguarded, and expects the nodes sorted
        /// by bottom as Build leaves them; the first node becomes the first entry as it is.
        /// </summary>
        internal DrawContext(ExpansionState.ExpansionNode[] nodes)
        {
            this.entries = new DrawContext.ExpansionEntry[nodes.Length];
            this.AddEntry(nodes[0].Bottom, nodes[0].Expansion);
            for (int i = 1; i < nodes.Length; i++)
            {
                this.AddNode(nodes[i]);
            }
        }
        /// <summary>
        /// Adds an entry only when the node's expansion is negative or larger than the growth the
        /// existing entries already give between its top and bottom. The entry stores the
        /// cumulative total, node.Expansion plus the expansion at its top. Example: after an entry
        /// (y 100, 20), a node with top 150, bottom 200 and expansion 10 sees 20 at both ends, a
        /// span of 0, and adds (200, 30).
        /// </summary>
        private void AddNode(ExpansionState.ExpansionNode node)
        {
            Units.Length2 topExpansion = this.GetExpansion(node.Top);
            Units.Length2 span = Units.Length2.Subtract(this.GetExpansion(node.Bottom), topExpansion);
            if (Units.Length2.GreaterThan(node.Expansion, span) || Units.Length2.LessThan(node.Expansion, Units.Length2.Zero))
            {
                int last = this.count - 1;
                // Nodes arrive in bottom order, so a node sharing the last entry's y replaces that
                // entry's amount instead of adding a second entry at the same y; this keeps entry
                // positions strictly increasing for the binary search.
                if (Units.Length2.Equal(node.Bottom, this.entries[last].Y))
                {
                    this.entries[last].Expansion = Units.Length2.Add(node.Expansion, topExpansion);
                    return;
                }
                this.AddEntry(node.Bottom, Units.Length2.Add(node.Expansion, topExpansion));
            }
        }
        private void AddEntry(Units.Length2 y, Units.Length2 expansion)
        {
            this.entries[this.count++] = new DrawContext.ExpansionEntry(y, expansion);
        }
        /// <summary>
        /// With entries at 100 and 200, y 150 gives the amount stored at 100, and y 50, before the
        /// first entry, gives zero.
        /// </summary>
        internal Units.Length2 GetExpansion(Units.Length2 y)
        {
            int index = this.FindEntry(y, 0, this.count - 1);
            if (index >= 0)
            {
                return this.entries[index].Expansion;
            }
            return Units.Length2.Zero;
        }
        /// <summary>
        /// Uses the last entry unless its amount is negative; it then falls back to the entry
        /// before it, or to zero when that entry is the only one.
        /// </summary>
        internal Units.Length2 GetFinalExpansion()
        {
            if (this.count == 0)
            {
                return Units.Length2.Zero;
            }
            if ((float)Units.Length2.ToDouble(this.entries[this.count - 1].Expansion) < 0f)
            {
                if (this.count > 1)
                {
                    return this.entries[this.count - 2].Expansion;
                }
                return new Units.Length2(0L);
            }
            else
            {
                return this.entries[this.count - 1].Expansion;
            }
        }
        /// <summary>
        /// Recursive binary search over entries low to high for the rightmost one whose y is not
        /// greater than y, returning -1 when even entries[low] lies beyond it. The middle is
        /// rounded up so that the greater-than branch, which keeps mid in its range, still shrinks
        /// the range.
        /// </summary>
        private int FindEntry(Units.Length2 y, int low, int high)
        {
            if (low == high)
            {
                if (Units.Length2.GreaterThanOrEqual(y, this.entries[low].Y))
                {
                    return low;
                }
                return -1;
            }
            else
            {
                int mid = (low + high + 1) / 2;
                if (Units.Length2.Equal(y, this.entries[mid].Y))
                {
                    return mid;
                }
                if (Units.Length2.GreaterThan(y, this.entries[mid].Y))
                {
                    int found = this.FindEntry(y, mid, high);
                    // mid already satisfies y > entries[mid].Y, so it stands as the answer unless
                    // the upper search finds a larger index.
                    if (mid > found)
                    {
                        return mid;
                    }
                    return found;
                }
                else
                {
                    return this.FindEntry(y, low, mid - 1);
                }
            }
        }
        internal class ExpansionEntry
        {
            private Units.Length2 y;
            private Units.Length2 expansion;
            internal ExpansionEntry(Units.Length2 y, Units.Length2 expansion)
            {
                this.y = y;
                this.expansion = expansion;
            }
            internal Units.Length2 Y
            {
                get
                {
                    return this.y;
                }
            }
            internal Units.Length2 Expansion
            {
                get
                {
                    return this.expansion;
                }
                set
                {
                    this.expansion = value;
                }
            }
        }
    }
    internal class ExpansionState
    {
        private ExpansionState.ExpansionNode head;
        private ExpansionState.ExpansionNode tail;
        private int count;
        internal ExpansionState()
        {
        }
        internal void Append(Units.Length2 top, Units.Length2 bottom, Units.Length2 expansion)
        {
            if (this.head == null)
            {
                this.tail = (this.head = new ExpansionState.ExpansionNode(top, bottom, expansion));
            }
            else
            {
                ExpansionState.ExpansionNode node = new ExpansionState.ExpansionNode(top, bottom, expansion);
                this.tail.Next = node;
                this.tail = node;
            }
            this.count++;
        }
        /// <summary>
        /// Copies the list into an array in append order and sorts it. The DrawContext constructor
        /// needs at least one node, which HasExpansion reports.
        /// </summary>
        internal DrawContext Build()
        {
            ExpansionState.ExpansionNode[] nodes = new ExpansionState.ExpansionNode[this.count];
            ExpansionState.ExpansionNode node = this.head;
            for (int i = 0; i < this.count; i++)
            {
                nodes[i] = node;
                node = node.Next;
            }
            this.Sort(nodes, 0, this.count - 1);
            return new DrawContext(nodes);
        }
        internal bool HasExpansion
        {
            get
            {
                return this.head != null;
            }
        }
        /// <summary>
        /// Sorts nodes low to high in place by IsBefore, using the upper middle element as pivot.
        /// The inner scans are bounded by low and high; once i and j cross, each side is sorted
        /// recursively. Nodes equal under IsBefore can end in any order.
        /// </summary>
        private void Sort(ExpansionState.ExpansionNode[] nodes, int low, int high)
        {
            if (high <= low)
            {
                return;
            }
            int i = low;
            int j = high;
            ExpansionState.ExpansionNode pivot = nodes[(low + high + 1) / 2];
            while (i <= j)
            {
                while (i < high && nodes[i].IsBefore(pivot))
                {
                    i++;
                }
                while (j > low && pivot.IsBefore(nodes[j]))
                {
                    j--;
                }
                if (i <= j)
                {
                    ExpansionState.ExpansionNode swap = nodes[i];
                    nodes[i] = nodes[j];
                    nodes[j] = swap;
                    i++;
                    j--;
                }
            }
            if (low < j)
            {
                this.Sort(nodes, low, j);
            }
            if (i < high)
            {
                this.Sort(nodes, i, high);
            }
        }
        internal class ExpansionNode
        {
            private Units.Length2 top;
            private Units.Length2 bottom;
            private Units.Length2 expansion;
            private ExpansionState.ExpansionNode next;
            internal ExpansionNode(Units.Length2 top, Units.Length2 bottom, Units.Length2 expansion)
            {
                this.top = top;
                this.bottom = bottom;
                this.expansion = expansion;
            }
            internal Units.Length2 Top
            {
                get
                {
                    return this.top;
                }
            }
            internal Units.Length2 Bottom
            {
                get
                {
                    return this.bottom;
                }
            }
            internal Units.Length2 Expansion
            {
                get
                {
                    return this.expansion;
                }
            }
            internal ExpansionState.ExpansionNode Next
            {
                get
                {
                    return this.next;
                }
                set
                {
                    this.next = value;
                }
            }
            /// <summary>
            /// Orders by bottom ascending and, for equal bottoms, by top ascending. It returns
            /// false both ways for nodes with equal top and bottom.
            /// </summary>
            internal bool IsBefore(ExpansionState.ExpansionNode other)
            {
                return Units.Length2.LessThan(this.bottom, other.bottom) || (Units.Length2.Equal(this.bottom, other.bottom) && Units.Length2.LessThan(this.top, other.top));
            }
        }
    }
}
