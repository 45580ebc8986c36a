/*
 * Holds a 16-way colour tree over red, green, blue and alpha for palette building. InsertPixels
 * routes each pixel to a leaf at the current depth, creating nodes on the way and summing channels
 * at the leaf. ReduceTree repeatedly folds light nodes into their parents until the colour count
 * fits maxColors. BuildPalette then turns each node still holding pixels into one averaged entry.
 * The node and colour counters live here, but ArgbOctreeNode changes them as nodes attach and
 * detach.
 */
namespace Quantization
{
    using Drawing;
    using Graphics;

    internal class ArgbOctree
    {
        private readonly RgbaPixel[][] pixels;

        private readonly int maxColors;

        internal RgbaPixel[] palette;

        private readonly ArgbOctreeNode root;

        private int depth;

        private int colors;

        private int nodes;

        private readonly PaletteQuantizer quantizer;

        internal ArgbOctree(RgbaPixel[][] pixels, int maxColors, PaletteQuantizer quantizer)
        {
            this.pixels = pixels;
            this.maxColors = maxColors;
            this.quantizer = quantizer;
            // Depth grows once per division by 4; after the adjustments it is 2 for maxColors
            // below 16 and 5 otherwise. For 256, five divisions reach 0, giving depth 6, and minus
            // 1 gives 5. For 8, two divisions give depth 3, and minus 1 gives 2.
            int num = maxColors;
            depth = 1;
            while (num != 0)
            {
                num /= 4;
                depth++;
            }
            if (depth > 1)
            {
                depth--;
                if (depth > 2)
                {
                    depth = 5;
                }
            }
            if (depth > quantizer.MaxTreeDepth)
            {
                depth = quantizer.MaxTreeDepth;
            }
            else if (depth < 2)
            {
                depth = 2;
            }
            root = new ArgbOctreeNode(this, quantizer);
        }

        internal void InsertPixels()
        {
            RgbaPixel[][] array = pixels;
            int num = array.Length;
            // Every row is assumed to be as long as row 0, and an empty array throws here.
            int num2 = array[0].Length;
            int num3 = num;
            while (num3-- > 0)
            {
                int num4 = num2;
                while (num4-- > 0)
                {
                    RgbaPixel pixel = array[num3][num4];
                    int red = pixel.RedChannel;
                    int green = pixel.GreenChannel;
                    int blue = pixel.BlueChannel;
                    // Alpha in 0..1 becomes 0..255 by truncation, so 0.5 gives 127.
                    int trns = (int)(pixel.Alpha * 255f);
                    // Past the node limit, the deepest level is folded into its parents and the
                    // tree gets one level shallower for all later pixels.
                    if (nodes > quantizer.MaxNodes)
                    {
                        root.Prune();
                        depth--;
                    }
                    ArgbOctreeNode node = root;
                    for (int i = 1; i <= depth; i++)
                    {
                        // Bit 0 is set for red above the node midpoint, and bits 1, 2 and 3 for
                        // green, blue and alpha, picking one of 16 children.
                        int childIndex = ((red <= node.MidRed) ? 0 : 1) | ((green > node.MidGreen) ? 2 : 0) | ((blue > node.MidBlue) ? 4 : 0) | ((trns > node.MidTrns) ? 8 : 0);
                        if (node.Child[childIndex] == null)
                        {
                            // The constructor links itself into node's child array, so the new
                            // object need not be kept.
                            new ArgbOctreeNode(node, childIndex, i, quantizer);
                        }
                        node = node.Child[childIndex];
                        // Adds the level weight, capped at int.MaxValue through a long sum.
                        node.NumberPixel = (int)System.Math.Min((long)node.NumberPixel + quantizer.Shift[i], int.MaxValue);
                    }
                    node.Unique++;
                    node.TotalRed += red;
                    node.TotalGreen += green;
                    node.TotalBlue += blue;
                    node.TotalTrns += trns;
                }
            }
        }

        /// <summary>
        /// Starts with threshold 1. Each pass removes nodes whose weight is at most the threshold
        /// and recounts colours. The smallest surviving weight becomes the next threshold.
        /// </summary>
        internal void ReduceTree()
        {
            int i = 1;
            while (colors > maxColors)
            {
                colors = 0;
                i = root.Reduce(i, int.MaxValue);
            }
        }

        internal void BuildPalette()
        {
            // After sizing the array, colors becomes the write cursor for MakePalette.
            palette = new RgbaPixel[colors];
            colors = 0;
            root.MakePalette();
        }

        internal int Depth => depth;

        internal int Colors
        {
            get
            {
                return colors;
            }
            set
            {
                colors = value;
            }
        }

        internal int Nodes
        {
            get
            {
                return nodes;
            }
            set
            {
                nodes = value;
            }
        }
    }
}
