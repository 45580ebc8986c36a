/*
 * A node of the 16-way colour tree. It keeps a midpoint per channel for routing and a weight
 * summed from the pixels passing through it. It also holds the count and channel totals of pixels
 * that end at it or are folded into it. The child constructor registers a new node with its parent
 * and the tree; Detach moves a node's totals into its parent and unlinks it. Prune, Reduce and
 * MakePalette all visit children first, so merged totals reach a parent before the parent itself
 * is judged or emitted.
 */
namespace Quantization
{
    using Drawing;
    using Graphics;
    using System.Runtime.CompilerServices;

    internal class ArgbOctreeNode
    {
        private ArgbOctree tree;

        private ArgbOctreeNode parent;

        private readonly ArgbOctreeNode[] children;

        private int childCount;

        private readonly int index;

        private readonly int level;

        private readonly int midRed;

        private readonly int midGreen;

        private readonly int midBlue;

        private readonly int midTrns;

        private int numberPixel;

        private int unique;

        private int totalRed;

        private int totalGreen;

        private int totalBlue;

        private int totalTrns;

        internal ArgbOctreeNode(ArgbOctree octree, PaletteQuantizer quantizer)
        {
            tree = octree;
            // The root is its own parent and has weight int.MaxValue, so a reduction threshold
            // below that never detaches it.
            parent = this;
            children = new ArgbOctreeNode[childLength];
            index = 0;
            level = 0;
            numberPixel = int.MaxValue;
            // All root midpoints are (255 + 1) >> 1 = 128.
            midRed = quantizer.MaxRgb + 1 >> 1;
            midGreen = quantizer.MaxRgb + 1 >> 1;
            midBlue = quantizer.MaxRgb + 1 >> 1;
            midTrns = quantizer.MaxRgb + 1 >> 1;
        }

        internal ArgbOctreeNode(ArgbOctreeNode parentNode, int childIndex, int nodeLevel, PaletteQuantizer quantizer)
        {
            tree = parentNode.tree;
            parent = parentNode;
            children = new ArgbOctreeNode[childLength];
            index = childIndex;
            level = nodeLevel;
            // A colour is counted only for nodes at the current depth, which is where InsertPixels
            // ends each pixel.
            tree.Nodes++;
            if (nodeLevel == tree.Depth)
            {
                tree.Colors++;
            }
            parentNode.childCount++;
            parentNode.children[childIndex] = this;
            // This parses as (1 << (9 - nodeLevel)) >> 1, which is 2 to the power 8 - nodeLevel.
            // At level 3 it is 32, so each midpoint moves 32 up for a set index bit and 32 down
            // otherwise.
            int offset = 1 << quantizer.MaxTreeDepth - nodeLevel >> 1;
            midRed = parentNode.midRed + (((childIndex & 1) > 0) ? offset : (-offset));
            midGreen = parentNode.midGreen + (((childIndex & 2) > 0) ? offset : (-offset));
            midBlue = parentNode.midBlue + (((childIndex & 4) > 0) ? offset : (-offset));
            midTrns = parentNode.midTrns + (((childIndex & 8) > 0) ? offset : (-offset));
        }

        /// <summary>
        /// Folding counts and sums into the parent keeps every pixel represented. Tree and parent
        /// are cleared afterwards, so a detached node must not be used again.
        /// </summary>
        private void Detach()
        {
            parent.childCount--;
            parent.unique += unique;
            parent.totalRed += totalRed;
            parent.totalGreen += totalGreen;
            parent.totalBlue += totalBlue;
            parent.totalTrns += totalTrns;
            parent.children[index] = null;
            tree.Nodes--;
            tree = null;
            parent = null;
        }

        /// <summary>
        /// Detaches every node at the tree's current depth; the caller then lowers the depth so
        /// later pixels stop one level higher.
        /// </summary>
        internal void Prune()
        {
            if (childCount != 0)
            {
                for (int num = 0; num < childLength; num++)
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
        /// Returns the smallest weight among surviving nodes, threaded through min across the whole
        /// post-order walk. Survivors holding pixels are counted in tree.Colors.
        /// </summary>
        internal int Reduce(int threshold, int min)
        {
            if (childCount != 0)
            {
                for (int num = 0; num < childLength; num++)
                {
                    if (children[num] != null)
                    {
                        min = children[num].Reduce(threshold, min);
                    }
                }
            }
            // Children were reduced first, so a surviving node's unique already includes any
            // detached children.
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
                for (int num = 0; num < childLength; num++)
                {
                    if (children[num] != null)
                    {
                        children[num].MakePalette();
                    }
                }
            }
            if (unique != 0)
            {
                // Adding half of unique rounds the mean to nearest; totals of 3 over 2 pixels give
                // (3 + 1) / 2 = 2.
                int red = (totalRed + (unique >> 1)) / unique;
                int green = (totalGreen + (unique >> 1)) / unique;
                int blue = (totalBlue + (unique >> 1)) / unique;
                int trns = (totalTrns + (unique >> 1)) / unique;
                // tree.Colors serves as the next free palette slot, reset to 0 by BuildPalette.
                tree.palette[tree.Colors].RedChannel = (byte)red;
                tree.palette[tree.Colors].GreenChannel = (byte)green;
                tree.palette[tree.Colors].BlueChannel = (byte)blue;
                // Alpha goes back to the 0..1 range.
                tree.palette[tree.Colors].Alpha = trns / 255f;
                tree.Colors++;
            }
        }

        internal int MidRed => midRed;

        internal int MidGreen => midGreen;

        internal int MidBlue => midBlue;

        internal int MidTrns => midTrns;

        internal ArgbOctreeNode[] Child => children;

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

        internal int TotalTrns
        {
            get
            {
                return totalTrns;
            }
            set
            {
                totalTrns = value;
            }
        }

        /// <summary>
        /// 16 children cover the four channel bits of the child index.
        /// </summary>
        private static int childLength = 16;
    }
}
