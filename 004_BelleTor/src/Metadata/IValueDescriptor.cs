/*
 * Read-only pair of an eo.ccd type and an eo.aeu value.
 */
namespace Metadata;

internal interface IValueDescriptor
{
    eo.ccd Type { get; }
    eo.aeu Value { get; }
}
