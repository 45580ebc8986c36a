/*
 * Three ushort options from 1 to 3; default 0 matches no member.
 */
namespace Options;

internal enum OptionThree : ushort
{
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
}
