/*
 * A ushort value paired with a float weight.
 */
namespace Graphics;

internal struct UShortFloatPair
{
    internal ushort Value;
    internal float Weight;

    /// <summary>
    /// Alpha, and the read-only FloatValue, both go to Weight; UShortValue reads Value.
    /// </summary>
    internal float Alpha
    {
        get { return Weight; }
        set { Weight = value; }
    }

    internal ushort UShortValue
    {
        get { return Value; }
    }

    internal float FloatValue
    {
        get { return Weight; }
    }
}
