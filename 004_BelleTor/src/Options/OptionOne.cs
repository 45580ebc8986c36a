/*
 * Two ushort options, 1 and 2; the zero default has no name.
 */
namespace Options;

internal enum OptionOne : ushort
{
    Option1 = 1,
    Option2 = 2,
}
