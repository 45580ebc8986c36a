/*
 * Three uint kinds from 0 to 2; Kind0 is the default.
 */
namespace Codes;

internal enum UIntKind : uint
{
    Kind0 = 0x0,
    Kind1 = 0x1,
    Kind2 = 0x2,
}
