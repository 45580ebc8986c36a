/*
 * Mutable pair of a byte flag and a float weight, both zero by default.
 */
namespace Graphics;

internal struct ByteFloatPair
{
    internal byte Flag;
    internal float Weight;
}
