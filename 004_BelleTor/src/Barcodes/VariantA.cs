/*
 * Three int values from 0 to 2; Value0 is the default of an unset field.
 */
namespace Barcodes;

internal enum VariantA : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
