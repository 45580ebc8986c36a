/*
 * Holds the text and cell style settings of a table cell, where a null reference or an empty
 * nullable marks a setting as unset rather than as a value. Styles are layered: the two-argument
 * constructor and MergeWith let set values win over a fallback field by field, Copy(true) fills
 * whatever is still unset with fixed defaults, and Clone gives a separate holder with the same
 * values. Font and colors are reference types, so copies share those objects, while the nullable
 * value fields are copied by value.
 */
using Graphics.BelleTor;

namespace App.Tables
{
    internal class CellTextStyle
    {
        /// <summary>
        /// Each field below is unset while null or without a value, and the merge and copy methods
        /// test exactly that, so a setting explicitly stored as false or 0 still counts as set and
        /// overrides a fallback.
        /// </summary>
        private PdfFont font;
        private float? fontSize;
        private TextAlignment? align;
        private VerticalAlign? vAlign;
        private Color2 textColor;
        private Color2 backgroundColor;
        private bool? rightToLeft;
        private bool? underline;
        private bool? autoLeading;
        private float? leading;
        private float? paragraphIndent;
        private float? paragraphSpacing;
        internal CellTextStyle()
        {
        }
        /// <summary>
        /// Builds a new style in which every setting comes from primary when primary has it and
        /// from fallback otherwise; neither argument is changed and both must be non-null. For
        /// example, a primary fontSize of 10 with a fallback of 14 gives 10, an unset primary with
        /// a fallback of 14 gives 14, and a setting unset in both stays unset.
        /// </summary>
        internal CellTextStyle(CellTextStyle primary, CellTextStyle fallback)
        {
            if (primary.font == null) font = fallback.font;
            else font = primary.font;
            if (!primary.fontSize.HasValue) fontSize = fallback.fontSize;
            else fontSize = primary.fontSize;
            if (!primary.align.HasValue) align = fallback.align;
            else align = primary.align;
            if (!primary.vAlign.HasValue) vAlign = fallback.vAlign;
            else vAlign = primary.vAlign;
            if (primary.textColor == null) textColor = fallback.textColor;
            else textColor = primary.textColor;
            if (primary.backgroundColor == null) backgroundColor = fallback.backgroundColor;
            else backgroundColor = primary.backgroundColor;
            if (!primary.rightToLeft.HasValue) rightToLeft = fallback.rightToLeft;
            else rightToLeft = primary.rightToLeft;
            if (!primary.underline.HasValue) underline = fallback.underline;
            else underline = primary.underline;
            if (!primary.autoLeading.HasValue) autoLeading = fallback.autoLeading;
            else autoLeading = primary.autoLeading;
            if (!primary.leading.HasValue) leading = fallback.leading;
            else leading = primary.leading;
            if (!primary.paragraphIndent.HasValue) paragraphIndent = fallback.paragraphIndent;
            else paragraphIndent = primary.paragraphIndent;
            if (!primary.paragraphSpacing.HasValue) paragraphSpacing = fallback.paragraphSpacing;
            else paragraphSpacing = primary.paragraphSpacing;
        }
        internal bool? AutoLeading
        {
            get { return autoLeading; }
            set { autoLeading = value; }
        }
        internal float? Leading
        {
            get { return leading; }
            set { leading = value; }
        }
        internal float? ParagraphIndent
        {
            get { return paragraphIndent; }
            set { paragraphIndent = value; }
        }
        internal float? ParagraphSpacing
        {
            get { return paragraphSpacing; }
            set { paragraphSpacing = value; }
        }
        internal bool? RightToLeft
        {
            get { return rightToLeft; }
            set { rightToLeft = value; }
        }
        internal bool? Underline
        {
            get { return underline; }
            set { underline = value; }
        }
        internal PdfFont Font
        {
            get { return font; }
            set { font = value; }
        }
        internal float? FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }
        internal Color2 TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }
        internal TextAlignment? Align
        {
            get { return align; }
            set { align = value; }
        }
        internal VerticalAlign? VAlign
        {
            get { return vAlign; }
            set { vAlign = value; }
        }
        internal Color2 BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }
        /// <summary>
        /// Returns a new style with this one's settings. With applyDefaults true, each unset
        /// setting is replaced by a built-in default; with false, the result matches Clone.
        /// Background color and leading are copied as they are and never defaulted, so they can
        /// still be unset afterwards.
        /// </summary>
        internal CellTextStyle Copy(bool applyDefaults)
        {
            CellTextStyle result = new CellTextStyle();
            result.backgroundColor = backgroundColor;
            result.leading = leading;
            if (font == null & applyDefaults) result.font = PdfFont.Helvetica;
            else result.font = font;
            if (!fontSize.HasValue & applyDefaults) result.fontSize = 12f;
            else result.fontSize = fontSize;
            if (!align.HasValue & applyDefaults) result.align = TextAlignment.Left;
            else result.align = align;
            if (!vAlign.HasValue & applyDefaults) result.vAlign = VerticalAlign.Top;
            else result.vAlign = vAlign;
            if (textColor == null & applyDefaults) result.textColor = GrayColor.Black;
            else result.textColor = textColor;
            // The flags rightToLeft and underline default to false, while autoLeading below is the
            // one switch that defaults to true.
            if (!rightToLeft.HasValue & applyDefaults) result.rightToLeft = false;
            else result.rightToLeft = rightToLeft;
            if (!underline.HasValue & applyDefaults) result.underline = false;
            else result.underline = underline;
            if (!autoLeading.HasValue & applyDefaults) result.autoLeading = true;
            else result.autoLeading = autoLeading;
            if (!paragraphIndent.HasValue & applyDefaults) result.paragraphIndent = 0.0f;
            else result.paragraphIndent = paragraphIndent;
            if (!paragraphSpacing.HasValue & applyDefaults) result.paragraphSpacing = 0.0f;
            else result.paragraphSpacing = paragraphSpacing;
            return result;
        }
        /// <summary>
        /// Fills, in place, each setting this style lacks from other and leaves set ones alone, so
        /// the receiver has priority. Calling it in turn with styles of falling priority keeps the
        /// first set value for each setting. other must be non-null.
        /// </summary>
        internal void MergeWith(CellTextStyle other)
        {
            if (backgroundColor == null) backgroundColor = other.backgroundColor;
            if (font == null) font = other.font;
            if (!fontSize.HasValue) fontSize = other.fontSize;
            if (!align.HasValue) align = other.align;
            if (!vAlign.HasValue) vAlign = other.vAlign;
            if (textColor == null) textColor = other.textColor;
            if (!rightToLeft.HasValue) rightToLeft = other.rightToLeft;
            if (!underline.HasValue) underline = other.underline;
            if (!autoLeading.HasValue) autoLeading = other.autoLeading;
            if (!leading.HasValue) leading = other.leading;
            if (!paragraphIndent.HasValue) paragraphIndent = other.paragraphIndent;
            if (!paragraphSpacing.HasValue) paragraphSpacing = other.paragraphSpacing;
        }
        /// <summary>
        /// Copies all twelve settings one to one with no defaults; as in Copy, the font and color
        /// objects are shared rather than duplicated.
        /// </summary>
        internal CellTextStyle Clone()
        {
            CellTextStyle copy = new CellTextStyle();
            copy.font = font;
            copy.fontSize = fontSize;
            copy.align = align;
            copy.vAlign = vAlign;
            copy.textColor = textColor;
            copy.backgroundColor = backgroundColor;
            copy.rightToLeft = rightToLeft;
            copy.underline = underline;
            copy.autoLeading = autoLeading;
            copy.leading = leading;
            copy.paragraphIndent = paragraphIndent;
            copy.paragraphSpacing = paragraphSpacing;
            return copy;
        }
    }
}
