/*
 * Reads one keyword from a StyleBlock as a hash and turns it into a PageBreakValue, which Before
 * and CssValue both return, while HashName reports 31536467 as the property's own hash.
 */
namespace App.Html.Styling {
    internal class BorderStyleProperty:AttributeSource
    {
        private PageBreakValue pageBreak;

        internal BorderStyleProperty(StyleBlock block) {
            Apply(block);
        }

        internal override void Apply(
            StyleBlock block) 
    	{
            // Each known hash maps to one PageBreakKind, and any unrecognised hash falls back to
            // Auto, so pageBreak is never left null after construction.
            switch (block.ReadKeywordHash())
            {
                case 6662337:
                    pageBreak = new PageBreakValue(PageBreakKind.Auto);
                    return;
                case 705063489:
                    pageBreak = new PageBreakValue(PageBreakKind.Always);
                    return;
                case 893228481:
                    pageBreak = new PageBreakValue(PageBreakKind.Avoid);
                    return;
                case 7021096:
                    pageBreak = new PageBreakValue(PageBreakKind.Left);
                    return;
                case 448574430:
                    pageBreak = new PageBreakValue(PageBreakKind.Right);
                    return;
                // This hash alone marks the value as inherited, carrying Auto as its kind.
                case 505607249:
                    pageBreak = new PageBreakValue(PageBreakKind.Auto);
                    pageBreak.Inherited = true;
                    return;
                default:
                    pageBreak = new PageBreakValue(PageBreakKind.Auto);
                    return;
            }
        }

        internal override int HashName
        {
            get { return 31536467; }
        }

        internal PageBreakValue Before
        {
            get { return pageBreak; }
        }

        internal override ValueBase CssValue
        {
            get { return pageBreak; }
        }
    }
}
