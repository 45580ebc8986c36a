namespace ImageCodecs;

/// <summary>
/// How text is extracted: in content-stream order, as visible lines, or as visible lines with
/// spacing kept (laid out like a table). PageContent and PageTable are the names the extractor
/// compares with.
/// </summary>
internal enum TextExtractionMode : int
{
    StreamOrder = 0,
    TextVisible = 1,
    TextVisibleWithSpace = 2,
    PageContent = StreamOrder,
    PageTable = TextVisibleWithSpace,
}
