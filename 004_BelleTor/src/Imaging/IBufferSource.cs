/*
 * Exposes a read-only hve<TPixel> pixel buffer for unmanaged pixel types.
 */
using Buffers;

namespace Imaging;

internal interface IBufferSource<TPixel>
    where TPixel : unmanaged, Pixels.IPixel<TPixel>
{
    hve<TPixel> PixelBuffer { get; }
}
