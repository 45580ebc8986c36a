/*
 * Parses font size-adjust and font-stretch declaration values from a StyleBlock into typed values.
 * Both classes run Apply from their constructor. SizeAdjustProperty first asks the reader whether
 * the value is numeric, then either converts a length to points or interprets a keyword.
 * StretchProperty maps the hash from ReadKeywordHash onto FontStretchKind. Each class exposes its
 * value through a typed property and the CssValue override, and returns a fixed HashName.
 */
using System;
using Layout;
using Units;

namespace App.Html.Styling
{
    /// <summary>
    /// Represent value for the Size-Adjust for the Font Properties
    /// </summary>
    internal class SizeAdjustProperty : AttributeSource
    {
        /// <summary>
        /// Every path through Apply, numeric or not, creates a LengthWithNone, so this is never
        /// null afterwards.
        /// </summary>
        private LengthWithNone _sizeAdjust;

        internal SizeAdjustProperty(StyleBlock reader)
        {
            Apply(reader);
        }

        internal override void Apply(StyleBlock reader)
        {
            string value = null;
            // The numeric check decides which reader method is used: ReadRawValue for a length,
            // ReadValue for a keyword.
            if (reader.IsNumeric())
            {
                value = reader.ReadRawValue().Trim();
                _sizeAdjust = new LengthWithNone(UnitResolver.GetValueInPoints(new StyleValueHolder(reader.ParseLength(value))));
                return;
            }
            value = reader.ReadValue();
            // Non-numeric values start from a zero length, and the flags set below give that
            // length its meaning.
            _sizeAdjust = new LengthWithNone(Length2.FromSingle(0f));
            if (value != null)
            {
                // Only inherit avoids the None flag. "none", any unknown word and a null value all
                // set None, so an unrecognised keyword behaves like none.
                switch (value.ToLower())
                {
                    case "none":
                        _sizeAdjust.None = true;
                        break;
                    case "inherit":
                        _sizeAdjust.Inherited = true;
                        break;
                    default:
                        _sizeAdjust.None = true;
                        break;
                }
                return;
            }
            // This is reached only when ReadValue returned null.
            _sizeAdjust.None = true;
        }

        internal LengthWithNone SizeAdjustValue
        {
            get { return _sizeAdjust; }
        }

        internal override int HashName
        {
            get { return 1688661191; }
        }

        internal override ValueBase CssValue
        {
            get { return _sizeAdjust; }
        }
    }

    internal class StretchProperty : AttributeSource
    {
        private TypeValue _stretch;

        internal StretchProperty(StyleBlock reader)
        {
            Apply(reader);
        }

        internal TypeValue Stretch
        {
            get { return _stretch; }
        }

        internal override int HashName
        {
            get { return 136941815; }
        }

        internal override ValueBase CssValue
        {
            get { return _stretch; }
        }

        internal override void Apply(StyleBlock reader)
        {
            // Each of the eleven named hashes maps to its own FontStretchKind. Hash 505607249
            // stores Normal with Inherited set, and an unrecognised hash falls back to Normal
            // without the flag.
            switch (reader.ReadKeywordHash())
            {
                case 159335951:
                    _stretch = new TypeValue(FontStretchKind.Condensed);
                    break;
                case 620802402:
                    _stretch = new TypeValue(FontStretchKind.Expanded);
                    break;
                case 1601212088:
                    _stretch = new TypeValue(FontStretchKind.ExtraCondensed);
                    break;
                case 44542997:
                    _stretch = new TypeValue(FontStretchKind.ExtraExpanded);
                    break;
                case 427435049:
                    _stretch = new TypeValue(FontStretchKind.Narrower);
                    break;
                case 22406709:
                    _stretch = new TypeValue(FontStretchKind.Normal);
                    break;
                case 759527055:
                    _stretch = new TypeValue(FontStretchKind.SemiCondensed);
                    break;
                case 1982999045:
                    _stretch = new TypeValue(FontStretchKind.SemiExpanded);
                    break;
                case 1601208723:
                    _stretch = new TypeValue(FontStretchKind.UltraCondensed);
                    break;
                case 44540734:
                    _stretch = new TypeValue(FontStretchKind.UltraExpanded);
                    break;
                case 505631718:
                    _stretch = new TypeValue(FontStretchKind.Wider);
                    break;
                case 505607249:
                    _stretch = new TypeValue(FontStretchKind.Normal);
                    _stretch.Inherited = true;
                    break;
                default:
                    _stretch = new TypeValue(FontStretchKind.Normal);
                    break;
            }
        }
    }
}
