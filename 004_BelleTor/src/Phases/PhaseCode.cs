/*
 * Three int phases from 0 to 2; Phase0 is the default.
 */
namespace Phases;

internal enum PhaseCode : int
{
    Phase0 = 0,
    Phase1 = 1,
    Phase2 = 2,
}
