/*
 * Holds an 8-way colour tree over red, green and blue that ignores alpha. InsertPixels routes
 * every pixel to a leaf at the current depth and sums its channels there. ReduceTree folds
 * low-weight nodes into parents until the colour count is at most maxColors. BuildPalette emits
 * one averaged entry per node still holding pixels. RgbOctreeNode updates the node and colour
 * counters as nodes attach and detach.
 */
namespace Quantization
{
    using Drawing;
    using Graphics;

    internal class RgbOctree
    {
        private readonly RgbaPixel[][] pixels;

        private readonly int maxColors;

        internal RgbaPixel[] palette;

        private readonly RgbOctreeNode root;

        private int depth;

        private int colors;

        private int nodes;

        private readonly AlphaPaletteQuantizer quantizer;

        internal RgbOctree(RgbaPixel[][] pixels, int maxColors, AlphaPaletteQuantizer quantizer)
        {
            this.pixels = pixels;
            this.maxColors = maxColors;
            this.quantizer = quantizer;
            // depth ends at 2 when maxColors is below 16 and 5 otherwise. For 256, five divisions
            // reach 0, giving depth 6; minus 1 gives 5. For 4, two divisions give depth 3, and
            // minus 1 gives 2.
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
            root = new RgbOctreeNode(this, quantizer);
        }

        internal void InsertPixels()
        {
            RgbaPixel[][] array = pixels;
            int num = array.Length;
            // Width comes from row 0, so rows must be equally long and the array non-empty.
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
                    // Once the node count passes MaxNodes, leaves at the current depth merge into
                    // their parents and later pixels stop a level higher.
                    if (nodes > quantizer.MaxNodes)
                    {
                        root.Prune();
                        depth--;
                    }
                    RgbOctreeNode node = root;
                    for (int i = 1; i <= depth; i++)
                    {
                        // Bits 0, 1 and 2 mark red, green and blue above the node's midpoint. A
                        // red value equal to the midpoint goes to the 0 side, like the other
                        // channels.
                        int childIndex = ((red <= node.MidRed) ? 0 : 1) | ((green > node.MidGreen) ? 2 : 0) | ((blue > node.MidBlue) ? 4 : 0);
                        if (node.Child[childIndex] == null)
                        {
                            new RgbOctreeNode(node, childIndex, i, quantizer);
                        }
                        node = node.Child[childIndex];
                        // A saturating add of the level weight, done through a long.
                        node.NumberPixel = (int)System.Math.Min((long)node.NumberPixel + quantizer.Shift[i], int.MaxValue);
                    }
                    node.Unique++;
                    node.TotalRed += red;
                    node.TotalGreen += green;
                    node.TotalBlue += blue;
                }
            }
        }

        /// <summary>
        /// The threshold starts at 1 and becomes the smallest surviving weight after each pass,
        /// which also recounts colors.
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
            // Sized from the count ReduceTree left; colors then restarts as the fill index.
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
