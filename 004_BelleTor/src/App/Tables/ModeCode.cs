namespace App.Tables;

/// <summary>
/// int-backed codes numbered consecutively from 0 to 5; 0 (None) is a page-number label
/// without a prefix (PageNumberLabel's default).
/// </summary>
internal enum ModeCode : int
{
    None = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
}
