/*
 * Ten values from 0 to 9. Four Alias members share a base value, so ToString may print either
 * name.
 */
namespace Sequences;

internal enum SequenceCode : int
{
    Code0 = 0,
    Code0Alias = 0,
    Code1 = 1,
    Code1Alias = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code6 = 6,
    Code6Alias = 6,
    Code7 = 7,
    Code8 = 8,
    Code9 = 9,
    Code9Alias = 9,
}
