using Graphics.BelleTor;

namespace BelleTor.PageElements
{
    /// <summary>
    /// The list settings an item reads from its parent: a list (ListContainer, SubList) or, for a
    /// nested list, the item that holds it (ListItemLayout). Items copy these when they are
    /// created.
    /// </summary>
    internal interface ListItemBase
    {
        PdfFont Font { get; }

        float FontSize { get; }

        bool RightToLeft { get; }

        bool StrikeThrough { get; }

        Color2 TextColor { get; }

        Color2 TextOutlineColor { get; }

        float TextOutlineWidth { get; }

        float Leading { get; }

        float RightIndent { get; }

        float LeftIndent { get; }

        HorizontalAlignment BulletAlign { get; }

        int Level { get; }

        float BulletAreaWidth { get; }

        TextAlignment TextAlign { get; }

        float BulletSize { get; }

        float ListItemTopMargin { get; }

        float ListItemBottomMargin { get; }

        float ParagraphIndent { get; }

        string BulletPrefix { get; }

        string BulletSuffix { get; }

        SectionNumberStyle BulletType { get; }
    }
}
