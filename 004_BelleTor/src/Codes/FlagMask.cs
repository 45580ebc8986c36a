/*
 * Four single-bit long flags. Each BitNClear member is zero, so the Clear names all share the
 * value of no bit set.
 */
using System;

namespace Codes;

[Flags]
internal enum FlagMask : long
{
    Bit0 = 0x0000000000000001L,
    Bit0Clear = 0x0000000000000000L,
    Bit1 = 0x0000000000000002L,
    Bit1Clear = 0x0000000000000000L,
    Bit2 = 0x0000000000000004L,
    Bit2Clear = 0x0000000000000000L,
    Bit3 = 0x0000000000000008L,
    Bit3Clear = 0x0000000000000000L,
}
