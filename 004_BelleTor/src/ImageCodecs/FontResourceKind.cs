namespace ImageCodecs;

/// <summary>
/// Kind of a font resource, compared by ResourceRegistry when fonts are merged. Stage3 and Stage4
/// have no caller that names them.
/// </summary>
internal enum FontResourceKind : int
{
    Type0 = 0,
    TrueType = 1,
    OpenType = 2,
    Stage3 = 3,
    Stage4 = 4,
}
