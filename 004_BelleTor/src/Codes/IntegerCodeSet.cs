/*
 * Distinct uint codes for colour spaces. Color2 to Color15 share their low three bytes and differ
 * only in the top byte, which runs from 0x32 to 0x39 and then from 0x41 to 0x46. That keeps all
 * fourteen values distinct.
 */
namespace Codes;

internal enum IntegerCodeSet : uint
{
    Xyz = 0x58595A20u,
    Lab = 0x4C616220u,
    Luv = 0x4C757620u,
    YCbCr = 0x59436272u,
    Yxy = 0x59787920u,
    Rgb = 0x52474220u,
    Gray = 0x47524159u,
    Hsv = 0x48535620u,
    Hls = 0x484C5320u,
    Cmyk = 0x434D594Bu,
    Cmy = 0x434D5920u,
    Color2 = 0x32434C52u,
    Color3 = 0x33434C52u,
    Color4 = 0x34434C52u,
    Color5 = 0x35434C52u,
    Color6 = 0x36434C52u,
    Color7 = 0x37434C52u,
    Color8 = 0x38434C52u,
    Color9 = 0x39434C52u,
    Color10 = 0x41434C52u,
    Color11 = 0x42434C52u,
    Color12 = 0x43434C52u,
    Color13 = 0x44434C52u,
    Color14 = 0x45434C52u,
    Color15 = 0x46434C52u,
}
