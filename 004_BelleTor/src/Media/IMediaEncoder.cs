/*
 * Decode reads a stream into a gsq under a gse configuration, and it can be cancelled.
 */
using System.IO;
using System.Threading;

using Imaging.Core;

namespace Media;

internal interface IMediaEncoder
{
    gsq Decode(
        gse configuration,
        Stream stream,
        CancellationToken cancellationToken);
}
