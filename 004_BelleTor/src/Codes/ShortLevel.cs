/*
 * Three ushort levels from 0 to 2; Level0 is the default.
 */
namespace Codes;

internal enum ShortLevel : ushort
{
    Level0 = 0x0000,
    Level1 = 0x0001,
    Level2 = 0x0002,
}
