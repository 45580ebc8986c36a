/*
 * Pairs a gse configuration with gvd dimensions, both as read-only properties.
 */
using Imaging.Core;

namespace Media;

internal interface IMediaInfo
{
    gse Configuration { get; }
    gvd Dimensions { get; }
}
