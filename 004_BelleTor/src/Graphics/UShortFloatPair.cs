namespace Graphics;

/// <summary>
/// Pairs a 16-bit unsigned value with a 32-bit float weight.
/// </summary>
internal struct UShortFloatPair
{
    internal ushort Value;
    internal float Weight;
}
