/*
 * Shared option sets for document output: alignment, page size and layout, viewer behaviour, PDF
 * versions and conformance, line and text styling, and resource kinds. Most take implicit values
 * from 0 in declaration order, so an unset field holds the first member, and reordering members
 * renumbers them. Members with explicit numbers keep them regardless of order, and several of
 * those enums have no member at 0.
 */
using System;
using System.ComponentModel;

namespace Graphics.BelleTor
{
    internal enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    internal enum ViewMode
    {
        Detailed,
        Tile,
        Hidden
    }

    internal enum SortField
    {
        Index,
        Name,
        Size,
        ModifiedDate
    }

    internal enum AttributeOwner
    {
        Layout,
        List,
        PrintField,
        Table,
        XML_1_00,
        HTML_3_20,
        HTML_4_01,
        OEB_1_00,
        RTF_1_05,
        CSS_1_00,
        CSS_2_00,
        UserProperties
    }

    internal enum ParagraphSpacing
    {
        Before,
        Middle,
        After,
        Justify
    }

    [Obsolete("This enum is obsolete. Use TextAlign enum instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal enum LegacyTextAlign
    {
        Left = 1,
        Center = 2,
        Right = 3,
        Justify = 4,
        FullJustify = 5,
        /// <summary>
        /// Declared last but valued 0, so Inherit is what an unset LegacyTextAlign holds; Left to
        /// FullJustify are 1 to 5, the same numbers as in TextAlignment.
        /// </summary>
        Inherit = 0
    }

    [Obsolete("This enum is obsolete. Use VAlign enum instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal enum LegacyVerticalAlign
    {
        Top = 1,
        Center = 2,
        Bottom = 3,
        /// <summary>
        /// Same scheme: Inherit is 0, and Top, Center and Bottom are 1 to 3, as in VerticalAlign.
        /// </summary>
        Inherit = 0
    }

    internal enum TriState
    {
        /// <summary>
        /// on is 0, so a default TriState is on, not neutral.
        /// </summary>
        on,
        off,
        neutral
    }

    internal enum DuplexMode
    {
        None,
        Simplex,
        DuplexFlipShortEdge,
        DuplexFlipLongEdge
    }

    internal enum BorderSide
    {
        Top,
        Bottom,
        Left,
        Right
    }

    internal enum DescriptionKind
    {
        Source,
        Data,
        Alternative,
        Supplement,
        Unspecified
    }

    internal enum WindowOpenMode
    {
        NewWindow,
        ExistingWindow,
        UserPreference
    }

    internal enum BlockAlignment
    {
        Start,
        Center,
        End
    }

    /// <summary>
    /// Butt, Round and ProjectedSquare take 0, 1 and 2, the numbers PDF uses for these line caps.
    /// </summary>
    internal enum LineCapStyle
    {
        Butt,
        Round,
        ProjectedSquare
    }

    internal enum AutoMode
    {
        Normal,
        Auto
    }

    /// <summary>
    /// Miter, Round and Bevel are likewise 0, 1 and 2, matching PDF's line join numbers.
    /// </summary>
    internal enum LineJoinStyle
    {
        Miter,
        Round,
        Bevel
    }

    internal enum LineSpacingRule
    {
        Auto,
        AtLeast,
        Exactly
    }

    internal enum ListBulletStyle
    {
        None,
        Disc,
        Circle,
        Square,
        Decimal,
        UpperRoman,
        LowerRoman,
        UpperAlpha,
        LowerAlpha
    }

    internal enum ViewerPanelMode
    {
        ShowNone,
        ShowOutlines,
        ShowThumbnails,
        ShowOptionalContent
    }

    internal enum SectionNumberStyle
    {
        Numeric,
        AlphabeticLowerCase,
        AlphabeticUpperCase,
        RomanLowerCase,
        RomanUpperCase,
        None
    }

    internal enum PdfConformance
    {
        PDF_X,
        PDF_A
    }

    internal enum PageBoxType
    {
        MediaBox,
        CropBox,
        BleedBox,
        TrimBox,
        ArtBox
    }

    internal enum PageLayoutMode
    {
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight
    }

    /// <summary>
    /// Shares names with ViewerPanelMode but begins with Auto, so ShowOutlines is 2 here and 1
    /// there; a cast between the two enums shifts the meaning.
    /// </summary>
    internal enum PageModeOption
    {
        Auto,
        ShowNone,
        ShowOutlines,
        ShowThumbnails,
        ShowOptionalContent,
        ShowAttachments,
        FullScreen
    }

    internal enum PageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// Values follow declaration order, so A3 is 0 and the default, A4 is 1 and Letter is 17.
    /// </summary>
    internal enum PageSize
    {
        A3,
        A4,
        A5,
        A6,
        B3,
        B4,
        B5,
        B5JIS,
        DoublePostcard,
        Envelope10,
        EnvelopeDL,
        EnvelopeC5,
        EnvelopeB5,
        EnvelopeMonarch,
        Executive,
        Legal,
        Folio,
        Letter,
        Postcard,
        PRC16K,
        PRC32K,
        Quatro,
        Statement,
        Tabloid
    }

    internal enum ScaleMode
    {
        Retain,
        FitPage,
        FitWidth,
        FitHeight,
        FitBox,
        Percentage,
        /// <summary>
        /// Obsolete and hidden from editors; because it is last (6), Retain to Percentage keep the
        /// values 0 to 5.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This enum value is obsolete.")]
        None
    }

    internal enum LinearizationMode
    {
        /// <summary>
        /// No member is 0, so default(LinearizationMode) is neither single-pass nor linearized.
        /// </summary>
        SinglePass = 1,
        Linearized = 2
    }

    internal enum PdfVersion
    {
        /// <summary>
        /// Each value is the version with its point removed, so v1_7 is 17 and v2_0 is 20, and
        /// versions compare in numeric order.
        /// </summary>
        v1_3 = 13,
        v1_4 = 14,
        v1_5 = 15,
        v1_6 = 16,
        v1_7 = 17,
        v2_0 = 20
    }

    internal enum PdfXStandard
    {
        None,
        PDF_X_1_1999,
        PDF_X_1_2001,
        PDF_X_1a_2001,
        PDF_X_1a_2003,
        PDF_X_2_2003,
        PDF_X_3_2002,
        PDF_X_3_2003
    }

    internal enum ViewerPreference
    {
        ViewerDefault,
        Yes,
        No
    }

    internal enum BoxDisplay
    {
        Block,
        Inline,
        Before,
        Start,
        End
    }

    internal enum ResourceKind
    {
        /// <summary>
        /// The values are plain codes, not single bits: OR-ing Annotation (32) with Default (64)
        /// gives XObject (96), so members cannot be combined as flags.
        /// </summary>
        PageContents = 0,
        Annotation = 32,
        Default = 64,
        XObject = 96,
        Font = 112,
        MergerFont = 128
    }

    internal enum BreakScope
    {
        RowBreak,
        ColumnBreak,
        PageBreak,
        SectionBreak
    }

    internal enum TextJustify
    {
        Start,
        Center,
        End,
        Justify,
        Distribute
    }

    internal enum RubyPosition
    {
        Before,
        After,
        Warichu,
        Inline
    }

    internal enum SpanDirection
    {
        Row,
        Column,
        Both
    }

    internal enum SignatureProfile
    {
        PAdESBasic,
        PAdESEnhancedBES
    }

    internal enum HeaderFooterKind
    {
        Header,
        Footer,
        Watermark,
        None
    }

    internal enum TaggedElementKind
    {
        None,
        Column,
        Row,
        Structure,
        Widget
    }

    internal enum TextAlignment
    {
        /// <summary>
        /// Starts at 1, so 0 names no alignment.
        /// </summary>
        Left = 1,
        Center = 2,
        Right = 3,
        Justify = 4,
        FullJustify = 5
    }

    internal enum TextAlignmentBasic
    {
        Start,
        Center,
        End,
        Justify
    }

    internal enum TextDecoration
    {
        None,
        Underline,
        OverLine,
        LineThrough
    }

    internal enum PaintMode
    {
        Fill,
        Stroke,
        FillAndStroke,
        Invisible
    }

    /// <summary>
    /// Italic (1) OR Bold (2) equals BoldItalic (3) numerically, though the enum has no Flags
    /// attribute.
    /// </summary>
    internal enum FontStyle2
    {
        Regular,
        Italic,
        Bold,
        BoldItalic
    }

    internal enum BoolState
    {
        /// <summary>
        /// Unknown is 0, so an unset BoolState is neither true nor false.
        /// </summary>
        Unknown,
        True,
        False
    }

    internal enum VerticalAlign
    {
        Top = 1,
        Center = 2,
        Bottom = 3
    }

    internal enum WritingDirection
    {
        LrTb,
        RlTb,
        TbRl
    }
}
