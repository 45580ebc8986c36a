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
    /// The mark a check box or radio button draws when it is on.
    /// </summary>
    internal enum FormSymbol
    {
        Check,
        Circle,
        Cross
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
