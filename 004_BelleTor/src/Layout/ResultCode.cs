namespace Layout;
/// <summary>
/// How a line height (or a font size) is given: normal (the font's own leading), a number that
/// multiplies the font size, a percentage, or a length.
/// </summary>
internal enum ResultCode : int
{
    Normal = 0,
    Number = 1,
    Percentage = 2,
    Length = 3,
}
