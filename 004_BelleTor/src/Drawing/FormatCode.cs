namespace Drawing;

/// <summary>
/// Sixteen consecutive codes from 0 to 15. They fit in four bits.
/// </summary>
internal enum FormatCode : int
{
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
    Format3 = 3,
    Format4 = 4,
    Format5 = 5,
    Format6 = 6,
    Format7 = 7,
    Format8 = 8,
    Format9 = 9,
    Format10 = 10,
    Format11 = 11,
    Format12 = 12,
    Format13 = 13,
    Format14 = 14,
    Format15 = 15,
}
