/*
 * Exposes a read-only gse configuration for the implementing object.
 */
using Imaging.Core;

namespace Imaging;

internal interface IConfigurable
{
    gse Configuration { get; }
}
