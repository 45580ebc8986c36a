namespace Levels;

/// <summary>
/// Where a chart or plot-area title is placed: above or below the plot area, or from the
/// chart's top edge. int-backed, numbered consecutively from 0 to 5.
/// </summary>
internal enum TitlePlacement : int
{
    Top = 0,
    Bottom = 1,
    ChartTop = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
}
