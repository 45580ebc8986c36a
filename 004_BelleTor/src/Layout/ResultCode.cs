namespace Layout;

/// <summary>
/// int-backed codes 0 to 4.
/// </summary>
internal enum ResultCode : int
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
}
