/*
 * Three int values from 103 to 105; default(VariantE) is 0 and matches no member.
 */
namespace Barcodes;

internal enum VariantE : int
{
    Value103 = 103,
    Value104 = 104,
    Value105 = 105,
}
