namespace App.Tables;

/// <summary>
/// int-backed kinds numbered consecutively from 0 to 5.
/// </summary>
internal enum ModeKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
}
