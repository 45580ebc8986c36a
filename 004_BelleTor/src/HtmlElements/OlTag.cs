/*
 * Parses an ordered list start tag's attributes into the shared tag fields (ID, ClassRule,
 * InlineStyle, StyleType) and its own start number, then skips the tokenizer to the tag's close.
 * The constructor loops until the tokenizer reports the tag end, reading one attribute name per
 * pass, so every branch must either read or skip that attribute's value. Start then exposes the
 * number.
 */
using App.Html.Styling;

namespace HtmlElements
{
    /// <summary>
    /// Reads the attributes of an ordered list tag; as with the other list tags, only the first
    /// occurrence of each attribute is used.
    /// </summary>
    internal class OlTag : ListTagBase
    {
        /// <summary>
        /// The start attribute has no case label of its own; its hash is computed once and checked
        /// in the default branch.
        /// </summary>
        private static readonly int StartAttribute = ElementList.Hash("start");

        /// <summary>
        /// Number of the first item; 1 unless a start attribute gives another.
        /// </summary>
        private int start = 1;
        /// <summary>
        /// A separate flag is needed because start already holds 1 before any attribute is read, so
        /// its value cannot show whether the attribute was seen.
        /// </summary>
        private bool startRead;

        internal OlTag(HtmlTokenizer tokenizer, StyleContext context)
        {
            while (!tokenizer.IsTagEnd())
            {
                int attribute = tokenizer.ReadAttributeName();
                switch (attribute)
                {
                case 3407:
                    if (ID == null)
                    {
                        ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (ClassRule == null)
                    {
                        ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        // When the style value reads as null, InlineStyle stays null, so a later
                        // style attribute may still set it.
                        if (text != null)
                        {
                            InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                case 2235034:
                    // The type attribute is case-sensitive: a and A, i and I are different
                    // numberings. Unknown values map to Decimal.
                    if (StyleType == ListMarkerStyle.NotSet)
                    {
                        switch (tokenizer.ReadAttributeValue())
                        {
                        case "a":
                            StyleType = ListMarkerStyle.LowerAlpha;
                            break;
                        case "A":
                            StyleType = ListMarkerStyle.UpperAlpha;
                            break;
                        case "i":
                            StyleType = ListMarkerStyle.LowerRoman;
                            break;
                        case "I":
                            StyleType = ListMarkerStyle.UpperRoman;
                            break;
                        default:
                            StyleType = ListMarkerStyle.Decimal;
                            break;
                        }
                    }
                    break;
                default:
                    if (attribute == StartAttribute && !startRead)
                    {
                        startRead = true;
                        start = tokenizer.ReadIntegerAttribute();
                    }
                    else
                    {
                        // Any other attribute, and a repeated start, has its value skipped so the
                        // next pass begins at an attribute name.
                        tokenizer.SkipAttributeValue();
                    }
                    break;
                }
            }
            tokenizer.SkipToTagClose();
        }

        internal int Start
        {
            get { return start; }
        }

        internal override int HashName => 2585;

        internal override string Name => "ol";
    }
}
