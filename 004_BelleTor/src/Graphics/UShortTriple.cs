/*
 * Three mutable ushort coordinates, all zero by default.
 */
namespace Graphics;

internal struct UShortTriple
{
    internal ushort X;
    internal ushort Y;
    internal ushort Z;
}
