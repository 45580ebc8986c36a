/*
 * Three small numbered enums; in each, Value0 is zero and so the default.
 */
namespace Imaging.Gif.Modes
{
    internal enum GifMode
    {
        Value0 = 0,

        Value1 = 1
    }

    internal enum GifOrder
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    internal enum GifLoop
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2
    }
}
