/*
 * Parses the attributes of a table start tag into fields that TableElement later turns into
 * styles, borders, spacing and padding. The constructor reads attribute names until the tag ends
 * and dispatches on each hashed name. Any name it does not recognize goes to ReadAttribute from
 * the base class, and SkipToTagClose leaves the tokenizer past the tag. For most attributes only
 * the first occurrence is kept, while border and cellpadding are overwritten by each later
 * occurrence. Values that were never given stay null or int.MinValue, and the getters return them
 * unchanged, except CellSpacing.
 */
namespace HtmlElements
{
    using System;
    using HtmlElements;
    using Layout;
    using App.Html.Styling;
    using Units;
    internal class TableAttributes : ColumnTagBase
    {
        private string bgColor;
        private string rules;
        private string frames;
        private string background;
        /// <summary>
        /// int.MinValue means no border attribute was seen; TableElement compares against it before
        /// building any border.
        /// </summary>
        private int border = int.MinValue;
        /// <summary>
        /// Defaults to 1px when no cellpadding attribute is given.
        /// </summary>
        private StyleValueHolder cellPadding = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, 1f));
        /// <summary>
        /// int.MinValue marks an absent attribute; the CellSpacing getter turns it into 2.
        /// </summary>
        private int cellSpacing = int.MinValue;
        /// <summary>
        /// Starts as auto with value 0, which converts to zero points, so the width case below
        /// still accepts a value.
        /// </summary>
        private StyleValueHolder width = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));
        internal TableAttributes(HtmlTokenizer tokenizer, StyleContext styleContext)
        {
            while (!tokenizer.IsTagEnd())
            {
                int attributeName = tokenizer.ReadAttributeName();
                switch (attributeName)
                {
                    case 3407:
                        // Only the first occurrence is read; the same null check guards class,
                        // style, bgcolor, rules, frames and background.
                        if ((ID) == null)
                        {
                            ID = tokenizer.ReadIdentifierValue();
                        }

                        break;
                    case 545266181:
                        if ((ClassRule) == null)
                        {
                            ClassRule = tokenizer.ReadClassList();
                        }

                        break;
                    case 144877216:
                        string style;
                        if ((InlineStyle) == null)
                        {
                            // The whole text is parsed by the style context into the element's
                            // inline style entry; a null read leaves InlineStyle unset, so a later
                            // style attribute can still be taken.
                            style = tokenizer.ReadAttributeValueUntilQuote();
                            if (style != null)
                            {
                                InlineStyle = new StyleEntry2(styleContext.ParseInline(style.ToCharArray(), 0, style.Length));
                            }
                        }

                        break;
                    case 623704577:
                        ParseAlign(tokenizer);
                        break;
                    case 677666251:
                        if ((bgColor) == null)
                        {
                            bgColor = tokenizer.ReadAttributeValue();
                        }

                        break;
                    case 148235845:
                        // No guard here, so the last border attribute wins. A reader result of
                        // int.MaxValue is stored as 1, which keeps it apart from the int.MinValue
                        // marker for an absent border.
                        border = tokenizer.ReadIntegerAttribute();
                        if ((border) == int.MaxValue)
                        {
                            border = 1;
                        }

                        break;
                    case 1809594508:
                        string paddingText;
                        paddingText = tokenizer.ReadAttributeValue();
                        if ((paddingText != null) && paddingText.Length > 0)
                        {
                            // Every occurrence with text replaces the padding. Any unit other than
                            // pixels keeps its number but is relabelled as pixels, so "5%" or
                            // "5em" both become 5px.
                            cellPadding = new StyleValueHolder(styleContext.Parser.ParseLength(paddingText));
                            if ((cellPadding.Value.PropertyUnit) != LengthUnit.Pixel)
                            {
                                cellPadding = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, cellPadding.Value.PropertyValue));
                            }

                        }

                        break;
                    case 1792680652:
                        string spacingText;
                        StyleValueHolder spacingValue;
                        if ((cellSpacing) == int.MinValue)
                        {
                            spacingText = tokenizer.ReadAttributeValue();
                            if ((spacingText != null) && spacingText.Length > 0)
                            {
                                spacingValue = new StyleValueHolder(styleContext.Parser.ParseLength(spacingText));
                                // The parsed unit is dropped and the number truncated toward zero,
                                // so "3.9" gives 3 pixels of spacing.
                                cellSpacing = (int)spacingValue.Value.PropertyValue;
                            }

                        }

                        // This check runs outside the guard, so an int.MaxValue value becomes 0
                        // even when the attribute was read earlier.
                        if ((cellSpacing) == int.MaxValue)
                        {
                            cellSpacing = 0;
                        }

                        break;
                    case 539134174:
                        string rulesText;
                        // Lowercasing lets the exact-match switches on rules and frames in
                        // TableElement accept any letter case.
                        if ((rules) == null)
                        {
                            rulesText = tokenizer.ReadAttributeValue();
                            // ToLower is called on the read value only when a value was read.
                            rules = rulesText != null ? rulesText.ToLower() : null;
                        }

                        break;
                    case 139728818:
                        string framesText;
                        if ((frames) == null)
                        {
                            framesText = tokenizer.ReadAttributeValue();
                            frames = framesText != null ? framesText.ToLower() : null;
                        }

                        break;
                    case 795562982:
                        string widthText;
                        // The guard compares the current width in points with zero rather than
                        // with its initial value, so after a first width of "0" a later width
                        // attribute can still replace it.
                        if (Length2.Equal(UnitResolver.GetValueInPoints(width), Length2.Zero))
                        {
                            widthText = tokenizer.ReadAttributeValue();
                            if ((widthText != null) && widthText.Length > 0)
                            {
                                width = new StyleValueHolder(styleContext.Parser.ParseLength(widthText));
                                // Pixels and percentages are kept; any other unit keeps its number
                                // as pixels, so "10em" becomes 10px while "50%" stays a
                                // percentage.
                                if (width.Value.PropertyUnit != LengthUnit.Pixel)
                                {
                                    if (width.Value.PropertyUnit != LengthUnit.Percent)
                                    {
                                        width = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, width.Value.PropertyValue));
                                    }
                                }
                            }
                        }

                        break;
                    case 1617181893:
                        if ((background) == null)
                        {
                            // Read with ReadRawAttributeValue, unlike the other values;
                            // TableElement passes it to ImageCache together with the base HTML
                            // path.
                            background = tokenizer.ReadRawAttributeValue();
                        }

                        break;
                    default:
                        ReadAttribute(tokenizer);
                        break;
                }
                ;
            }

            tokenizer.SkipToTagClose();
        }
        internal string BgColor
        {
            get
            {
                return bgColor;
            }
        }
        internal int Border
        {
            get
            {
                return border;
            }
        }
        internal string Background
        {
            get
            {
                return background;
            }
        }
        internal StyleValueHolder CellPadding
        {
            get
            {
                return cellPadding;
            }
        }
        internal int CellSpacing
        {
            get
            {
                // An absent cellspacing is reported as 2, which TableElement scales by 0.75 into
                // 1.5 points of border spacing.
                if ((cellSpacing) == int.MinValue)
                {
                    return 2;
                }

                return cellSpacing;
            }
        }
        internal string Frames
        {
            get
            {
                return frames;
            }
        }
        internal string Rules
        {
            get
            {
                return rules;
            }
        }
        internal StyleValueHolder Width
        {
            get
            {
                return width;
            }
        }
        /// <summary>
        /// TableContentBuilder compares tag names against this same hash to find the table's own
        /// end tag and a nested table start.
        /// </summary>
        internal override int HashName
        {
            get
            {
                return 144937050;
            }
        }
        internal override string Name
        {
            get
            {
                return "table";
            }
        }
    }
}
