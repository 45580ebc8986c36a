/*
 * Holds the layout engine's shared declarations: the row selection for alternating styles, the
 * contract a layout item meets to expose aggregate functions and be registered with a layout body,
 * the barcode symbologies and check mark styles, and the signatures of events that layout elements
 * raise. None of it holds state or runs code; callers and handlers agree only on the names,
 * integer values and argument types fixed here. Every delegate follows the .NET event pattern of
 * sender plus arguments object, and the argument type, not the delegate's name, decides what a
 * handler receives.
 */
using System.Data.Common;
using DataBinding;

namespace BelleTor.LayoutEngine
{
    #region Layout Interfaces

    /// <summary>
    /// All is 0, so an unset setting selects every row; Even is 1 and Odd is 2.
    /// </summary>
    internal enum AlternateRowKind
    {
        All = 0,
        Even = 1,
        Odd = 2
    };

    /// <summary>
    /// AllowPageAggregateFunctions tells whether the item's AggregateFunctions may be evaluated per
    /// page.
    /// </summary>
    internal interface ILayoutItem
    {
        AggregateFunction2 AggregateFunctions { get; }
        string Id { get; }
        LayoutSection LayoutPart { get; }
        bool AllowPageAggregateFunctions { get; }

        void Register(LayoutElements.LayoutBody p0);
    }

    #endregion

    /// <summary>
    /// Values run from 0 in declaration order (AustraliaPost 0, Aztec 1, Codabar 2), so inserting
    /// or reordering a member renumbers every later one wherever the value is stored as an integer.
    /// The Supplement2 and Supplement5 members are the base code with a two- or five-digit add-on.
    /// </summary>
    internal enum BarcodeSymbology
    {
        AustraliaPost,
        Aztec,
        Codabar,
        Code128,
        Code2of5,
        Code3of9,
        Code11,
        Code93,
        DataMatrix,
        DeutschePostIdentcode,
        DeutschePostLeitcode,
        EAN13,
        EAN13Supplement2,
        EAN13Supplement5,
        EAN14,
        EAN8,
        EAN8Supplement2,
        EAN8Supplement5,
        GS1Databar,
        IATA2of5,
        IntelligentMailBarcode,
        Interleaved2of5,
        ISBN,
        ISBNSupplement2,
        ISBNSupplement5,
        ISMN,
        ISMNSupplement2,
        ISMNSupplement5,
        ISSN,
        ISSNSupplement2,
        ISSNSupplement5,
        ITF14,
        KIX,
        MacroPDF417,
        MSIBarcode,
        PDF417,
        Postnet,
        QRCode,
        RM4SCCBarcode,
        SingaporePost,
        StackedGS1Databar,
        UPCVersionA,
        UPCVersionASupplement2,
        UPCVersionASupplement5,
        UPCVersionE,
        UPCVersionESupplement2,
        UPCVersionESupplement5
    }

    /// <summary>
    /// Custom comes after the eight built-in marks and so has the value 8.
    /// </summary>
    internal enum CheckMarkStyle
    {
        Check1,
        Check2,
        Circle,
        Square,
        X1,
        X2,
        X3,
        X4,
        Custom
    }
}
namespace BelleTor.LayoutEngine.LayoutElements
{
    #region Delegates
    internal delegate void AztecBarcodeLaidOutHandler(
        object sender,
        AztecBarcodeLaidOutEventArgs e);
    internal delegate void BarcodeValueSetHandler(
        object sender,
        BarcodeValueSetEventArgs e);
    internal delegate void DataMatrixLaidOutHandler(
        object sender,
        DataMatrixLaidOutEventArgs e);
    internal delegate void ElementShownHandler(
        object sender,
        ElementShownArgs e);
    internal delegate void ElementLoadedHandler(
        object sender,
        ElementLoadedArgs e);
    #region Layout Element Event Handlers
    #region Drawing
    internal delegate void ElementPrintedHandler(
        object sender,
        ElementPrintedArgs e);
    internal delegate void ElementFormatHandler(
        object sender,
        ElementFormatArgs e);
    internal delegate void ElementBreakHandler(
        object sender,
        ElementBreakArgs e);
    internal delegate void BarcodeLayingOutHandler(
        object sender,
        ElementOverflowArgs e);
    internal delegate void ElementDrawHandler(
        object sender,
        LineEventArgs e);
    internal delegate void ElementMeasureHandler(
        object sender,
        BarcodeEventArgs e);
    internal delegate void ElementStyleHandler(
        object sender,
        LinkEventArgs e);
    internal delegate void ElementLinkHandler(
        object sender,
        PageNumberingLabelEventArgs e);
    internal delegate void ElementActionHandler(
        object sender,
        Pdf417BarcodeEventArgs e);
    #region LayoutElement Removal
    internal delegate void ElementRenderHandler(
        object sender,
        BarcodeLayoutEventArgs e);
    internal delegate void ElementCommitHandler(
        object sender,
        TextAreaLayoutEventArgs e);
    internal delegate void ElementRollbackHandler(
        object sender,
        ElementRollbackArgs e);
    internal delegate void ElementSaveHandler(
        object sender,
        ElementSaveArgs e);
    #endregion
    internal delegate void ElementCloseHandler(
        object sender,
        SymbolEventArgs e);
    internal delegate void ElementOpenHandler(
        object sender,
        TextAreaEventArgs e);
    #region LayoutElement Added
    internal delegate void ElementFocusHandler(
        object sender,
        TextEventArgs e);
    internal delegate void ElementBlurHandler(
        object sender,
        LinkEventArgs2 e);
    internal delegate void ElementResetHandler(
        object sender,
        UrlEventArgs e);
    #endregion
    #endregion
    #endregion
    #endregion
}
