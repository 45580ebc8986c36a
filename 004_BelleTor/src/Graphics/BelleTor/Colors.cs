/*
 * Models device colour spaces and device colours (RGB, gray, CMYK) for PDF content. Each colour
 * names its ColorSpaceModel, writes its stroke and fill operators through a ContentWriter or a
 * ContentCanvas, and converts itself to RGB with ToRgb. The three device spaces are shared static
 * instances that are written by name and register no resource, so their DrawName does nothing.
 * Named colours are static properties that build a new instance on every read. Equality compares
 * exact component values, so two separately obtained colours are equal by Equals but not by
 * reference. HexColor turns a six-digit hex string into an RgbColor.
 */
using System;
using System.Globalization;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
    /// <summary>
    /// A colour space that a colour is drawn in. Device spaces need no resource; others
    /// (SeparationColorSpace) register themselves with the page resources in DrawName.
    /// </summary>
    internal abstract class ColorSpaceModel : PdfObjectBase
    {
        /// <summary>
        /// One shared instance per device space; every colour of a kind returns the same object
        /// from ColorSpace.
        /// </summary>
        internal static readonly ColorSpaceModel DeviceRgb = new DeviceColorSpace("DeviceRGB");

        internal static readonly ColorSpaceModel DeviceGray = new DeviceColorSpace("DeviceGray");

        internal static readonly ColorSpaceModel DeviceCmyk = new DeviceColorSpace("DeviceCMYK");

        /// <summary>
        /// Called with a page's content writer, so a space that needs a resource entry can register
        /// itself before its name is used.
        /// </summary>
        public abstract void DrawName(ContentWriter writer);

        /// <summary>
        /// Writes the space in the form a colour-space value takes; for a device space that is the
        /// bare name.
        /// </summary>
        public abstract void DrawColorSpace(PdfWriter writer);
    }

    /// <summary>
    /// DeviceRGB, DeviceGray or DeviceCMYK: written by name only.
    /// </summary>
    internal class DeviceColorSpace : ColorSpaceModel
    {
        /// <summary>
        /// The name is encoded to ASCII once here, so every write passes the stored bytes instead
        /// of encoding again.
        /// </summary>
        private readonly byte[] name;

        internal DeviceColorSpace(string name)
        {
            this.name = System.Text.Encoding.ASCII.GetBytes(name);
        }

        /// <summary>
        /// Left empty on purpose: a device space is named directly in operators and has no resource
        /// entry to register.
        /// </summary>
        public override void DrawName(ContentWriter writer)
        {
        }

        public override void DrawColorSpace(PdfWriter writer)
        {
            writer.WriteName(name);
        }

        /// <summary>
        /// Writes the same bare name as DrawColorSpace, so the space reads the same whether it is
        /// written as a colour-space value or as a plain object.
        /// </summary>
        public override void Draw(PdfWriter writer)
        {
            writer.WriteName(name);
        }
    }

    /// <summary>
    /// An RGB colour; components from 0 to 1.
    /// </summary>
    internal class RgbColor : Color2
    {
        /// <summary>
        /// Components are stored as given; nothing here clamps them to the range 0 to 1.
        /// </summary>
        private readonly float r;
        private readonly float g;
        private readonly float b;

        public RgbColor(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        /// <summary>
        /// Byte components are scaled by 255; for example, (255, 128, 0) becomes (1, 0.502, 0).
        /// </summary>
        public RgbColor(byte r, byte g, byte b) : this(r / 255f, g / 255f, b / 255f)
        {
        }

        public float R
        {
            get { return r; }
        }

        public float G
        {
            get { return g; }
        }

        public float B
        {
            get { return b; }
        }

        public override ColorSpaceModel ColorSpace
        {
            get { return ColorSpaceModel.DeviceRgb; }
        }

        /// <summary>
        /// Exact float comparison: a colour built from bytes and one built from rounded floats can
        /// differ, since 128/255f is not 0.5f.
        /// </summary>
        public override bool Equals(object obj)
        {
            RgbColor other = obj as RgbColor;
            return other != null && other.r == r && other.g == g && other.b == b;
        }

        public override int GetHashCode()
        {
            // The three hash codes are shifted 8 bits apart before the XOR, so swapping two
            // components usually changes the hash. Equal colours always hash alike, because Equals
            // compares the same fields.
            return r.GetHashCode() ^ (g.GetHashCode() << 8) ^ (b.GetHashCode() << 16);
        }

        /// <summary>
        /// On a ContentWriter the RG operator sets the stroke colour and rg sets the fill colour.
        /// </summary>
        public override void DrawStroke(ContentWriter writer)
        {
            writer.Write_RG(this);
        }

        public override void DrawFill(ContentWriter writer)
        {
            writer.Write_rg_(this);
        }

        // A device colour needs no resources, so it is written on any canvas (an appearance
        // stream too), not only on a page.
        public override void DrawStroke(ContentCanvas writer)
        {
            writer.Write_RG(this);
        }

        public override void DrawFill(ContentCanvas writer)
        {
            writer.Write_rg_(this);
        }

        /// <summary>
        /// Already RGB, so the same instance is returned instead of a copy.
        /// </summary>
        internal override RgbColor ToRgb()
        {
            return this;
        }

        /// <summary>
        /// Looks the name up among System.Drawing's known colours and copies the red, green and
        /// blue bytes; alpha is dropped.
        /// </summary>
        private static RgbColor Known(string name)
        {
            System.Drawing.Color c = System.Drawing.Color.FromName(name);
            return new RgbColor(c.R, c.G, c.B);
        }

        /// <summary>
        /// Unpacks a 0xRRGGBB value; for example, 0x336699 gives bytes 0x33, 0x66 and 0x99, which
        /// the byte constructor scales to 0.2, 0.4 and 0.6.
        /// </summary>
        private static RgbColor Hex(int rgb)
        {
            return new RgbColor((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);
        }

        /// <summary>
        /// Each read builds a fresh instance, so compare named colours with Equals rather than by
        /// reference.
        /// </summary>
        public static RgbColor AliceBlue { get { return Known("AliceBlue"); } }
        public static RgbColor AntiqueWhite { get { return Known("AntiqueWhite"); } }
        public static RgbColor Aqua { get { return Known("Aqua"); } }
        public static RgbColor Aquamarine { get { return Known("Aquamarine"); } }
        public static RgbColor Azure { get { return Known("Azure"); } }
        public static RgbColor Beige { get { return Known("Beige"); } }
        public static RgbColor Bisque { get { return Known("Bisque"); } }
        /// <summary>
        /// Black, Blue, Red and White are given as exact unit components instead of being looked up
        /// by name.
        /// </summary>
        public static RgbColor Black { get { return new RgbColor(0f, 0f, 0f); } }
        public static RgbColor BlanchedAlmond { get { return Known("BlanchedAlmond"); } }
        public static RgbColor Blue { get { return new RgbColor(0f, 0f, 1f); } }
        public static RgbColor BlueViolet { get { return Known("BlueViolet"); } }
        public static RgbColor Brown { get { return Known("Brown"); } }
        public static RgbColor BurlyWood { get { return Known("BurlyWood"); } }
        public static RgbColor CadetBlue { get { return Known("CadetBlue"); } }
        public static RgbColor Chartreuse { get { return Known("Chartreuse"); } }
        public static RgbColor Chocolate { get { return Known("Chocolate"); } }
        public static RgbColor Coral { get { return Known("Coral"); } }
        public static RgbColor CornflowerBlue { get { return Known("CornflowerBlue"); } }
        public static RgbColor Cornsilk { get { return Known("Cornsilk"); } }
        public static RgbColor Crimson { get { return Known("Crimson"); } }
        public static RgbColor Cyan { get { return Known("Cyan"); } }
        public static RgbColor DarkBlue { get { return Known("DarkBlue"); } }
        public static RgbColor DarkCyan { get { return Known("DarkCyan"); } }
        /// <summary>
        /// The string passed to Known is System.Drawing's spelling, which can differ from the
        /// property name in case or wording, as here and in LightGrey.
        /// </summary>
        public static RgbColor DarkGoldenRod { get { return Known("DarkGoldenrod"); } }
        public static RgbColor DarkGray { get { return Known("DarkGray"); } }
        public static RgbColor DarkGreen { get { return Known("DarkGreen"); } }
        public static RgbColor DarkKhaki { get { return Known("DarkKhaki"); } }
        public static RgbColor DarkMagenta { get { return Known("DarkMagenta"); } }
        public static RgbColor DarkOliveGreen { get { return Known("DarkOliveGreen"); } }
        public static RgbColor DarkOrange { get { return Known("DarkOrange"); } }
        public static RgbColor DarkOrchid { get { return Known("DarkOrchid"); } }
        public static RgbColor DarkRed { get { return Known("DarkRed"); } }
        public static RgbColor DarkSalmon { get { return Known("DarkSalmon"); } }
        public static RgbColor DarkSeaGreen { get { return Known("DarkSeaGreen"); } }
        public static RgbColor DarkSlateBlue { get { return Known("DarkSlateBlue"); } }
        public static RgbColor DarkSlateGray { get { return Known("DarkSlateGray"); } }
        public static RgbColor DarkTurquoise { get { return Known("DarkTurquoise"); } }
        public static RgbColor DarkViolet { get { return Known("DarkViolet"); } }
        public static RgbColor DeepPink { get { return Known("DeepPink"); } }
        public static RgbColor DeepSkyBlue { get { return Known("DeepSkyBlue"); } }
        public static RgbColor DimGray { get { return Known("DimGray"); } }
        public static RgbColor DodgerBlue { get { return Known("DodgerBlue"); } }
        /// <summary>
        /// Built through Hex from a packed value rather than by name lookup, as LightSlateBlue and
        /// VioletRed are too.
        /// </summary>
        public static RgbColor Feldspar { get { return Hex(0xD19275); } }
        public static RgbColor FireBrick { get { return Known("Firebrick"); } }
        public static RgbColor FloralWhite { get { return Known("FloralWhite"); } }
        public static RgbColor ForestGreen { get { return Known("ForestGreen"); } }
        public static RgbColor Fuchsia { get { return Known("Fuchsia"); } }
        public static RgbColor Gainsboro { get { return Known("Gainsboro"); } }
        public static RgbColor GhostWhite { get { return Known("GhostWhite"); } }
        public static RgbColor Gold { get { return Known("Gold"); } }
        public static RgbColor GoldenRod { get { return Known("Goldenrod"); } }
        public static RgbColor Gray { get { return Known("Gray"); } }
        public static RgbColor Green { get { return Known("Green"); } }
        public static RgbColor GreenYellow { get { return Known("GreenYellow"); } }
        public static RgbColor HoneyDew { get { return Known("Honeydew"); } }
        public static RgbColor HotPink { get { return Known("HotPink"); } }
        public static RgbColor IndianRed { get { return Known("IndianRed"); } }
        public static RgbColor Indigo { get { return Known("Indigo"); } }
        public static RgbColor Ivory { get { return Known("Ivory"); } }
        public static RgbColor Khaki { get { return Known("Khaki"); } }
        public static RgbColor Lavender { get { return Known("Lavender"); } }
        public static RgbColor LavenderBlush { get { return Known("LavenderBlush"); } }
        public static RgbColor LawnGreen { get { return Known("LawnGreen"); } }
        public static RgbColor LemonChiffon { get { return Known("LemonChiffon"); } }
        public static RgbColor LightBlue { get { return Known("LightBlue"); } }
        public static RgbColor LightCoral { get { return Known("LightCoral"); } }
        public static RgbColor LightCyan { get { return Known("LightCyan"); } }
        public static RgbColor LightGoldenRodYellow { get { return Known("LightGoldenrodYellow"); } }
        public static RgbColor LightGreen { get { return Known("LightGreen"); } }
        public static RgbColor LightGrey { get { return Known("LightGray"); } }
        public static RgbColor LightPink { get { return Known("LightPink"); } }
        public static RgbColor LightSalmon { get { return Known("LightSalmon"); } }
        public static RgbColor LightSeaGreen { get { return Known("LightSeaGreen"); } }
        public static RgbColor LightSkyBlue { get { return Known("LightSkyBlue"); } }
        public static RgbColor LightSlateBlue { get { return Hex(0x8470FF); } }
        public static RgbColor LightSlateGray { get { return Known("LightSlateGray"); } }
        public static RgbColor LightSteelBlue { get { return Known("LightSteelBlue"); } }
        public static RgbColor LightYellow { get { return Known("LightYellow"); } }
        public static RgbColor Lime { get { return Known("Lime"); } }
        public static RgbColor LimeGreen { get { return Known("LimeGreen"); } }
        public static RgbColor Linen { get { return Known("Linen"); } }
        public static RgbColor Magenta { get { return Known("Magenta"); } }
        public static RgbColor Maroon { get { return Known("Maroon"); } }
        public static RgbColor MediumAquaMarine { get { return Known("MediumAquamarine"); } }
        public static RgbColor MediumBlue { get { return Known("MediumBlue"); } }
        public static RgbColor MediumOrchid { get { return Known("MediumOrchid"); } }
        public static RgbColor MediumPurple { get { return Known("MediumPurple"); } }
        public static RgbColor MediumSeaGreen { get { return Known("MediumSeaGreen"); } }
        public static RgbColor MediumSlateBlue { get { return Known("MediumSlateBlue"); } }
        public static RgbColor MediumSpringGreen { get { return Known("MediumSpringGreen"); } }
        public static RgbColor MediumTurquoise { get { return Known("MediumTurquoise"); } }
        public static RgbColor MediumVioletRed { get { return Known("MediumVioletRed"); } }
        public static RgbColor MidnightBlue { get { return Known("MidnightBlue"); } }
        public static RgbColor MintCream { get { return Known("MintCream"); } }
        public static RgbColor MistyRose { get { return Known("MistyRose"); } }
        public static RgbColor Moccasin { get { return Known("Moccasin"); } }
        public static RgbColor NavajoWhite { get { return Known("NavajoWhite"); } }
        public static RgbColor Navy { get { return Known("Navy"); } }
        public static RgbColor OldLace { get { return Known("OldLace"); } }
        public static RgbColor Olive { get { return Known("Olive"); } }
        public static RgbColor OliveDrab { get { return Known("OliveDrab"); } }
        public static RgbColor Orange { get { return Known("Orange"); } }
        public static RgbColor OrangeRed { get { return Known("OrangeRed"); } }
        public static RgbColor Orchid { get { return Known("Orchid"); } }
        public static RgbColor PaleGoldenRod { get { return Known("PaleGoldenrod"); } }
        public static RgbColor PaleGreen { get { return Known("PaleGreen"); } }
        public static RgbColor PaleTurquoise { get { return Known("PaleTurquoise"); } }
        public static RgbColor PaleVioletRed { get { return Known("PaleVioletRed"); } }
        public static RgbColor PapayaWhip { get { return Known("PapayaWhip"); } }
        public static RgbColor PeachPuff { get { return Known("PeachPuff"); } }
        public static RgbColor Peru { get { return Known("Peru"); } }
        public static RgbColor Pink { get { return Known("Pink"); } }
        public static RgbColor Plum { get { return Known("Plum"); } }
        public static RgbColor PowderBlue { get { return Known("PowderBlue"); } }
        public static RgbColor Purple { get { return Known("Purple"); } }
        public static RgbColor Red { get { return new RgbColor(1f, 0f, 0f); } }
        public static RgbColor RosyBrown { get { return Known("RosyBrown"); } }
        public static RgbColor RoyalBlue { get { return Known("RoyalBlue"); } }
        public static RgbColor SaddleBrown { get { return Known("SaddleBrown"); } }
        public static RgbColor Salmon { get { return Known("Salmon"); } }
        public static RgbColor SandyBrown { get { return Known("SandyBrown"); } }
        public static RgbColor SeaGreen { get { return Known("SeaGreen"); } }
        public static RgbColor SeaShell { get { return Known("SeaShell"); } }
        public static RgbColor Sienna { get { return Known("Sienna"); } }
        public static RgbColor Silver { get { return Known("Silver"); } }
        public static RgbColor SkyBlue { get { return Known("SkyBlue"); } }
        public static RgbColor SlateBlue { get { return Known("SlateBlue"); } }
        public static RgbColor SlateGray { get { return Known("SlateGray"); } }
        public static RgbColor Snow { get { return Known("Snow"); } }
        public static RgbColor SpringGreen { get { return Known("SpringGreen"); } }
        public static RgbColor SteelBlue { get { return Known("SteelBlue"); } }
        public static RgbColor Tan { get { return Known("Tan"); } }
        public static RgbColor Teal { get { return Known("Teal"); } }
        public static RgbColor Thistle { get { return Known("Thistle"); } }
        public static RgbColor Tomato { get { return Known("Tomato"); } }
        public static RgbColor Turquoise { get { return Known("Turquoise"); } }
        public static RgbColor Violet { get { return Known("Violet"); } }
        public static RgbColor VioletRed { get { return Hex(0xD02090); } }
        public static RgbColor Wheat { get { return Known("Wheat"); } }
        public static RgbColor White { get { return new RgbColor(1f, 1f, 1f); } }
        public static RgbColor WhiteSmoke { get { return Known("WhiteSmoke"); } }
        public static RgbColor Yellow { get { return Known("Yellow"); } }
        public static RgbColor YellowGreen { get { return Known("YellowGreen"); } }
    }

    /// <summary>
    /// A gray level from 0 (black) to 1 (white).
    /// </summary>
    internal class GrayColor : Color2
    {
        /// <summary>
        /// The single component; stored as given, not clamped.
        /// </summary>
        private readonly float gray;

        public GrayColor(float gray)
        {
            this.gray = gray;
        }

        public float Level
        {
            get { return gray; }
        }

        /// <summary>
        /// Every gray colour reports the shared DeviceGray instance.
        /// </summary>
        public override ColorSpaceModel ColorSpace
        {
            get { return ColorSpaceModel.DeviceGray; }
        }

        public override bool Equals(object obj)
        {
            GrayColor other = obj as GrayColor;
            // Exact float comparison of the two levels.
            return other != null && other.gray == gray;
        }

        public override int GetHashCode()
        {
            return gray.GetHashCode();
        }

        /// <summary>
        /// G sets the gray stroke colour and g the gray fill colour.
        /// </summary>
        public override void DrawStroke(ContentWriter writer)
        {
            writer.Write_G(this);
        }

        public override void DrawFill(ContentWriter writer)
        {
            writer.Write_g_(this);
        }

        // A device colour needs no resources, so it is written on any canvas (an appearance
        // stream too), not only on a page.
        public override void DrawStroke(ContentCanvas writer)
        {
            writer.Write_G(this);
        }

        public override void DrawFill(ContentCanvas writer)
        {
            writer.Write_g_(this);
        }

        internal override RgbColor ToRgb()
        {
            // A gray level maps to equal red, green and blue; for example, 0.5 gives (0.5, 0.5,
            // 0.5).
            return new RgbColor(gray, gray, gray);
        }

        /// <summary>
        /// Writes the level as a one-element array, the form used where a colour is given as an
        /// array of components.
        /// </summary>
        internal override void WriteColorArray(PdfWriter writer)
        {
            writer.WriteArrayOpen();
            writer.WriteNumber(gray);
            writer.WriteArrayClose();
        }

        public static GrayColor Black { get { return new GrayColor(0f); } }
        /// <summary>
        /// Levels are byte values divided by 255; for example, Gray is 128/255, about 0.502.
        /// </summary>
        public static GrayColor DimGray { get { return new GrayColor(105f / 255f); } }
        public static GrayColor Gray { get { return new GrayColor(128f / 255f); } }
        public static GrayColor DarkGray { get { return new GrayColor(169f / 255f); } }
        public static GrayColor Silver { get { return new GrayColor(192f / 255f); } }
        public static GrayColor LightGrey { get { return new GrayColor(211f / 255f); } }
        public static GrayColor White { get { return new GrayColor(1f); } }
    }

    /// <summary>
    /// A CMYK colour; components from 0 to 1.
    /// </summary>
    internal class CmykColor : Color2
    {
        /// <summary>
        /// The four components are stored as given, not clamped.
        /// </summary>
        private readonly float c;
        private readonly float m;
        private readonly float y;
        private readonly float k;

        public CmykColor(float c, float m, float y, float k)
        {
            this.c = c;
            this.m = m;
            this.y = y;
            this.k = k;
        }

        public float C { get { return c; } }
        public float M { get { return m; } }
        public float Y { get { return y; } }
        public float K { get { return k; } }

        public override ColorSpaceModel ColorSpace
        {
            get { return ColorSpaceModel.DeviceCmyk; }
        }

        public override bool Equals(object obj)
        {
            CmykColor other = obj as CmykColor;
            // All four components must match exactly as floats.
            return other != null && other.c == c && other.m == m && other.y == y && other.k == k;
        }

        public override int GetHashCode()
        {
            // The four hash codes are shifted 6 bits apart before the XOR, so the same values in
            // different components usually hash differently.
            return c.GetHashCode() ^ (m.GetHashCode() << 6) ^ (y.GetHashCode() << 12) ^ (k.GetHashCode() << 18);
        }

        /// <summary>
        /// K sets the CMYK stroke colour and k the CMYK fill colour.
        /// </summary>
        public override void DrawStroke(ContentWriter writer)
        {
            writer.Write_K(this);
        }

        public override void DrawFill(ContentWriter writer)
        {
            writer.Write_k(this);
        }

        // A device colour needs no resources, so it is written on any canvas (an appearance
        // stream too), not only on a page.
        public override void DrawStroke(ContentCanvas writer)
        {
            writer.Write_K(this);
        }

        public override void DrawFill(ContentCanvas writer)
        {
            writer.Write_k(this);
        }

        internal override RgbColor ToRgb()
        {
            // Each RGB channel is (1 − ink) × (1 − k); for example, C=0, M=0.5, Y=1, K=0.2 gives
            // R=0.8, G=0.4, B=0.
            return new RgbColor((1f - c) * (1f - k), (1f - m) * (1f - k), (1f - y) * (1f - k));
        }

        internal override void WriteColorArray(PdfWriter writer)
        {
            writer.WriteArrayOpen();
            // The brackets are written here, and WriteComponents supplies the numbers between
            // them.
            WriteComponents(writer);
            writer.WriteArrayClose();
        }

        /// <summary>
        /// Writes the four components, as the C1 entry of a separation's tint function.
        /// </summary>
        internal void WriteComponents(PdfWriter writer)
        {
            // Components are written in C, M, Y, K order with no brackets, so the caller can place
            // them inside an array it has already opened.
            writer.WriteNumber(c);
            writer.WriteNumber(m);
            writer.WriteNumber(y);
            writer.WriteNumber(k);
        }

        /// <summary>
        /// Each preset uses a single ink at full strength; Black is K alone, with no C, M or Y.
        /// </summary>
        public static CmykColor Black { get { return new CmykColor(0f, 0f, 0f, 1f); } }
        public static CmykColor Cyan { get { return new CmykColor(1f, 0f, 0f, 0f); } }
        public static CmykColor Magenta { get { return new CmykColor(0f, 1f, 0f, 0f); } }
        public static CmykColor Yellow { get { return new CmykColor(0f, 0f, 1f, 0f); } }
    }
}

namespace Graphics.BelleTor
{
    /// <summary>
    /// An RGB colour given as six hex digits, "RRGGBB" (ParseColor has checked them).
    /// </summary>
    internal class HexColor : RgbColor
    {
        /// <summary>
        /// Each pair of characters is parsed as base 16 by Convert.ToByte; for example, "FF8000"
        /// gives 255, 128 and 0, and so (1, 0.502, 0). Lowercase digits parse too, and a string
        /// shorter than six characters makes Substring throw.
        /// </summary>
        public HexColor(string hex)
            : base(System.Convert.ToByte(hex.Substring(0, 2), 16), System.Convert.ToByte(hex.Substring(2, 2), 16), System.Convert.ToByte(hex.Substring(4, 2), 16))
        {
        }
    }
}
