/*
 * Three ushort fields and a float ratio.
 */
namespace Graphics;

internal struct QuadPacket
{
    internal ushort Left;
    internal ushort Top;
    internal ushort Width;
    internal float Ratio;

    /// <summary>
    /// Right has no storage of its own; reading or writing it goes to Width.
    /// </summary>
    internal ushort Right
    {
        get { return Width; }
        set { Width = value; }
    }
}
