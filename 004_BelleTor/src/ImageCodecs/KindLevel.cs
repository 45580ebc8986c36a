namespace ImageCodecs;

/// <summary>
/// int-backed levels 0 to 3.
/// </summary>
internal enum KindLevel : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
}
