namespace Layout;

/// <summary>
/// int-backed kinds 0 to 2.
/// </summary>
internal enum ResultKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
}
