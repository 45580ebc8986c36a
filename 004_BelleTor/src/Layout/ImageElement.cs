/*
 * Holds per-image layout style: alt text, the font to draw it with, vertical alignment and a text
 * color that defaults to black. AddNode receives style attributes keyed by integer codes and
 * changes state only for the vertical-align and font-color codes; any other code is ignored.
 * Colors written as rgb(r,g,b) with 0–255 components are rescaled to the 0–1 range before parsing.
 */
using System;
using System.Globalization;

using App.Html.Styling;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class ImageElement : StyleBase
    {
        /// <summary>
        /// Matched against attrCode in AddNode to pick which attribute cast and update applies.
        /// </summary>
        private const int VerticalAlignAttributeCode = 202920309;
        private const int FontColorAttributeCode = 510035525;

        string _alt;
        PdfFont _altTextFont ;

        VerticalAlignKind _verticalAlignType;
        Length2 _verticalAlignValue;
        bool _valuesUpdated;
        Color2 _textColor;

        internal ImageElement()
        {            
            _alt = null;
            _altTextFont = null;
            _verticalAlignType = new VerticalAlignKind();
            _verticalAlignValue = Length2.Zero;
            // Stays black unless a font-color attribute with a non-null value arrives.
            _textColor = Color2.ParseColor("black");
        }

        internal override int[] AttributeCodes
        {
            get { return StyleBase.ImageAttributes; }
        }

        internal string Alt
        {
            get
            {
                return _alt;
            }
            set
            {
                _alt = value;
            }
        }

        internal PdfFont AltTextFont
        {

            get
            {
                return _altTextFont;
            }
            set
            {
                _altTextFont = value;
            }
        }



        internal VerticalAlignKind VerticalAlignType
        {
            get
            {
                return _verticalAlignType;
            }
            set
            {
                _verticalAlignType = value;
            }
        }

        internal Length2 VerticalAlignValue
        {
            get
            {
                return _verticalAlignValue;
            }
            set
            {
                _verticalAlignValue = value;
            }
        }

        internal bool ValuesUpdated
        {
            get
            {
                return _valuesUpdated;
            }
            set
            {
                _valuesUpdated = value;
            }
        }

        internal Color2 TextColor
        {
            get { return _textColor;}
        }
                
      
        internal override void AddNode(int attrCode, AttributeSource oxmla)
        {
            switch (attrCode)
            {
                case VerticalAlignAttributeCode:
                    // The cast relies on the code matching the attribute type; a mismatch throws
                    // InvalidCastException.
                    AlignAttribute wab = (AlignAttribute)oxmla;
                    _verticalAlignType = wab.AlignValue.Type;
                    _verticalAlignValue = wab.AlignValue.Length;
                    break;

                case FontColorAttributeCode:
                    ColorAttribute xclrr = (ColorAttribute)oxmla;
                    // A null Value leaves the current color unchanged.
                    if (xclrr.Value != null)
                    {
                        string tmp_val = xclrr.Value.Color;

                        //OoXml format for color is sometimes rgb(xx,yy,zz).
                        //However, BelleTor requires rgb(x,y,z) where x, y, z is between [0,1]
                        if (tmp_val.StartsWith("rgb"))
                        {
                            // Takes the text between the first '(' and the final character, so it
                            // assumes the string ends with ')'; "rgb(255, 128, 0)" yields ["255",
                            // " 128", " 0"].
                            string[] rgb_parts = tmp_val.Substring(tmp_val.IndexOf('(') + 1, tmp_val.Length - (tmp_val.IndexOf('(') + 1) - 1).Split(',');

                            float[] float_parts = new float[rgb_parts.Length];
                            for (int index = 0; index < rgb_parts.Length; index++)
                            {
                                // Invariant culture keeps '.' as the decimal separator on any
                                // locale; 255 becomes 1, 128 becomes about 0.50196 and 0 stays 0.
                                float_parts[index] = float.Parse(rgb_parts[index].Trim(), CultureInfo.InvariantCulture) / 255;
                            }
                            // Only the first three parts are used, and fewer than three throws;
                            // the example becomes "rgb(1,0.5019608,0)".
                            string rgb = "rgb(" + float_parts[0].ToString(CultureInfo.InvariantCulture) + "," + float_parts[1].ToString(CultureInfo.InvariantCulture) + "," + float_parts[2].ToString(CultureInfo.InvariantCulture) + ")";

                            _textColor = Color2.ParseColor(rgb);
                        }
                        else
                        {
                            // Non-rgb values such as color names are passed to the parser
                            // unchanged.
                            _textColor = Color2.ParseColor(tmp_val);
                        }
                    }
                    break;
            }
        }

        internal override StyleBase Clone()
        {
            // Copies the alt text, font reference, alignment and update flag onto a freshly
            // constructed element.
            ImageElement newimg = new ImageElement();
            newimg.Alt = this.Alt;
            newimg.AltTextFont = this.AltTextFont;
            newimg.VerticalAlignType = this.VerticalAlignType;
            newimg.VerticalAlignValue = this.VerticalAlignValue;
            newimg.ValuesUpdated = this.ValuesUpdated;
            return newimg;
        }

       
    }
}
