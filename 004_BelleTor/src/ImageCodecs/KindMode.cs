namespace ImageCodecs;

/// <summary>
/// int-backed modes 0 to 2.
/// </summary>
internal enum KindMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}
