namespace App.Tables;

/// <summary>
/// int-backed codes numbered consecutively from 0 to 5.
/// </summary>
internal enum ModeCode : int
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
}
