/*
 * Holds a single mutable ushort, which is zero by default.
 */
namespace Graphics;

internal struct PackedShort
{
    internal ushort Value;
}
