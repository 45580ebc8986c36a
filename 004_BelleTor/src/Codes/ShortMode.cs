/*
 * Five ushort modes from 0 to 4; Mode0 is the default.
 */
namespace Codes;

internal enum ShortMode : ushort
{
    Mode0 = 0x0000,
    Mode1 = 0x0001,
    Mode2 = 0x0002,
    Mode3 = 0x0003,
    Mode4 = 0x0004,
}
