/*
 * Two int flag bits; None, Bit0Clear and Bit1Clear are all zero.
 */
using System;

namespace Codes;

[Flags]
internal enum SignedFlagMask : int
{
    None = 0,
    Bit0 = 1,
    Bit0Clear = 0,
    Bit1 = 2,
    Bit1Clear = 0,
}
