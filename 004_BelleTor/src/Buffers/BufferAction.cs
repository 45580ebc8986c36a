/*
 * Callback handed a Span<T>, which cannot be stored in a field or kept past the call.
 */
using System;

namespace Buffers;

internal delegate void BufferAction<T>(Span<T> data);
