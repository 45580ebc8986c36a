/*
 * Two int values, 0 and 1; Value0 is the default of a new field.
 */
namespace Barcodes;

internal enum VariantL : int
{
    Value0 = 0,
    Value1 = 1,
}
