/*
 * Codes for parsed PDF object kinds and for content-stream operators.
 */
namespace PdfMerging
{
    /// <summary>
    /// Kind of a parsed PDF object. Only compared, never combined; a stream is a dictionary kind
    /// (16) with bit 4096 added, a rectangle an array kind (32) with bit 4096 added. The second
    /// names are the ones other parts of the reader use for the same kinds.
    /// </summary>
    internal enum PdfObjectKind
    {
        /// <summary>
        /// The base kinds, Boolean through Reference, are distinct powers of two from 1 to 128.
        /// </summary>
        Boolean = 1,

        Number = 2,

        String = 4,

        Name = 8,

        Dictionary = 16,

        Stream = 4112,

        Array = 32,

        Rectangle = 4128,

        Null = 64,

        Reference = 128,

        /// <summary>
        /// The aliases below carry the numbers of the kinds above, so a switch cannot hold an alias
        /// and its kind as two cases, and ToString on such a value may give either name.
        /// </summary>
        PdfBoolean = Boolean,
        Integer = Number,
        PdfName = Name,
        PdfDictionary = Dictionary,
        StreamDictionary = Stream,
        /// <summary>
        /// IndirectStream and DecodedStreamObject are also 4112, the same value as Stream and
        /// StreamDictionary.
        /// </summary>
        IndirectStream = Stream,
        DecodedStreamObject = Stream,
        /// <summary>
        /// Four names share Reference's 128: IndirectReference, Indirect, IndirectObject and
        /// ReferenceUpdatedObject.
        /// </summary>
        IndirectReference = Reference,
        Indirect = Reference,
        IndirectObject = Reference,
        ReferenceUpdatedObject = Reference,
        /// <summary>
        /// FileTrailer shares 64 with Null, so by value a trailer kind cannot be told apart from a
        /// null kind.
        /// </summary>
        FileTrailer = Null
    }

    /// <summary>
    /// Every operator code is distinct. None is zero and so the default value. Members are not
    /// listed in value order, so code must not rely on their order.
    /// </summary>
    internal enum ContentOperator
    {
        None = 0,

        CloseFillStroke = 98,

        FillStroke = 66,

        CurveTo = 99,

        SetDash = 100,

        Fill = 102,

        FillObsolete = 70,

        SetGrayStroke = 71,

        SetGrayFill = 103,

        ClosePath = 104,

        SetFlatness = 105,

        SetLineJoin = 106,

        SetLineCap = 74,

        SetCmykStroke = 75,

        SetCmykFill = 107,

        LineTo = 108,

        MoveTo = 109,

        SetMiterLimit = 77,

        EndPath = 110,

        SaveState = 113,

        RestoreState = 81,

        CloseStroke = 115,

        Stroke = 83,

        CurveToV = 118,

        SetLineWidth = 119,

        Clip = 87,

        CurveToY = 121,

        NextLineShowText = 39,

        NextLineShowTextSpacing = 34,

        CloseFillStrokeEvenOdd = 25130,

        FillStrokeEvenOdd = 16938,

        BeginImage = 16969,

        BeginText = 16980,

        BeginCompatibility = 16984,

        ConcatMatrix = 25453,

        SetColorSpaceStroke = 17235,

        SetColorSpaceFill = 25459,

        SetCharWidth = 25648,

        SetCacheDevice = 25649,

        InvokeXObject = 17519,

        MarkPointProperties = 17488,

        EndImage = 17737,

        EndText = 17748,

        EndCompatibility = 17752,

        FillEvenOdd = 26154,

        SetGraphicsState = 26483,

        ImageData = 18756,

        MarkPoint = 19792,

        Rectangle = 29285,

        SetRgbStroke = 21063,

        SetRgbFill = 29287,

        SetRenderingIntent = 29289,

        SetColorStroke = 21315,

        SetColorFill = 29539,

        ShadingFill = 29544,

        NextLine = 21546,

        SetCharSpacing = 21603,

        MoveText = 21604,

        MoveTextSetLeading = 21572,

        SetFont = 21606,

        ShowText = 21610,

        ShowTextArray = 21578,

        SetLeading = 21580,

        SetTextMatrix = 21613,

        SetTextRenderMode = 21618,

        SetTextRise = 21619,

        SetWordSpacing = 21623,

        SetHorizontalScaling = 21626,

        ClipEvenOdd = 22314,

        BeginMarkedContentProperties = 4342851,

        EndMarkedContent = 4541763,

        BeginMarkedContent = 4345155,

        SetColorStrokeN = 5456718,

        SetColorFillN = 7562094
    }
}
