/*
 * Two-valued orientation; Value0 is zero and so the default.
 */
namespace Imaging.Tga.Options
{
    internal enum TgaOrientation
    {
        Value0 = 0,

        Value1 = 1
    }
}
