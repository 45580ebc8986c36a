namespace App.Tables;

/// <summary>
/// Structure kind of a page element, as pagination asks it (GetStructureElementKind); only
/// compared. Kind3 to Kind5 have no caller that names them.
/// </summary>
internal enum ModeKind : int
{
    None = 0,
    Other = 1,
    Table = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
}
