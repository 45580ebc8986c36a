/*
 * Parses a z-index declaration into a LengthAutoValue. An integer gives that number; any other
 * text gives auto with value 0, and "inherit" also marks it inherited. The constructor applies the
 * block at once, and IndexValue and CssValue return the same object.
 */
namespace App.Html.Styling
{
    /// <summary>
    /// CSS z-index: an integer, or auto. Anything that is not a number counts as auto.
    /// </summary>
    internal class ZIndexRule : AttributeSource
    {
        private LengthAutoValue indexValue;

        internal ZIndexRule(StyleBlock block)
        {
            Apply(block);
        }

        internal override void Apply(StyleBlock block)
        {
            int index;
            string text = block.ReadValue().Trim();
            // Parsed with the invariant culture, so "-3" gives -3, while "2.5" fails and falls
            // through to auto.
            if (int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out index))
            {
                indexValue = new LengthAutoValue(index);
                return;
            }
            indexValue = new LengthAutoValue(0);
            indexValue.Auto = true;
            // The comparison ignores case, so "INHERIT" also matches; an inherited value stays
            // auto as well.
            if (string.Compare(text, "inherit", true) == 0)
            {
                indexValue.Inherited = true;
            }
        }

        internal LengthAutoValue IndexValue
        {
            get { return indexValue; }
        }

        internal override int HashName
        {
            get { return 898954496; }
        }

        internal override ValueBase CssValue
        {
            get { return indexValue; }
        }
    }
}
