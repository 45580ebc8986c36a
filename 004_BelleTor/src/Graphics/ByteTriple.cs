/*
 * Three mutable byte fields, all zero in a default instance.
 */
namespace Graphics;

internal struct ByteTriple
{
    internal byte First;
    internal byte Second;
    internal byte Third;
}
