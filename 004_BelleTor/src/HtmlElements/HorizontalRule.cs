/*
 * Builds a horizontal-rule element from the tokenizer's current tag by reading its attributes one
 * at a time until the tag ends. It keeps alignment, a shading flag, thickness and width for later
 * layout. Attribute names arrive as integer codes. Each recognised code fills one field, and any
 * other attribute goes to the base class. Most handlers keep the first value they see and ignore
 * repeats.
 */
using App.Html.Styling;

namespace HtmlElements
{
    internal class HorizontalRule : HtmlTagBase
    {
        private HtmlAlignKind align;
        private string noShade;
        /// <summary>
        /// Size and width start as Auto with value 0. The parsing branches below accept a new value
        /// only while the stored one resolves to zero points.
        /// </summary>
        private StyleValueHolder size = new(new LengthValue2(LengthUnit.Auto, 0f));
        private StyleValueHolder width = new(new LengthValue2(LengthUnit.Auto, 0f));

        internal HorizontalRule() { }
        internal HorizontalRule(HtmlTokenizer tokenizer, StyleContext styles)
        {
            // Each loop pass reads one attribute name and, in the handlers shown, its value. This
            // advances the tokenizer toward the tag end.
            while (!tokenizer.IsTagEnd())
                switch (tokenizer.ReadAttributeName())
                {
                    case 3407:
                        if (ID == null)
                            ID = tokenizer.ReadIdentifierValue();
                        break;
                    case 545266181:
                        if (ClassRule == null)
                            ClassRule = tokenizer.ReadClassList();
                        break;
                    case 144877216:
                        if (InlineStyle == null)
                        {
                            string style;
                            style = tokenizer.ReadAttributeValueUntilQuote();
                            if (style != null)
                                InlineStyle = new StyleEntry2(styles.ParseInline(style.ToCharArray(), 0, style.Length));
                        }
                        break;
                    case 623704577:
                        // Align is 0 until set, so only the first align attribute counts. A
                        // missing value, or an unknown word such as "middle", falls to the default
                        // branch and becomes Center.
                        if (Align == 0)
                            switch (tokenizer.ReadAttributeValue()?.ToLower())
                            {
                                case "left":
                                    Align = HtmlAlignKind.Left;
                                    break;
                                case "right":
                                    Align = HtmlAlignKind.Right;
                                    break;
                                case "center":
                                    Align = HtmlAlignKind.Center;
                                    break;
                                case "justify":
                                    Align = HtmlAlignKind.Justify;
                                    break;
                                default:
                                    Align = HtmlAlignKind.Center;
                                    break;
                            }
                        break;
                    case 29229583:
                        if (noShade == null)
                            noShade = tokenizer.ReadAttributeValue();
                        if (noShade == null)
                            noShade = "noshade";
                        break;
                    case 2163680:
                        // The thickness is replaced only while the stored length resolves to zero
                        // points, so the first nonzero thickness stays.
                        if (Units.Length2.Equal(Layout.UnitResolver.GetValueInPoints(size), Units.Length2.Zero))
                        {
                            string sizeValue;
                            sizeValue = tokenizer.ReadAttributeValue();
                            if (sizeValue != null && sizeValue.Length > 0)
                            {
                                size = new StyleValueHolder(styles.Parser.ParseLength(sizeValue.ToLower()));
                                // Any unit other than points or percent keeps its number but is
                                // relabelled as points. For example, 3 in pixels becomes 3 points.
                                if (size.Value.PropertyUnit != LengthUnit.Points && size.Value.PropertyUnit != LengthUnit.Percent)
                                    size = new StyleValueHolder(new LengthValue2(LengthUnit.Points, size.Value.PropertyValue));
                            }
                        }
                        break;
                    case 795562982:
                        // Width follows the same rule as thickness: first nonzero value wins, and
                        // units other than points or percent are relabelled as points.
                        if (Units.Length2.Equal(Layout.UnitResolver.GetValueInPoints(width), Units.Length2.Zero))
                        {
                            string widthValue;
                            widthValue = tokenizer.ReadAttributeValue();
                            if (widthValue != null && widthValue.Length > 0)
                            {
                                width = new StyleValueHolder(styles.Parser.ParseLength(widthValue.ToLower()));
                                if (width.Value.PropertyUnit != LengthUnit.Points && width.Value.PropertyUnit != LengthUnit.Percent)
                                    width = new StyleValueHolder(new LengthValue2(LengthUnit.Points, width.Value.PropertyValue));
                            }
                        }
                        break;
                    default:
                        // Attributes with other codes are handed to the base class's reader.
                        ReadAttribute(tokenizer);
                        break;
                }

            // Consumes whatever remains up to the closing of the tag, so the tokenizer is left
            // after this element's start tag.
            tokenizer.SkipToTagClose();
        }

        internal HtmlAlignKind Align { get { return align; } set { align = value; } }
        internal StyleValueHolder Size { get { return size; } }
        internal StyleValueHolder Width { get { return width; } }
        internal string NoShade { get { return noShade; } }

        /// <summary>
        /// Fixed code and tag name that identify this element type to callers.
        /// </summary>
        internal override int HashName { get { return 1967; } }
        internal override string Name { get { return "hr"; } }

    }
}
