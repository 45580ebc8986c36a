/*
 * Holds the text-related style state of a layout element and fills it from parsed CSS attributes.
 * The constructor gives every field a starting value, then AddNode is called once per attribute
 * with an integer code and a property object. The matching case casts that object and overwrites
 * one or more fields, while some cases change the font, list-style or line-height objects already
 * held. Three isDefault flags record whether color, alignment and decoration were set explicitly.
 * Properties expose each value, and Clone builds a new instance that carries over most of this
 * state.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Graphics.BelleTor;
using Units;


namespace Layout
{

    internal class TextStyle : StyleBase
    {
        /// <summary>
        /// Seeds each style with its starting value before any attribute is applied. Spacing, the
        /// vertical-align number and font-size-adjust start as a non-null zero, while textIndent
        /// and href start null, so null there means the value was never set.
        /// </summary>
        internal TextStyle()
        {
            font = new FontStyleState();
            listLayoutStyle = new ListStyleInfo();
            whiteSpace = WhiteSpaceKind.Normal;
            textDirection = DirectionKind.Ltr;
            fontStretch = FontStretchKind.Normal;
            verticalAlign = VerticalAlignKind.Baseline;
            textColor = Color2.ParseColor("black");
            // textDecoration already holds a one-element array from its field initializer, which
            // runs before this body, so index 0 is valid here.
            textDecoration[0] = TextDecorationKind.None;
            textAlign = TextAlignKind.Left;
            textTransform = TextTransformKind.None;
            pageBreakAfter = PageBreakKind.Auto;
            pageBreakBefore = PageBreakKind.Auto;
            letterSpace = new Length2?(Length2.Zero);
            verticalAlignNumeralValue = new Length2?(Length2.Zero);
            wordSpace = new Length2?(Length2.Zero);
            lineHeight = new LineHeightInfo();
            fontSizeAdjust = new Length2?(Length2.Zero);
            textIndent = null;
            href = null;
            // Units start as pixels, so spacing and indent have a unit even when no CSS value
            // supplies one.
            textIndentMetricType = LengthUnit.Pixel;
            letterSpaceUnitType = LengthUnit.Pixel;
            wordSpaceUnitType = LengthUnit.Pixel;
            parentFontWeight = 0;
        }

        private FontStyleState font;
        private DirectionKind textDirection;
        private FontStretchKind fontStretch;
        private PageBreakKind pageBreakBefore;
        private VerticalAlignKind verticalAlign;
        private Length2? letterSpace;
        private Length2? verticalAlignNumeralValue;
        private Length2? wordSpace;
        private LineHeightInfo lineHeight;
        private Length2? fontSizeAdjust;
        private Length2? textIndent;
        private ResourceReference textFont;
        private ListStyleInfo listLayoutStyle;
        private ListMarker listMarker;
        private bool noWrap;
        private string href;
        private LengthUnit textIndentMetricType;
        private LengthUnit letterSpaceUnitType;
        private LengthUnit wordSpaceUnitType;
        private TextAlignKind textAlign;
        /// <summary>
        /// Exposed only through a getter, so callers fill this one list in place; Clone does not
        /// carry it over.
        /// </summary>
        private System.Collections.Generic.List<string> cssStyleFontNameList = new System.Collections.Generic.List<string>();
        private int parentFontWeight;
        private WhiteSpaceKind whiteSpace;

        /// <summary>
        /// Holds one entry per decoration value; AddNode replaces the whole array rather than
        /// appending to it.
        /// </summary>
        private TextDecorationKind[] textDecoration = new TextDecorationKind[1];

        private Color2 textColor;

        /// <summary>
        /// These flags start true and are cleared only by AddNode or their setters, which lets
        /// later code tell an explicit color, alignment or decoration apart from the default.
        /// </summary>
        private bool isDefaultColor = true;
        private bool isDefaultTextAlign = true;
        private bool isDefaultTextDecoration = true;
        /// <summary>
        /// Spans start at 1 and change only through the ColSpan and RowSpan setters.
        /// </summary>
        private int colSpan = 1;
        private int rowSpan = 1;
        private TextTransformKind textTransform;

        private PageBreakKind pageBreakAfter;

        #region Internal Methods

        /// <summary>
        /// Returns Attribute codes that are specific to Text.
        /// </summary>
        internal override int[] AttributeCodes
        {
            get
            {
                return TextAttributes;
            }
        }

        /// <summary>
        /// Each call applies one attribute. The code picks the case, and attributeValue is cast to
        /// the type that case expects, so an object of another type throws InvalidCastException.
        /// Codes not listed reach default and are ignored, and a later call with the same code
        /// overwrites the earlier value.
        /// </summary>
        internal override void AddNode(int attributeCode, AttributeSource attributeValue)
        {
            switch (attributeCode)
            {
                case 40160150: // white-space
                    this.whiteSpace = ((WhiteSpaceProperty)attributeValue).SpaceValue.Type;
                    break;

                case 67814465: // direction
                    this.textDirection = ((TextDirectionProperty)attributeValue).TextDirection.Value;
                    break;

                case 136941815: // font-stretch
                    this.fontStretch = ((StretchProperty)attributeValue).Stretch.Type;
                    break;

                case 272801619: // page-break-after
                    this.pageBreakAfter = ((DisplayProperty)attributeValue).After.PageBreak;
                    break;

                case 31536467: // page-break-before
                    this.pageBreakBefore = ((BorderStyleProperty)attributeValue).Before.PageBreak;
                    break;

                case 189525969: // letter-spacing
                    // The keyword normal leaves the current value and unit untouched, so the
                    // constructor's zero pixel spacing stays in effect.
                    if (((SpacingProperty)attributeValue).SpacingLength.Normal)
                        break;

                    LengthValue3 lengthValue = ((SpacingProperty)attributeValue).SpacingLength;
                    this.letterSpace = lengthValue.Length;
                    this.letterSpaceUnitType = lengthValue.MetricType;
                    break;

                case 202920309: // vertical-align
                    this.verticalAlign = ((AlignAttribute)attributeValue).AlignValue.Type;
                    // The number is stored only for the length and percentage kinds; keyword kinds
                    // leave any earlier number in place.
                    if (this.verticalAlign == VerticalAlignKind.Length || this.verticalAlign == VerticalAlignKind.Percentage)
                    {
                        this.verticalAlignNumeralValue = ((AlignAttribute)attributeValue).AlignValue.Length;
                    }                  
                    break;

                case 510035525: // color
                    // A null value exits before isDefaultColor is cleared, so the color stays
                    // marked as default.
                    if (((ColorAttribute)attributeValue).Value == null)
                        break;

                    string c = ((ColorAttribute)attributeValue).Value.Color;
                    // rgb() strings are turned into 0–1 channels before parsing. For example,
                    // "rgb(255, 128, 0)" loses its whitespace, the substring yields "255,128,0",
                    // and dividing each part by 255 gives 1, about 0.502 and 0.
                    if (c.StartsWith("rgb"))
                    {
                        c = System.Text.RegularExpressions.Regex.Replace(c, @"\s+", "");
                        bool Percentage = c.Contains("%");

                        // The length c.Length - IndexOf('(') - 2 stops one character short of the
                        // end, which drops the closing ')'.
                        string[] RGB = c.Substring(c.IndexOf('(') + 1, c.Length - c.IndexOf('(') - 2).Split(new char[] { ',' });

                        // Any other count, such as four values, leaves textColor unchanged, yet
                        // isDefaultColor is still cleared below.
                        if (RGB.Length == 3)
                        {
                            float[] RGBvector = new float[RGB.Length];
                            if (Percentage)
                            {
                                for (int i = 0; i < RGB.Length; i++)
                                {
                                    // For example, "50%" trims to 50, and 255 times 50/100 gives
                                    // 127.5; the next line divides by 255 back to 0.5. A
                                    // percentage therefore ends up as its value over 100.
                                    RGBvector[i] = 255 * (float.Parse(RGB[i].Trim(' ', '%'), System.Globalization.CultureInfo.InvariantCulture) / 100);

                                    RGBvector[i] = RGBvector[i] / 255;
                                }
                            }
                            else
                            {
                                for (int i = 0; i < RGB.Length; i++)
                                {
                                    RGBvector[i] = float.Parse(RGB[i].Trim(), System.Globalization.CultureInfo.InvariantCulture) / 255;
                                }
                            }
                            // Channels are written with the invariant culture, so the decimal
                            // separator is always '.' whatever the thread culture, matching the
                            // invariant parsing above.
                            string color= "rgb(" + RGBvector[0].ToString(System.Globalization.CultureInfo.InvariantCulture)+","+ RGBvector[1].ToString(System.Globalization.CultureInfo.InvariantCulture)+","+ RGBvector[2].ToString(System.Globalization.CultureInfo.InvariantCulture)+")";
                            this.textColor = Color2.ParseColor(color);
                        }

                    }
                    else
                        this.textColor = Color2.ParseColor(c);
                    // Reached for any non-null color, whether or not textColor was changed above.
                    this.isDefaultColor = false;
                    break;

                case 587060291: // word-spacing
                    // As with letter-spacing, normal keeps the existing word spacing and its unit.
                    if (((LetterSpacingProperty)attributeValue).SpacingLength.Normal)
                        break;

                    LengthValue3 spacingValue = ((LetterSpacingProperty)attributeValue).SpacingLength;
                    this.wordSpace = spacingValue.Length;
                    this.wordSpaceUnitType = spacingValue.MetricType;
                    break;

                case 633671921: // text-decoration
                    int typeCount = ((TextDecorationProperty)attributeValue).DecorationValue.Length;
                    // The old array is replaced by one sized to the new list; a count of zero
                    // leaves an empty array.
                    this.textDecoration = new TextDecorationKind[typeCount];
                    for (int i = 0; i < typeCount; i++)
                    {
                        // Null entries keep the enum's default value, and isDefaultTextDecoration
                        // is cleared only when at least one entry is non-null.
                        if (((TextDecorationProperty)attributeValue).DecorationValue[i] != null)
                        {
                            this.textDecoration[i] = ((TextDecorationProperty)attributeValue).DecorationValue[i].Type;
                            this.isDefaultTextDecoration = false;
                        }
                    }
                    break;

                case 1982903832: // text-align
                    this.textAlign = ((TextAlignStyle)attributeValue).TextAlignValue.Align;
                    this.isDefaultTextAlign = false;
                    break;

                case 2098498396: // text-transform
                    this.textTransform = ((TextTransformProperty)attributeValue).TextTransformType.Type;
                    break;

                case 1652275116: // line-height
                    // The height is applied into the LineHeightInfo object already held rather
                    // than replacing it, so that object changes in place.
                    this.lineHeight.ApplyHeight((HeightProperty)attributeValue);
                    break;

                case 6968946: // font
                    this.textFont = (ResourceReference)attributeValue;
                    // The referenced Array is applied to the font state already held, and that
                    // state is then flagged as explicitly set.
                    this.font.ApplyCssProperties(textFont.Array);
                    this.font.IsDefaultValue = false;
                    break;

                case 6947816: // list-style
                    listMarker = (ListMarker)attributeValue;
                    // The marker is kept, and its Array is applied to the list style object
                    // already held.
                    this.listLayoutStyle.ApplyProperties(listMarker.Array);
                    break;

                case 1688661191: // font-size-adjust
                    // none leaves fontSizeAdjust at its current value, which is the constructor's
                    // zero unless an earlier call set it.
                    if (((SizeAdjustProperty)attributeValue).SizeAdjustValue.None)
                        break;
                    this.fontSizeAdjust = ((SizeAdjustProperty)attributeValue).SizeAdjustValue.Length;
                    break;

                case 1982853278: // text-indent
                    // Unlike the spacing cases there is no keyword check; both the length and its
                    // unit are always taken from the indent value.
                    this.textIndent = ((TextIndentProperty)attributeValue).Indent.Length;
                    this.textIndentMetricType = ((TextIndentProperty)attributeValue).Indent.MetricType;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the font of the element with the specified font.
        /// </summary>
        internal FontStyleState Font
        {
            get { return font; }
            set { font = value; }
        }

        internal ListStyleInfo ListLayoutStyle
        {
            get { return listLayoutStyle; }
            set { listLayoutStyle = value; }
        }

        /// <summary>
        /// Gets or sets the WhiteSpace type of the element.
        /// </summary>
        internal WhiteSpaceKind WhiteSpace
        {
            get { return whiteSpace; }
            set { whiteSpace = value; }
        }

        /// <summary>
        /// Gets or sets a TextDirection of the element.
        /// </summary>
        internal DirectionKind TextDirection
        {
            get { return textDirection; }
            set { textDirection = value; }
        }

        /// <summary>
        /// Gets or sets a FontStretch of the element.
        /// </summary>
        internal FontStretchKind FontStretch
        {
            get { return fontStretch; }
            set { fontStretch = value; }
        }

        /// <summary>
        /// Gets or sets a LetterSpace of the element.
        /// </summary>
        internal Length2? LetterSpace
        {
            get { return letterSpace; }
            set { letterSpace = value; }
        }

        internal LengthUnit LetterSpaceUnitType
        {
            get { return letterSpaceUnitType; }
            set { letterSpaceUnitType = value; }
        }

        /// <summary>
        /// Gets or sets a vertical alignment of the element.
        /// </summary>
        internal VerticalAlignKind VerticalAlign
        {
            get { return verticalAlign; }
            set { verticalAlign = value; }
        }

        internal Length2? VerticalAlignNumeralValue
        {
            get { return verticalAlignNumeralValue; }
            set { verticalAlignNumeralValue = value; }
        }

        /// <summary>
        /// Gets or sets a text Color of the element.
        /// </summary>
        internal Color2 TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        internal Length2? WordSpace
        {
            get { return wordSpace; }
            set { wordSpace = value; }
        }

        internal LengthUnit WordSpaceUnitType
        {
            get { return wordSpaceUnitType; }
            set { wordSpaceUnitType = value; }
        }

        /// <summary>
        /// Gets or sets a text TextDecoration of the element.
        /// </summary>
        internal TextDecorationKind[] TextDecoration
        {
            get { return textDecoration; }
            set { textDecoration = value; }
        }

        /// <summary>
        /// Gets or sets a LineHeight of the element.
        /// </summary>
        internal LineHeightInfo LineHeight
        {
            get { return lineHeight; }
            set { lineHeight = value; }
        }

        internal Length2? FontSizeAdjust
        {
            get { return fontSizeAdjust; }
            set { fontSizeAdjust = value; }
        }

        /// <summary>
        /// Gets or sets a TextIndent of the element.
        /// </summary>
        internal Length2? TextIndent
        {
            get { return textIndent; }
            set { textIndent = value; }
        }

        internal LengthUnit TextIndentMetricType
        {
            get { return textIndentMetricType; }
            set { textIndentMetricType = value; }
        }

        /// <summary>
        /// Gets or sets a TextAlign of the element.
        /// </summary>
        internal TextAlignKind TextAlign
        {
            get { return textAlign; }
            set { textAlign = value; }
        }

        /// <summary>
        /// Gets or sets a TextTransform of the element.
        /// </summary>
        internal TextTransformKind TextTransform
        {
            get { return textTransform; }
            set { textTransform = value; }
        }

        /// <summary>
        /// Gets or sets the font family of the element.
        /// </summary>
        internal ResourceReference TextFont
        {
            get { return textFont; }
            set { textFont = value; }
        }

        internal bool IsDefaultColor
        {
            get { return isDefaultColor; }
            set { isDefaultColor = value; }
        }

        internal bool IsDefaultTextAlign
        {
            get { return isDefaultTextAlign; }
            set { isDefaultTextAlign = value; }
        }

        internal bool IsDefaultTextDecoration
        {
            get { return isDefaultTextDecoration; }
            set { isDefaultTextDecoration = value; }
        }

        internal bool NoWrap
        {
            get { return noWrap; }
            set { noWrap = value; }
        }

        /// <summary>
        /// Gets or sets a ColSpan of the element.
        /// </summary>
        internal int ColSpan
        {
            get { return colSpan; }
            set { colSpan = value; }
        }

        /// <summary>
        /// Gets or sets a RowSpan of the element.
        /// </summary>
        internal int RowSpan
        {
            get { return rowSpan; }
            set { rowSpan = value; }
        }

        /// <summary>
        /// Gets or sets a Href of the element.
        /// </summary>
        internal string Href
        {
            get { return href; }
            set { href = value; }
        }

        /// <summary>
        /// Gets or sets a PageBreakBefore of the element.
        /// </summary>
        internal PageBreakKind PageBreakBefore
        {
            get { return pageBreakBefore; }
            set { pageBreakBefore = value; }
        }

        /// <summary>
        /// Gets or sets a PageBreakAfter of the element.
        /// </summary>
        internal PageBreakKind PageBreakAfter
        {
            get { return pageBreakAfter; }
            set { pageBreakAfter = value; }
        }

        /// <summary>
        /// There is no setter, so this list instance stays the same for the life of the object and
        /// changes only through the list's own methods.
        /// </summary>
        internal List<string> CssStyleFontNameList
        {
            get { return cssStyleFontNameList; }
        }

        internal int ParentFontWeight
        {
            get { return parentFontWeight; }
            set { parentFontWeight = value; }
        }

        /// <summary>
        /// Builds a new TextStyle, whose constructor sets the starting values, then assigns fields
        /// from this one. Font, list style and line height pass through their own copy methods.
        /// TextFont and the TextDecoration array are assigned by reference, so both styles share
        /// them, and a change to a decoration entry shows in both.
        /// </summary>
        internal override StyleBase Clone()
        {
            TextStyle eleStyl = new TextStyle();
            eleStyl.Font = this.Font.CloneSettings();
            eleStyl.TextFont = this.TextFont;
            eleStyl.ListLayoutStyle = this.ListLayoutStyle.Copy();
            eleStyl.WhiteSpace = this.WhiteSpace;
            eleStyl.FontStretch = this.FontStretch;
            eleStyl.TextDirection = this.TextDirection;
            eleStyl.VerticalAlign = this.VerticalAlign;
            eleStyl.VerticalAlignNumeralValue = this.VerticalAlignNumeralValue;
            eleStyl.TextColor = this.TextColor;
            eleStyl.IsDefaultColor = this.IsDefaultColor;
            eleStyl.TextDecoration = this.TextDecoration;
            eleStyl.IsDefaultTextDecoration = this.IsDefaultTextDecoration;
            eleStyl.TextAlign = this.TextAlign;
            eleStyl.IsDefaultTextAlign = this.IsDefaultTextAlign;
            eleStyl.TextTransform = this.TextTransform;
            eleStyl.LetterSpace = this.LetterSpace;
            eleStyl.WordSpace = this.WordSpace;
            eleStyl.LineHeight = this.LineHeight.Copy();
            eleStyl.FontSizeAdjust = this.FontSizeAdjust;
            eleStyl.TextIndent = this.TextIndent;
            eleStyl.ColSpan = this.ColSpan;
            eleStyl.RowSpan = this.RowSpan;
            eleStyl.Href = this.Href;
            eleStyl.NoWrap = this.NoWrap;
            eleStyl.PageBreakAfter = this.PageBreakAfter;
            eleStyl.PageBreakBefore = this.PageBreakBefore;
            // The three unit types, parentFontWeight, listMarker and the font name list are not
            // assigned above. The clone keeps the constructor's pixel units, zero weight, null
            // marker and an empty list.
            return eleStyl;
        }
        #endregion
    }
}
