/*
 * Three uint levels, 0 to 2; an unset field reads Level0.
 */
namespace Codes;

internal enum UIntLevel : uint
{
    Level0 = 0x00000000u,
    Level1 = 0x00000001u,
    Level2 = 0x00000002u,
}
