/*
 * Four uint phases from 0 to 3; Phase0 is the default.
 */
namespace Codes;

internal enum UIntPhase : uint
{
    Phase0 = 0x00000000u,
    Phase1 = 0x00000001u,
    Phase2 = 0x00000002u,
    Phase3 = 0x00000003u,
}
