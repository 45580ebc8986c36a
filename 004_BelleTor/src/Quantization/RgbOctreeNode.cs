/*
 * A node of the 8-way colour tree. It routes by a red, green and blue midpoint and carries a
 * weight built from the pixels passing through it. It also totals the pixels that end at it or are
 * merged into it. The child constructor registers a new node with its parent and the tree's
 * counters; Detach reverses that and hands the node's totals upward. Prune, Reduce and MakePalette
 * visit children first, so merged totals reach a parent before it is tested or emitted.
 */
namespace Quantization
{
    using Drawing;
    using Graphics;
    using System.Runtime.CompilerServices;

    internal class RgbOctreeNode
    {
        private RgbOctree tree;

        private RgbOctreeNode parent;

        private readonly RgbOctreeNode[] children;

        private int childCount;

        private readonly int index;

        private readonly int level;

        private readonly int midRed;

        private readonly int midGreen;

        private readonly int midBlue;

        private int numberPixel;

        private int unique;

        private int totalRed;

        private int totalGreen;

        private int totalBlue;

        internal RgbOctreeNode(RgbOctree octree, AlphaPaletteQuantizer quantizer)
        {
            tree = octree;
            // The root is its own parent. Its weight of int.MaxValue keeps it out of ordinary
            // reductions, and its midpoints start at 128.
            parent = this;
            children = new RgbOctreeNode[8];
            index = 0;
            level = 0;
            numberPixel = int.MaxValue;
            midRed = quantizer.MaxRgb + 1 >> 1;
            midGreen = quantizer.MaxRgb + 1 >> 1;
            midBlue = quantizer.MaxRgb + 1 >> 1;
        }

        internal RgbOctreeNode(RgbOctreeNode parentNode, int childIndex, int nodeLevel, AlphaPaletteQuantizer quantizer)
        {
            tree = parentNode.tree;
            parent = parentNode;
            children = new RgbOctreeNode[8];
            index = childIndex;
            level = nodeLevel;
            tree.Nodes++;
            // Leaves at the tree's depth are where pixels end, so each new one counts as a colour.
            if (nodeLevel == tree.Depth)
            {
                tree.Colors++;
            }
            parentNode.childCount++;
            parentNode.children[childIndex] = this;
            // (1 << (9 - nodeLevel)) >> 1 is 2 to the power 8 - nodeLevel. At level 4 it is 16, so
            // each midpoint moves 16 up for a set index bit and 16 down otherwise.
            int offset = 1 << quantizer.MaxTreeDepth - nodeLevel >> 1;
            midRed = parentNode.midRed + (((childIndex & 1) > 0) ? offset : (-offset));
            midGreen = parentNode.midGreen + (((childIndex & 2) > 0) ? offset : (-offset));
            midBlue = parentNode.midBlue + (((childIndex & 4) > 0) ? offset : (-offset));
        }

        /// <summary>
        /// Totals move to the parent before unlinking. Tree and parent become null, so the node is
        /// unusable afterwards.
        /// </summary>
        private void Detach()
        {
            parent.childCount--;
            parent.unique += unique;
            parent.totalRed += totalRed;
            parent.totalGreen += totalGreen;
            parent.totalBlue += totalBlue;
            parent.children[index] = null;
            tree.Nodes--;
            tree = null;
            parent = null;
        }

        /// <summary>
        /// Removes every node at the current depth; InsertPixels lowers the depth right after.
        /// </summary>
        internal void Prune()
        {
            if (childCount != 0)
            {
                for (int num = 0; num < 8; num++)
                {
                    if (children[num] != null)
                    {
                        children[num].Prune();
                    }
                }
            }
            if (level == tree.Depth)
            {
                Detach();
            }
        }

        /// <summary>
        /// A post-order walk that detaches nodes with weight at most threshold and counts survivors
        /// holding pixels as colours. It returns the smallest surviving weight via min.
        /// </summary>
        internal int Reduce(int threshold, int min)
        {
            if (childCount != 0)
            {
                for (int num = 0; num < 8; num++)
                {
                    if (children[num] != null)
                    {
                        min = children[num].Reduce(threshold, min);
                    }
                }
            }
            if (numberPixel <= threshold)
            {
                Detach();
            }
            else
            {
                if (unique != 0)
                {
                    tree.Colors++;
                }
                if (numberPixel < min)
                {
                    min = numberPixel;
                }
            }
            return min;
        }

        internal void MakePalette()
        {
            if (childCount != 0)
            {
                for (int num = 0; num < 8; num++)
                {
                    if (children[num] != null)
                    {
                        children[num].MakePalette();
                    }
                }
            }
            if (unique != 0)
            {
                // Rounded mean: a total of 7 over 2 pixels gives (7 + 1) / 2 = 4.
                int red = (totalRed + (unique >> 1)) / unique;
                int green = (totalGreen + (unique >> 1)) / unique;
                int blue = (totalBlue + (unique >> 1)) / unique;
                // tree.Colors is the next free palette slot.
                tree.palette[tree.Colors].RedChannel = (byte)red;
                tree.palette[tree.Colors].GreenChannel = (byte)green;
                tree.palette[tree.Colors].BlueChannel = (byte)blue;
                // This tree has no alpha, so every entry is opaque.
                tree.palette[tree.Colors].Alpha = 1f;
                tree.Colors++;
            }
        }

        internal int MidRed => midRed;

        internal int MidGreen => midGreen;

        internal int MidBlue => midBlue;

        internal RgbOctreeNode[] Child => children;

        internal int NumberPixel
        {
            get
            {
                return numberPixel;
            }
            set
            {
                numberPixel = value;
            }
        }

        internal int Unique
        {
            get
            {
                return unique;
            }
            set
            {
                unique = value;
            }
        }

        internal int TotalRed
        {
            get
            {
                return totalRed;
            }
            set
            {
                totalRed = value;
            }
        }

        internal int TotalGreen
        {
            get
            {
                return totalGreen;
            }
            set
            {
                totalGreen = value;
            }
        }

        internal int TotalBlue
        {
            get
            {
                return totalBlue;
            }
            set
            {
                totalBlue = value;
            }
        }
    }
}
