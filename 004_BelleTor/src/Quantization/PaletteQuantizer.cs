/*
 * Builds a palette of averaged RGBA colours by running an ArgbOctree over the pixels, so alpha
 * takes part in grouping and averaging. The instance supplies the tree's limits and the per-level
 * weight table shift. shift[d] = 1 << (9 - d), from 512 at the root down to 1 at depth 9.
 */
namespace Quantization
{
    using Drawing;
    using Graphics;

    internal class PaletteQuantizer
    {
        internal int MaxRgb => maxRgb;

        internal int MaxNodes => maxNodes;

        internal int MaxTreeDepth => maxTreeDepth;

        internal int[] Shift => shift;

        internal PaletteQuantizer()
        {
            squares = new int[maxRgb + maxRgb + 1];
            for (int num = -maxRgb; num <= maxRgb; num++)
            {
                squares[num + maxRgb] = num * num;
            }
            shift = new int[maxTreeDepth + 1];
            for (int num2 = 0; num2 < maxTreeDepth + 1; num2++)
            {
                shift[num2] = 1 << maxTreeDepth - num2;
            }
        }

        internal RgbaPixel[] Quantize(RgbaPixel[][] pixels, int maxColors)
        {
            // InsertPixels, ReduceTree and BuildPalette must run in this order, since each reads
            // the tree state the previous one leaves. The palette is null before BuildPalette.
            ArgbOctree octree = new ArgbOctree(pixels, maxColors, this);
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
