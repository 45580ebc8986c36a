/*
 * Same values as SignedFlagMask but a separate type, so converting between them needs casts.
 */
using System;

namespace Codes;

[Flags]
internal enum SignedFlagSet : int
{
    None = 0,
    Bit0 = 1,
    Bit0Clear = 0,
    Bit1 = 2,
    Bit1Clear = 0,
}
