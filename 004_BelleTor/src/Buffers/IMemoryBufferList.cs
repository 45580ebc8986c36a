/*
 * Read-only list of Memory<T> segments, with a per-buffer length, a long total, a validity flag
 * and an hvi view.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Buffers;

internal interface IMemoryBufferList<T> :
    IEnumerable,
    IReadOnlyList<Memory<T>>,
    IEnumerable<Memory<T>>,
    IReadOnlyCollection<Memory<T>>
    where T : struct
{
    int BufferLength { get; }

    /// <summary>
    /// TotalLength is long, so the sum over all segments can pass the int range.
    /// </summary>
    long TotalLength { get; }

    bool IsValid { get; }

    hvi<T> GetView();
}
