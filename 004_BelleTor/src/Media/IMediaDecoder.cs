/*
 * Identifies image information from a stream under a gse configuration, with cancellation.
 */
using System.IO;
using System.Threading;

using Imaging.Core;

namespace Media;

internal interface IMediaDecoder
{
    IImageInfo Identify(gse configuration, Stream stream, CancellationToken cancellationToken);
}
