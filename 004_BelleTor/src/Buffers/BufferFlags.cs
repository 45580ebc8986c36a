/*
 * Flags enum with a single bit, Enabled; None is zero and is the default.
 */
using System;

namespace Buffers;

[Flags]
internal enum BufferFlags : int
{
    None = 0,
    Enabled = 1,
}
