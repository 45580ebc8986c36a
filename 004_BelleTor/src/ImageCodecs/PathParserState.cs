namespace ImageCodecs;

/// <summary>
/// States of PathEnumerator's field-path parser.
/// </summary>
internal enum PathParserState : int
{
    Default = 0,
    Skip = 1,
    Index = 2,
}
