/*
 * Pixel whose value is stored as a single settable packed T.
 */
using System;

namespace Pixels;

internal interface IPackedPixel<T> :
    gtv
    where T : struct, IEquatable<T>
{
    T PackedValue { get; set; }
}
