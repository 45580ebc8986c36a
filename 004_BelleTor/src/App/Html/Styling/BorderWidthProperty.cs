/*
 * Parses a keyword hash from a StyleBlock into an EmptyStyle, exposed as CssValue under the
 * property hash 397142149.
 */
namespace App.Html.Styling {
    internal class BorderWidthProperty:AttributeSource
    {
        private EmptyStyle style;

        internal BorderWidthProperty(StyleBlock block) {
            Apply(block);
        }

        internal override void Apply(
            StyleBlock block) 
    	{
            // Every branch builds a fresh EmptyStyle, so the keyword only matters for the
            // 505607249 hash, which sets Inherited; all other input, known or not, gives the same
            // plain value.
            switch (block.ReadKeywordHash())
            {
                case 6662337:
                    style=new EmptyStyle();
                    return;
                case 893228481:
                    style = new EmptyStyle();
                    return;
                case 505607249:
                    style = new EmptyStyle();
                    style.Inherited = true;
                    return;
                default:
                    style = new EmptyStyle();
                    return;
            }
        }

        internal override int HashName
        {
            get { return 397142149; }
        }

        internal override ValueBase CssValue
        {
            get { return style; }
        }
    }
}
