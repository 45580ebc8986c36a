/*
 * An outline entry built over an existing outline item that writes the item's own title and color
 * objects until Text or Color is set, after which the base Outline writes them.
 */
namespace ImageCodecs;

/// <summary>
/// Wraps an existing outline item, keeping its original title and color until they are changed.
/// </summary>
internal class TitledAnnotation : Graphics.BelleTor.Outline
{
    private PdfMerging.OutlineItem outlineItem;
    private bool textChanged;
    private bool colorChanged;

    /// <summary>
    /// Constructs a new <see cref="TitledAnnotation"/>.
    /// </summary>
    internal TitledAnnotation(PdfMerging.OutlineItem item) : base(item.Expanded, item.TextStyle, item.GetAction())
    {
        outlineItem = item;
    }

    internal override void WriteTitle(Core.BelleTor.IO.PdfWriter a)
    {
        // When the title was never changed and the item has none, no title entry is written.
        if (textChanged)
        {
            base.WriteTitle(a);
        }
        else if (outlineItem.Title != null)
        {
            a.WriteName(Graphics.BelleTor.Outline.TitleKey);
            outlineItem.Title.WriteTo(a);
        }
    }

    /// <summary>
    /// Writes the stored color after its key, then always appends the item's remaining contents,
    /// whichever color branch ran.
    /// </summary>
    internal override void WriteColor(Core.BelleTor.IO.PdfWriter a)
    {
        if (colorChanged)
            base.WriteColor(a);
        else if (outlineItem.Color != null)
        {
            a.WriteName(0x43);
            outlineItem.Color.WriteTo(a);
        }
        outlineItem.WriteContents(a);
    }

    public override string Text
    {
        get
        {
            if (textChanged)
                return base.Text;
            return outlineItem.Title.GetText();
        }
        set
        {
            textChanged = true;
            base.Text = value;
        }
    }

    public override Graphics.BelleTor.RgbColor Color
    {
        get
        {
            // The first read copies the item's color into the base and sets colorChanged, so after
            // any read WriteColor emits the base color rather than the stored object.
            if (!colorChanged)
            {
                colorChanged = true;
                base.Color = outlineItem.GetColor();
            }
            return base.Color;
        }
        set
        {
            colorChanged = true;
            base.Color = value;
        }
    }
}
