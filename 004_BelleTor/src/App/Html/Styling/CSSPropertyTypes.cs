/*
 * Turns one declaration value read from a StyleBlock into a typed value for three properties: text
 * direction, display and height. Each class calls Apply from its constructor, and Apply can be
 * called again to replace the stored value. The keyword properties switch on the integer from
 * ReadKeywordHash. The height property reads the raw text and either parses a length or matches a
 * keyword. Each class exposes its result twice, through a typed property and through the CssValue
 * override, and reports a fixed HashName.
 */
using System;
using Layout;
using Units;

namespace App.Html.Styling
{
    #region User Interface
    internal class TextDirectionProperty : AttributeSource
    {
        /// <summary>
        /// Every branch of Apply, default included, assigns this, so it is never null once the
        /// constructor has run.
        /// </summary>
        private KeywordValue _direValue;
        internal TextDirectionProperty(StyleBlock reader)
        {
            Apply(reader);
        }
        /// <summary>
        /// Any hash other than 165534 gives Ltr. That includes the inherited hash, which also sets
        /// Inherited.
        /// </summary>
        internal override void Apply(StyleBlock reader)
        {
            switch (reader.ReadKeywordHash())
            {
                case 165534:
                    _direValue = new KeywordValue(DirectionKind.Rtl);
                    break;
                case 124584:
                    _direValue = new KeywordValue(DirectionKind.Ltr);
                    break;
                case 505607249:
                    _direValue = new KeywordValue(DirectionKind.Ltr);
                    _direValue.Inherited = true;
                    break;
                default:
                    _direValue = new KeywordValue(DirectionKind.Ltr);
                    break;
            }
        }
        internal KeywordValue TextDirection
        {
            get { return _direValue; }
        }
        internal override int HashName
        {
            // This is a constant for the class and does not depend on the value Apply parsed.
            get { return 67814465; }
        }
        internal override ValueBase CssValue
        {
            get { return _direValue; }
        }
    }
    internal class DisplayRule : AttributeSource
    {
        /// <summary>
        /// This stays null if the first Apply reads an unmatched hash, because TypeSwithch has no
        /// default case.
        /// </summary>
        private IntrinsicValue _DisValue;
        internal DisplayRule(StyleBlock reader)
        {
            Apply(reader);
        }
        internal override void Apply(StyleBlock reader)
        {
            int hashName = reader.ReadKeywordHash();
            // TypeSwithch does the mapping from the hash alone; it is private and is called only
            // from here.
            TypeSwithch(hashName);
        }

        private void TypeSwithch(int hashName)
        {
            // There is no default branch, so an unrecognised hash leaves _DisValue as it was: a
            // second Apply with an unknown keyword keeps the earlier display value and does not
            // reset it.
            switch (hashName)
            {
                case 303405625:
                    _DisValue = new IntrinsicValue(DisplayKind.Block);
                    break;
                case 377074650:
                    _DisValue = new IntrinsicValue(DisplayKind.InlineBlock);
                    break;
                case 624855391:
                    _DisValue = new IntrinsicValue(DisplayKind.Inline);
                    break;
                case 1463145847:
                    _DisValue = new IntrinsicValue(DisplayKind.RunIn);
                    break;
                case 1019416310:
                    _DisValue = new IntrinsicValue(DisplayKind.ListItem);
                    break;
                // FloatRule maps the same hash 2250341 to FloatKind.None.
                case 2250341:
                    _DisValue = new IntrinsicValue(DisplayKind.None);
                    break;
                case 144937050:
                    _DisValue = new IntrinsicValue(DisplayKind.Table);
                    break;
                case 1034544365:
                    _DisValue = new IntrinsicValue(DisplayKind.InlineTable);
                    break;
                case 1508020898:
                    _DisValue = new IntrinsicValue(DisplayKind.TableCell);
                    break;
                case 1340128247:
                    _DisValue = new IntrinsicValue(DisplayKind.TableHeaderGroup);
                    break;
                case 1372277317:
                    _DisValue = new IntrinsicValue(DisplayKind.TableFooterGroup);
                    break;
                case 574840600:
                    _DisValue = new IntrinsicValue(DisplayKind.TableColumn);
                    break;
                case 2088858008:
                    _DisValue = new IntrinsicValue(DisplayKind.TableColumnGroup);
                    break;
                case 160481058:
                    _DisValue = new IntrinsicValue(DisplayKind.TableRow);
                    break;
                case 1344088233:
                    _DisValue = new IntrinsicValue(DisplayKind.TableRowGroup);
                    break;
                // Unlike the other keywords, this stores DisplayKind.Inherit and also sets the Inherited
                // flag.
                case 505607249:
                    _DisValue = new IntrinsicValue(DisplayKind.Inherit);
                    _DisValue.Inherited = true;
                    break;
            }
        }

        internal IntrinsicValue TextDisplay
        {
            get { return _DisValue; }
        }

        internal override int HashName
        {
            get { return 679876343; }
        }
        internal override ValueBase CssValue
        {
            get { return _DisValue; }
        }
    }
    #endregion

    internal class HeightRule : AttributeSource
    {
        /// <summary>
        /// This is null after the parameterless constructor until HeightValue is set, or until
        /// Apply finds a number, auto or inherit.
        /// </summary>
        private LengthWithAuto _height;
        internal HeightRule()
        {
        }
        internal HeightRule(StyleBlock reader)
        {
            Apply(reader);
        }
        internal override void Apply(StyleBlock reader)
        {
            string value = null;
            // The raw text is read here, not a keyword hash, because the value may be a length.
            value = reader.ReadRawValue();
            if (value != null)
            {
                value = value.Trim();
                // Only a leading digit or sign sends the value to length parsing. char.IsNumber
                // also accepts non-ASCII digits, and a value starting with a dot, such as ".5em",
                // goes to the keyword switch instead.
                if (value.Length > 0 && (char.IsNumber(value[0]) || value[0] == '+' || value[0] == '-'))
                {
                    LengthValue2 length = reader.ParseLength(value);
                    // The stored magnitude is always converted to points; MetricType keeps the
                    // source unit only for the relative units below.
                    _height = new LengthWithAuto(UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                    switch (length.PropertyUnit)
                    {
                        case LengthUnit.Ems:
                        case LengthUnit.Exs:
                            _height.MetricType = length.PropertyUnit;
                            break;
                        case LengthUnit.Percent:
                            _height.Percentage = true;
                            _height.MetricType = length.PropertyUnit;
                            break;
                        // Every other unit is recorded as Pixel, even though the stored length is
                        // already in points.
                        default:
                            _height.MetricType = LengthUnit.Pixel;
                            break;
                    }
                    // Returning here keeps a numeric value from reaching the keyword switch.
                    return;
                }
                // The keyword match ignores case. Auto and inherit both store a zero length and
                // differ only in the flag they set. Any other word leaves _height unchanged, which
                // is null after a fresh construction.
                switch (value.ToLower())
                {
                    case "auto":
                        _height = new LengthWithAuto(Length2.FromSingle(0f));
                        _height.Auto = true;
                        break;
                    case "inherit":
                        _height = new LengthWithAuto(Length2.FromSingle(0f));
                        _height.Inherited = true;
                        break;
                }
            }
        }
        internal LengthWithAuto HeightValue
        {
            get { return _height; }
            set { _height = value; }
        }
        internal override int HashName
        {
            get { return 791474715; }
        }
        internal override ValueBase CssValue
        {
            get { return _height; }
        }
    }
}
