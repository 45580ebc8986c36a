namespace ImageCodecs;

/// <summary>
/// int-backed stages 0 to 4.
/// </summary>
internal enum KindStage : int
{
    Stage0 = 0,
    Stage1 = 1,
    Stage2 = 2,
    Stage3 = 3,
    Stage4 = 4,
}
