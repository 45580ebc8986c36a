/*
 * Defines two pixel structs: GrayPixel keeps one byte in Value, which Color reads and Gray both
 * reads and writes, while RgbaPixel keeps three byte channels and a float Alpha but exposes only
 * Red.
 */
namespace Graphics
{
    internal struct GrayPixel
    {
        internal byte Value;
        internal GrayPixel(byte b)
        {
            Value = b;
        }
        internal byte Color
        {
            get { return Value; }
        }

        internal byte Gray
        {
            get { return Value; }
            set { Value = value; }
        }
    }

    internal struct RgbaPixel
    {
        internal byte RedChannel;
        internal byte GreenChannel;
        internal byte BlueChannel;
        internal float Alpha;

        internal byte Red
        {
            get { return RedChannel; }
        }
    }
}
