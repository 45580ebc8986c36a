/*
 * Five ushort stages from 0 to 4, with Stage0 as the default.
 */
namespace Codes;

internal enum ShortStage : ushort
{
    Stage0 = 0x0000,
    Stage1 = 0x0001,
    Stage2 = 0x0002,
    Stage3 = 0x0003,
    Stage4 = 0x0004,
}
