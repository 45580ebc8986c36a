/*
 * Values 1 to 3 only; default(VariantC) is 0, which has no name.
 */
namespace Barcodes;

internal enum VariantC : int
{
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
