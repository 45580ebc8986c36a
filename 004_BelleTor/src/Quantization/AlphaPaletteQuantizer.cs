/*
 * Builds a palette of averaged opaque colours by running an RgbOctree over the pixels. It inserts
 * every pixel, merges nodes until the colour count fits, then averages each remaining node. The
 * instance supplies the tree's limits and a per-level weight table.
 */
namespace Quantization
{
    using Drawing;
    using Graphics;

    internal class AlphaPaletteQuantizer
    {
        internal int MaxRgb => maxRgb;

        internal int MaxNodes => maxNodes;

        internal int MaxTreeDepth => maxTreeDepth;

        internal int[] Shift => shift;

        internal AlphaPaletteQuantizer()
        {
            squares = new int[maxRgb + maxRgb + 1];
            for (int num = -maxRgb; num <= maxRgb; num++)
            {
                squares[num + maxRgb] = num * num;
            }
            // shift[d] is 1 << (9 - d), so 512 at the root down to 1 at depth 9. The octree adds
            // shift[level] to each node a pixel passes, weighting shallow nodes more.
            shift = new int[maxTreeDepth + 1];
            for (int num2 = 0; num2 < maxTreeDepth + 1; num2++)
            {
                shift[num2] = 1 << maxTreeDepth - num2;
            }
        }

        internal RgbaPixel[] Quantize(RgbaPixel[][] pixels, int maxColors)
        {
            // These three calls must run in this order, since each consumes the tree state the
            // previous one leaves.
            RgbOctree octree = new RgbOctree(pixels, maxColors, this);
            octree.InsertPixels();
            octree.ReduceTree();
            octree.BuildPalette();
            return octree.palette;
        }

        private readonly int[] squares;

        private readonly int[] shift;

        private readonly int maxRgb = 255;

        private readonly int maxNodes = 8388608;

        private readonly int maxTreeDepth = 9;
    }
}
