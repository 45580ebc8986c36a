/*
 * Self-typed unmanaged pixel that can be compared for equality and creates its own pixel
 * operations.
 */
using System;

namespace Pixels;

internal interface IPixel<TSelf> :
    IEquatable<TSelf>,
    gtv
    where TSelf : unmanaged, IPixel<TSelf>
{
    SixLabors.ImageSharp.PixelFormats.hhi<TSelf> CreatePixelOperations();
}
