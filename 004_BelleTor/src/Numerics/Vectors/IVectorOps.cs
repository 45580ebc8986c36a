/*
 * Vector transform contract: one overload for a single value, one that reads a source span into a
 * destination span.
 */
using System;

namespace Numerics.Vectors
{
    internal interface IVectorOps
    {
        ap.iqp Transform(in ap.iqp x, in ap.iqp y, in ap.iqp z);
        void Transform(ReadOnlySpan<ap.iqp> source, Span<ap.iqp> destination, ap.iqp y, in ap.iqp z);
    }
}
