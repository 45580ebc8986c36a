namespace BelleTor.PageElements.Forms
{
    /// <summary>
    /// Where a push button's label sits relative to its image (the /MK /TP entry, 0 to 6).
    /// </summary>
    internal enum ButtonLayout
    {
        LabelOnly,
        ImageOnly,
        LabelTopImageBottom,
        LabelBottomImageTop,
        LabelRightImageLeft,
        LabelLeftImageRight,
        OverlayImage
    }

    /// <summary>
    /// How a signature field's panel splits its area; Auto picks LeftAndRight for a field at least
    /// as wide as it is high.
    /// </summary>
    internal enum SignaturePanelLayout
    {
        Auto,
        LeftAndRight,
        TopAndBottom
    }

    /// <summary>
    /// The mark a check box or radio button draws when it is on; the value is the mark's
    /// character code in ZapfDingbats, which the appearance draws it with.
    /// </summary>
    internal enum FormSymbol
    {
        Check = 52,
        Circle = 108,
        Cross = 56
    }

    /// <summary>
    /// When a button's image is scaled to the button (the /IF /SW entry).
    /// </summary>
    internal enum ImageScaleOptions
    {
        Always,
        Never,
        ShrinkToFit,
        ExpandToFit
    }
}
