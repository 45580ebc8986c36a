/*
 * Callback given hvx rows by in reference, together with a Span<T>.
 */
using System;

using Buffers;

namespace Imaging;

internal interface ISpanWriter<T>
    where T : unmanaged
{
    void Invoke(in hvx rows, Span<T> span);
}
