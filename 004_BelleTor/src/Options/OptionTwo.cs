/*
 * Two ushort options, 1 and 2; an unset field holds unnamed zero.
 */
namespace Options;

internal enum OptionTwo : ushort
{
    Option1 = 1,
    Option2 = 2,
}
