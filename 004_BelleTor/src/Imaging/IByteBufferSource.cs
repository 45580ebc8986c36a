/*
 * Byte counterpart of IBufferSource that exposes an hve<byte> pixel buffer.
 */
using Buffers;

namespace Imaging;

internal interface IByteBufferSource
{
    hve<byte> PixelBuffer { get; }
}
