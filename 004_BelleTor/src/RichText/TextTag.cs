/*
 * Models styled runs of rich text parsed from markup and lays them out for drawing in a form field
 * appearance. Each TextTag holds a TextStyle and its text. LayoutContent resolves the font and
 * size from the tag's style, its parent tag and finally the RichTextField. It measures width,
 * height, baseline and first word, then pushes bold, italic, decoration and alignment down to the
 * child tags and adds their widths. CreateTextAt builds a TextLayout2 from the resolved font and
 * DrawText renders it, so the three must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Core.BelleTor.Text;
using BelleTor.Forms;
using BelleTor.PageElements.Forms;
using FormAppearance;
using Graphics.BelleTor;

namespace RichText
{
    internal class BoldTag : TextTag
    {
        private TextTag _parentTag;
        private List<TextTag> _childTags = null;
        /// <summary>
        /// Text is the node's InnerText, which includes the text of every nested node.
        /// </summary>
        internal BoldTag(XmlNode tag, TextTag parent_tag)
        {
            this._parentTag = parent_tag;
            this.Text = tag.InnerText;
            XmlAttributeCollection _attrs = tag.Attributes;
            for (int _i = 0; _i < _attrs.Count; _i++)
            {
                // The attribute name is matched without regard to case; with no such attribute,
                // the style from TextTag's initializer is kept.
                if (_attrs[_i].Name.ToLower() == "style")
                {
                    this.Style = new TextStyle(_attrs[_i].Value);
                }
            }
            // Set after the style is read, so it overrides any weight given in the style
            // attribute.
            this.Style.FontWeight = 700;
        }

        /// <summary>
        /// Only the direct parent is returned, so style lookups in TextTag climb one level at most.
        /// </summary>
        internal override TextTag ParentTag
        {
            get
            {
                return _parentTag;
            }
        }

        /// <summary>
        /// Created on first read and never null afterwards, which LayoutContent relies on when it
        /// loops over the children.
        /// </summary>
        internal override List<TextTag> ChildTags
        {
            get
            {
                if (_childTags == null)
                {
                    _childTags = new List<TextTag>();
                }
                return _childTags;
            }
        }

        internal override void LayoutContent(RichTextField rtf)
        {
            base.LayoutContent(rtf);
        }

        internal override TextLayout2 CreateTextAt(float x, float y)
        {
            return base.CreateTextAt(x, y);
        }

    }

    /// <summary>
    /// Base for styled text runs; here ParentTag and ChildTags return null, and subclasses supply
    /// them.
    /// </summary>
    internal class TextTag
    {
        // A tag without a style attribute has the default style.
        private TextStyle _style = new TextStyle();
        private string _text;
        private float _contentWidth;
        private float _firstWordWidth;
        private PdfFont _font;
        private float _fontSize;
        private TextLayout2 _ft;
        private float _contentHeight;
        private float _baseline;
        /// <summary>
        /// True only when Text is a single ordinary space or a no-break space (char 160).
        /// </summary>
        private bool _isContainsSpaceOnly;

        internal TextStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
            }
        }

        internal string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        internal virtual TextTag ParentTag
        {
            get
            {
                return null;
            }
        }

        internal virtual List<TextTag> ChildTags
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Own text width plus the total widths of all child tags, filled in by LayoutContent.
        /// </summary>
        internal float TotalContentWidth
        {
            get
            {
                return _contentWidth;
            }
        }

        internal float ContentHeight
        {
            get
            {
                return _contentHeight;
            }
        }

        internal float FirstWordWidth
        {
            get
            {
                return _firstWordWidth;
            }
        }

        internal PdfFont Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }

        internal float FontSize
        {
            get
            {
                return _fontSize;
            }
        }

        internal float Baseline
        {
            get
            {
                return _baseline;
            }
        }

        internal bool IsContainsSpaceOnly
        {
            get
            {
                return _isContainsSpaceOnly;
            }
        }

        /// <summary>
        /// Needs _font and _fontSize from LayoutContent. The box height is (ascent - descent) *
        /// size / 1000, and the line height passed on is the default leading plus half the gap
        /// between the two. With ascent 900, descent -200 and size 10 the box is 11; if the leading
        /// were 11.5, half the gap is 0.25 and 11.75 is used.
        /// </summary>
        internal virtual TextLayout2 CreateTextAt(float x, float y)
        {
            float _ascent = 0;
            float _descent = 0;
            _traverseFontforAscentAndDesent(ref _ascent, ref _descent, _font);
            float _sjpTextHeightNeg = ((_ascent - _descent) * _fontSize / 1000f);
            float _add = ((_ascent - _descent) * _fontSize / 1000f);
            float _defl = _font.GetDefaultLeading(_fontSize);
            _sjpTextHeightNeg = _add > _defl ? ((_add - _defl) / 2f) : (_defl - _add) / 2f;
            _ft = _font.GetFormattedText(this._text.ToCharArray(), x, y, _fontSize, (_defl + _sjpTextHeightNeg));
            _ft.CreateLines();
            return _ft;
        }
        /// <summary>
        /// Requires CreateTextAt to have stored _ft. Only "underline" and "line-through" are
        /// recognised, compared without case, and at most one applies; any other decoration draws
        /// plain text.
        /// </summary>
        internal virtual void DrawText(TextFieldAppearance2 writer, float rect_w, float rect_x, float ws_width, float offset, float rect_y)
        {
            bool _underline = false;
            bool _strike = false;
            if (Style.TextDecoration != null)
            {
                if (Style.TextDecoration.Equals("underline", StringComparison.OrdinalIgnoreCase))
                {
                    _underline = true;
                }
                else if (Style.TextDecoration.Equals("line-through", StringComparison.OrdinalIgnoreCase))
                {
                    _strike = true;
                }
            }
            switch (writer.TextField.FormFieldAlign)
            {
                case FieldAlignment.Left:
                    _ft.DrawText(writer, offset + rect_x, rect_y, Style.Align, Style.TextColor, null, 0, _underline, false, _strike);
                    break;
                case FieldAlignment.Center:
                    _ft.DrawText(writer, offset + rect_x, rect_y, Style.Align, Style.TextColor, null, 0, _underline, false, _strike);
                    break;
                // Right alignment replaces the caller's offset with half the free width, so rect_w
                // 200 and ws_width 120 give 40. Every other case uses the offset as passed.
                case FieldAlignment.Right:
                    offset = (rect_w - ws_width) / 2f;
                    _ft.DrawText(writer, offset + rect_x, rect_y, Style.Align, Style.TextColor, null, 0, _underline, false, _strike);
                    break;
                default:
                    _ft.DrawText(writer, offset + rect_x, rect_y, Style.Align, Style.TextColor, null, 0, _underline, false, _strike);
                    break;
            }
        }

        /// <summary>
        /// Returns the tag's own font style, else its parent's, else null; grandparents are not
        /// consulted.
        /// </summary>
        private string _findFontStyle(TextTag tag)
        {
            if (tag.Style.FontStyle == null)
            {
                if (tag.ParentTag != null)
                {
                    if (tag.ParentTag.Style.FontStyle == null)
                    {
                        return null;
                    }
                    return tag.ParentTag.Style.FontStyle;
                }
                else
                {
                    return null;
                }
            }
            return tag.Style.FontStyle;
        }
        /// <summary>
        /// A weight of -1 marks it as unset, and it is resolved the same way as the font style.
        /// </summary>
        private int _findFontWeight(TextTag tag)
        {
            if (tag.Style.FontWeight == -1)
            {
                if (tag.ParentTag != null)
                {
                    if (tag.ParentTag.Style.FontWeight == -1)
                    {
                        return (-1);
                    }
                    return tag.ParentTag.Style.FontWeight;
                }
                else
                {
                    return (-1);
                }
            }
            return tag.Style.FontWeight;
        }
        private string _findFontFamily(TextTag tag)
        {
            if (tag.Style.FontFamily == null)
            {
                if (tag.ParentTag != null)
                {
                    if (tag.ParentTag.Style.FontFamily == null)
                    {
                        return null;
                    }
                    return tag.ParentTag.Style.FontFamily;
                }
                else
                {
                    return null;
                }
            }
            return tag.Style.FontFamily;
        }
        /// <summary>
        /// The registry is asked only when family, weight and style are all known. If any one is
        /// missing, the field's own Font is used even when the others are set.
        /// </summary>
        protected PdfFont ResolveFont(TextTag tag, RichTextField parent)
        {
            string _name = _findFontFamily(tag);
            string _style = _findFontStyle(tag);
            int _weight = _findFontWeight(tag);
            PdfFont _font = null;
            if (_name != null && _weight != -1 && _style != null)
            {
                _font = TextLayout.FontRegistry.ResolveFont(_name, _weight, _style, PageSettings.UseCharacterShaping);
            }
            else
            {
                _font = parent.Font;
            }
            // If no font is found, a fixed family is tried with the same weight and style (which
            // may still be -1 or null), then the field's own font.
            if (_font == null)
            {
                _name = "LiberationSans";
                _font = TextLayout.FontRegistry.ResolveFont(_name, _weight, _style, PageSettings.UseCharacterShaping);
                if (_font == null)
                {
                    _font = parent.Font;
                }
            }
            return _font;
        }

        /// <summary>
        /// Only sizes flagged as coming from the XML count. Otherwise the parent tag's XML size is
        /// used, then the field's FontSize, where -1 means 12.
        /// </summary>
        protected float ResolveFontSize(TextTag tag, RichTextField parent)
        {
            if (!tag.Style.IsFontSizeFromXml)
            {
                if (tag.ParentTag != null)
                {
                    return tag.ParentTag.Style.IsFontSizeFromXml ? tag.ParentTag.Style.FontSize : (parent.FontSize == (-1) ? 12 : parent.FontSize);
                }
                else
                {
                    return parent.FontSize == (-1) ? 12 : parent.FontSize;
                }
            }
            return tag.Style.FontSize;
        }

        /// <summary>
        /// Runs once per tag, because the zero width guard skips later calls; a tag whose measured
        /// width stays zero is laid out again on each call.
        /// </summary>
        internal virtual void LayoutContent(RichTextField rtf)
        {
            if (_contentWidth == 0)
            {
                _font = ResolveFont(this, rtf);
                _fontSize = ResolveFontSize(this, rtf);
                int _index = 0;
                if (Text != null)
                {
                    if (Text.Length == 1)
                    {
                        if (Text[0] == 32 || Text[0] == 160)
                        {
                            _isContainsSpaceOnly = true;
                        }
                    }
                    _contentWidth = _font.GetTextWidth(Text.ToCharArray(), 0, Text.Length, _fontSize);
                    _contentHeight = _font.GetDefaultLeading(_fontSize);
                    _baseline = _font.GetBaseLine(_fontSize, _contentHeight);
                    // Looks for the first space after position 0, so a leading space does not end
                    // the first word. For "ab cd" the index is 2 and the first word width covers
                    // "ab"; with no later space, the whole text is measured.
                    for (int _i = 0; _i < Text.Length; _i++)
                    {
                        if (_i > 0)
                        {
                            if (Text[_i] == ' ')
                            {
                                _index = _i;
                                break;
                            }
                        }
                    }
                    if (_index == 0)
                    {
                        _index = _text.Length;
                    }
                    _firstWordWidth = _font.GetTextWidth(Text.ToCharArray(), 0, _index, _fontSize);
                }
                // Each child receives the inherited styling before its own layout, and its total
                // width, including its own children, is added to this tag's.
                foreach (TextTag _ht in ChildTags)
                {
                    _setParentChildStyle(this, _ht);
                    _ht.LayoutContent(rtf);
                    _contentWidth = _contentWidth + _ht.TotalContentWidth;
                }
            }
            return;
        }

        /// <summary>
        /// Inheritance overrides only explicit defaults: weight 400 becomes 700, "normal" becomes
        /// "italic", a null decoration takes the parent's, and Left alignment takes a non-Left
        /// parent alignment. A child weight of -1 or a null font style stays as it is.
        /// </summary>
        private void _setParentChildStyle(TextTag pTag, TextTag cTag)
        {
            if (pTag.Style.FontWeight == 700)
            {
                if (cTag.Style.FontWeight == 400)
                {
                    cTag.Style.FontWeight = 700;
                }
            }
            if (pTag.Style.FontStyle == "italic")
            {
                if (cTag.Style.FontStyle == "normal")
                {
                    cTag.Style.FontStyle = "italic";
                }
            }
            if (pTag.Style.TextDecoration != null)
            {
                if (cTag.Style.TextDecoration == null)
                {
                    cTag.Style.TextDecoration = pTag.Style.TextDecoration;
                }
            }
            if (pTag.Style.Align != TextAlignment.Left)
            {
                if (cTag.Style.Align == TextAlignment.Left)
                {
                    cTag.Style.Align = pTag.Style.Align;
                }
            }
        }

        /// <summary>
        /// Ascent and descent are the top and bottom of the font's bounding box.
        /// </summary>
        private void _traverseFontforAscentAndDesent(ref float ascent, ref float descent, PdfFont font)
        {
            ascent = font.BoundingBoxTop;
            descent = font.BoundingBoxBottom;
        }

    }

    /// <summary>
    /// Pairs a laid-out TextLayout2 with the style and baseline its tag had when this element was
    /// built; the baseline is copied as a value, so the tag should be laid out first.
    /// </summary>
    internal class TextElement
    {
        private TextLayout2 _ft;
        private TextStyle _style;
        private float _baseline;

        internal TextElement(TextLayout2 fm, TextTag tag)
        {
            this._ft = fm;
            this._style = tag.Style;
            this._baseline = tag.Baseline;
        }
        internal TextLayout2 Lines
        {
            get
            {
                return _ft;
            }
        }
        internal TextStyle Style
        {
            get
            {
                return _style;
            }
        }
        internal float BaseLine
        {
            get
            {
                return _baseline;
            }
        }
        /// <summary>
        /// Follows the same decoration and alignment rules as TextTag.DrawText, including the half
        /// free width offset for Right.
        /// </summary>
        internal void DrawLine(TextFieldAppearance2 writer, float rect_w, float rect_x, float ws_width, float offset, float rect_y)
        {
            bool _underline = false;
            bool _strike = false;
            if (_style.TextDecoration != null)
            {
                if (_style.TextDecoration.Equals("underline", StringComparison.OrdinalIgnoreCase))
                {
                    _underline = true;
                }
                else if (_style.TextDecoration.Equals("line-through", StringComparison.OrdinalIgnoreCase))
                {
                    _strike = true;
                }
            }
            switch (writer.TextField.FormFieldAlign)
            {
                case FieldAlignment.Left:
                    _ft.DrawText(writer, offset + rect_x, rect_y, _style.Align, _style.TextColor, null, 0, _underline, false, _strike);
                    break;
                case FieldAlignment.Center:
                    _ft.DrawText(writer, offset + rect_x, rect_y, _style.Align, _style.TextColor, null, 0, _underline, false, _strike);
                    break;
                case FieldAlignment.Right:
                    offset = (rect_w - ws_width) / 2f;
                    _ft.DrawText(writer, offset + rect_x, rect_y, _style.Align, _style.TextColor, null, 0, _underline, false, _strike);
                    break;
                default:
                    _ft.DrawText(writer, offset + rect_x, rect_y, _style.Align, _style.TextColor, null, 0, _underline, false, _strike);
                    break;
            }
        }
        /// <summary>
        /// Measured on the first read and cached; a zero result is measured again on every read.
        /// </summary>
        internal float Width
        {
            get
            {
                if (_mw == 0)
                {
                    _mw = _ft.GetMaxWidth(0);
                }
                return this._mw;
            }
        }
        internal float Height
        {
            get
            {
                if (_th == 0)
                {
                    _th = _ft.GetTextHeight();
                }
                return this._th;
            }
        }
        private float _mw = 0;
        private float _th = 0;
    }
}
