/*
 * Disposable source for unmanaged pixel types, with a Complete step besides Dispose.
 */
using System;

using Pixels;

namespace Disposal;

internal interface IDisposableSource<TPixel> : IDisposable
    where TPixel : unmanaged, IPixel<TPixel>
{
    void Complete();
}
