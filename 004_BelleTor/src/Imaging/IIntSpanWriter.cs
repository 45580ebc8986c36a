/*
 * Callback given a row index y and a Span<T> of unmanaged elements.
 */
using System;

namespace Imaging;

internal interface IIntSpanWriter<T>
    where T : unmanaged
{
    void Invoke(int y, Span<T> span);
}
