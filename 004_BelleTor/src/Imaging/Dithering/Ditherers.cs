/*
 * Dithering contracts: a ditherer works either while a frame quantizer maps a region of pixels or
 * through a palette ditherer, and a palette ditherer supplies the palette, scale and color lookup.
 */
using System;

namespace Imaging.Dithering
{
    internal interface IDitherer
    {
        /// <summary>
        /// The quantizer is passed by ref, so any change the method makes to its state is seen by
        /// the caller's copy.
        /// </summary>
        void ApplyQuantizationDither<TFrameQuantizer, TPixel>(ref TFrameQuantizer quantizer, SixLabors.ImageSharp.gua<TPixel> source, Imaging.Core.guj<TPixel> destination, Imaging.Core.gva bounds)
            where TFrameQuantizer : struct, eq.hbi<TPixel>
            where TPixel : unmanaged, Pixels.IPixel<TPixel>;

        /// <summary>
        /// Passed with in and constrained to a struct, so the processor goes by read-only reference
        /// and the generic call binds to the concrete type without boxing.
        /// </summary>
        void ApplyPaletteDither<TPaletteDitherer, TPixel>(in TPaletteDitherer processor, SixLabors.ImageSharp.gua<TPixel> source, Imaging.Core.gva bounds)
            where TPaletteDitherer : struct, IPaletteDitherer<TPixel>
            where TPixel : unmanaged, Pixels.IPixel<TPixel>;
    }

    internal interface IPaletteDitherer<TPixel>
        where TPixel : unmanaged, Pixels.IPixel<TPixel>
    {
        Imaging.Core.gse Configuration { get; }

        ReadOnlyMemory<TPixel> Palette { get; }

        float DitherScale { get; }

        TPixel GetPaletteColor(TPixel color);
    }
}
