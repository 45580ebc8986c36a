namespace Levels;

/// <summary>
/// int-backed levels numbered consecutively from 0 to 5.
/// </summary>
internal enum LevelCode : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
}
