/*
 * Base for an output piece that knows its byte length and writes itself to a stream.
 */
using System.IO;

namespace Linearization
{
    internal abstract class ContentSegment
    {
        internal abstract void WriteTo(Stream stream);

        internal abstract int Length { get; }

        internal ContentSegment()
        {
        }
    }
}
