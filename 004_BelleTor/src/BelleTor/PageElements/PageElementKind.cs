namespace BelleTor.PageElements
{
    /// <summary>
    /// Kinds of page element, as PageElement.PageElementType reports them; PageElement.ApplyTagging
    /// picks an element's default structure tag by them. The values are the codes the element
    /// classes declare (TextArea 65, TextBlockElement 66, ReportRendering.TextBlockElement 70,
    /// ImageElement 49, LabelBlockElement 80, StackedGS1DataBarBarcode 34, LineElement 54,
    /// CircleElement 56, FormFieldElement 64) and those BoundingBox.GetBounds reads for shapes (67)
    /// and charts (68). No class in the library reports the last six kinds; they take values no
    /// element uses.
    /// </summary>
    internal enum PageElementKind : byte
    {
        BarcodeXL = 34,
        Image = 49,
        ShapeLine = 54,
        Circle = 56,
        Form = 64,
        Paragraph = 65,
        WrappableText = 66,
        Shape = 67,
        PieChartXL = 68,
        PdfPageContentCollection = 70,
        Table = 80,
        WrappableTable = 81,
        BarChartXL = 82,
        LineChartXL = 83,
        StickyNote = 84,
        Link = 85,
        Html = 86
    }
}
