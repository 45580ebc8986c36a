/*
 * Holds the background of a box (color, image URL, repeat, attachment and position), filled from
 * an array of hashed CSS entries by ApplyCssProperties and painted by DrawBackground.
 * ApplyCssProperties walks the entries in order, so a later entry that applies overwrites an
 * earlier one. A non-inherited entry with hash 0 ends the walk. Colors given as rgb(...) are
 * rescaled to the 0 to 1 range before Color2.ParseColor sees them. Hex colors are first padded to
 * seven characters by NormalizeHexColor. DrawBackground fills only the color, and the copy
 * constructor backs Clone.
 */
using System;
using System.Globalization;
using System.Text;

namespace Layout
{
    internal class BackgroundStyle
    {
        private Graphics.BelleTor.Color2 color;
        private string imageUrl;
        private App.Html.Styling.BackgroundRepeatKind repeat;
        private App.Html.Styling.BackgroundAttachmentKind attachment;
        /// <summary>
        /// The position type starts as LeftTop, while the position value itself starts as Specified
        /// at 0 percent on both axes; only a background-position entry changes the type, the value
        /// and both offsets together.
        /// </summary>
        private App.Html.Styling.BackgroundPositionKind positionType = App.Html.Styling.BackgroundPositionKind.LeftTop;
        private App.Html.Styling.BackgroundPositionValue position = new App.Html.Styling.BackgroundPositionValue(App.Html.Styling.BackgroundPositionKind.Specified, Units.Length2.Convert(0.0f), App.Html.Styling.LengthUnit.Percent, Units.Length2.Convert(0.0f), App.Html.Styling.LengthUnit.Percent);

        private Units.Length2 offsetX;
        private Units.Length2 offsetY;

        /// <summary>
        /// Set only after a background-color entry has been turned into a color; a failed rgb parse
        /// leaves it as it was.
        /// </summary>
        private bool colorApplied; // ColorApplied
        /// <summary>
        /// Set to true by any background-image entry, including one whose value is none; it has no
        /// setter, so only ApplyCssProperties or the copy constructor change it.
        /// </summary>
        private bool isOwnStyle; // IsOwnStyle
        private bool defaultColorAttribute; // DefaultColorAttribute

        internal BackgroundStyle()
        {
        }

        /// <summary>
        /// Copies each field of bgi one by one; Clone relies on this constructor.
        /// </summary>
        internal BackgroundStyle(BackgroundStyle bgi)
        {
            this.color = bgi.color;
            this.imageUrl = bgi.ImageUrl;
            this.repeat = bgi.Repeat;
            this.attachment = bgi.Attachment;
            this.positionType = bgi.PositionType;

            this.offsetX = bgi.OffsetX;
            this.offsetY = bgi.OffsetY;

            this.position = bgi.Position;

            this.colorApplied = bgi.ColorApplied;
            this.isOwnStyle = bgi.IsOwnStyle;
            this.defaultColorAttribute = bgi.DefaultColorAttribute;
        }

        internal Graphics.BelleTor.Color2 Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        internal bool ColorApplied
        {
            get { return this.colorApplied; }
            set { this.colorApplied = value; }
        }

        internal bool DefaultColorAttribute
        {
            get { return this.defaultColorAttribute; }
            set { this.defaultColorAttribute = value; }
        }

        internal bool IsOwnStyle
        {
            get { return this.isOwnStyle; }
        }

        internal string ImageUrl
        {
            get { return this.imageUrl; }
        }

        internal App.Html.Styling.BackgroundRepeatKind Repeat
        {
            get { return this.repeat; }
        }

        internal App.Html.Styling.BackgroundAttachmentKind Attachment
        {
            get { return this.attachment; }
        }

        internal App.Html.Styling.BackgroundPositionKind PositionType
        {
            get { return this.positionType; }
            set { this.positionType = value; }
        }

        internal App.Html.Styling.BackgroundPositionValue Position
        {
            get { return this.position; }
        }

        internal Units.Length2 OffsetX
        {
            get { return this.offsetX; }
            set { this.offsetX = value; }
        }

        internal Units.Length2 OffsetY
        {
            get { return this.offsetY; }
            set { this.offsetY = value; }
        }

        /// <summary>
        /// Pads short '#' colors to the seven-character '#rrggbb' form. Strings that are empty, do
        /// not start with '#', or are already seven characters come back unchanged, and longer ones
        /// are cut to seven characters first.
        /// </summary>
        private string NormalizeHexColor(string hexaColor)
        {
            if (hexaColor.Length > 0 && hexaColor.Length != 7 && hexaColor[0] == '#')
            {
                char[] resultChars = new char[7];
                int i = 0;

                resultChars[0] = hexaColor[0];
                i++;

                // Consider only first 6 characters
                if (hexaColor.Length > 7)
                {
                    hexaColor = hexaColor.Substring(0, 7);
                }

                int hexaColorLength = hexaColor.Length;

                switch (hexaColorLength)
                {
                    // Three digits are doubled: the loop writes hexaColor[i] into each slot and
                    // advances i only after even slots, so '#abc' becomes '#aabbcc'.
                    case 4:
                        for (int j = 1; j < resultChars.Length; j++)
                        {
                            if (j % 2 == 0)
                            {
                                resultChars[j] = hexaColor[i];
                                i++;
                            }
                            else
                            {
                                resultChars[j] = hexaColor[i];
                            }
                        }
                        break;

                    // Four digits are kept and two zeros appended: '#abcd' becomes '#abcd00'.
                    case 5:
                        for (int j = 1; j < resultChars.Length; j++)
                        {
                            if (j > 4)
                            {
                                resultChars[j] = '0';
                            }
                            else
                            {
                                resultChars[j] = hexaColor[j];
                            }
                        }
                        break;

                    // Five digits are kept and one zero appended: '#abcde' becomes '#abcde0'.
                    case 6:
                        for (int j = 1; j < resultChars.Length; j++)
                        {
                            if (j > 5)
                            {
                                resultChars[j] = '0';
                            }
                            else
                            {
                                resultChars[j] = hexaColor[j];
                            }
                        }
                        break;

                    // Reached only after a longer string was truncated, since a seven-character
                    // input skips the whole block.
                    case 7:
                        for (int j = 1; j < resultChars.Length; j++)
                        {
                            resultChars[j] = hexaColor[j];
                        }
                        break;
                }

                hexaColor = new string(resultChars);
            }
            return hexaColor;
        }

        internal void ApplyCssProperties(App.Html.Styling.HashedStyleEntry<App.Html.Styling.BackgroundValueBase>[] acssArray)
        {
            // The index also serves as the exit signal: case 0 can set i to the array length to
            // stop the loop.
            for (int i = 0; i < acssArray.Length; i++)
            {
                switch (acssArray[i].HashName)
                {
                    case 510035525: // background-color
                        string color = acssArray[i].PropertyValue.CssBackgroundColor.BackgroundColor;

                        if (color != null)
                        {
                            if (color.StartsWith("rgb"))
                            {
                                // Takes the text between the first '(' and the last character,
                                // which is taken to be the ')', and splits it on commas: 'rgb(255,
                                // 0, 50%)' yields '255', ' 0' and ' 50%'.
                                string[] rgbStr = color.Substring(color.IndexOf('(') + 1, color.Length - (color.IndexOf('(') + 1) - 1).Split(',');
                                float[] rgb = new float[3];
                                bool parsed = true;

                                int rgbLength = rgbStr.Length;

                                // Components beyond the third are ignored; when there are fewer
                                // than three, the missing ones stay 0.
                                if (rgbStr.Length > 3)
                                {
                                    rgbLength = 3;
                                }

                                for (int j = 0; j < rgbLength; j++)
                                {
                                    if (rgbStr[j].Contains("%"))
                                    {
                                        int percentPos = rgbStr[j].IndexOf('%');
                                        string rgbSubStr = rgbStr[j].Substring(0, percentPos);
                                        if (float.TryParse(rgbSubStr.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out rgb[j]))
                                        {
                                            // p * 2.55 / 255 equals p / 100, so '50%' becomes 0.5.
                                            rgb[j] = rgb[j] * 2.55f / 255.0f;
                                        }
                                        else
                                        {
                                            parsed = false;
                                        }
                                    }
                                    else
                                    {
                                        if (float.TryParse(rgbStr[j].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out rgb[j]))
                                        {
                                            // Plain numbers are divided by 255, so 255 becomes 1
                                            // and 0 stays 0; the invariant culture keeps '.' as
                                            // the decimal separator.
                                            rgb[j] = rgb[j] / 255.0f;
                                        }
                                        else
                                        {
                                            parsed = false;
                                        }
                                    }
                                }

                                // This break leaves the switch, not the entry loop: the color and
                                // colorApplied stay untouched and the next entry is still
                                // processed.
                                if (!parsed)
                                {
                                    break;
                                }

                                // Rebuilds an rgb(...) string from the scaled fractions, for
                                // example 'rgb(1,0,0.5)', formatted with the invariant culture so
                                // ParseColor sees '.' decimals.
                                this.color = Graphics.BelleTor.Color2.ParseColor("rgb(" + rgb[0].ToString(CultureInfo.InvariantCulture) + "," + rgb[1].ToString(CultureInfo.InvariantCulture) + "," + rgb[2].ToString(CultureInfo.InvariantCulture) + ")");
                            }
                            else
                            {
                                this.color = Graphics.BelleTor.Color2.ParseColor(NormalizeHexColor(color));
                            }

                            this.colorApplied = true;
                        }
                        break;

                    case 137106767: // background-image
                        this.isOwnStyle = true;
                        this.imageUrl = acssArray[i].PropertyValue.CssBackgroundImage.Url;

                        // The keyword none is mapped to a null URL so that it reads the same as
                        // having no image.
                        if (this.imageUrl == "none")
                        {
                            this.imageUrl = null;
                        }

                        break;

                    case 19010090: // background-repeat
                        this.repeat = acssArray[i].PropertyValue.CssBackgroundRepeat.Repeat;
                        break;

                    case 808234079: // background-attachment
                        this.attachment = acssArray[i].PropertyValue.CssBackgroundAttachment.Attachment;
                        break;

                    case 440052479: // background-position
                        this.position = acssArray[i].PropertyValue.CssBackgroundPosition;
                        // The type and both offsets come from the same entry, which keeps them in
                        // step with Position.
                        this.positionType = this.position.CssBackgroundPosition.PositionType;
                        this.offsetX = this.position.X;
                        this.offsetY = this.position.Y;
                        break;

                    // A hash of 0 stops processing the remaining entries unless its value is null
                    // or marked inherited; setting i to Length makes the for condition fail once
                    // this break returns to the loop.
                    case 0:
                        if (acssArray[i].PropertyValue != null && !acssArray[i].PropertyValue.Inherited)
                        {
                            i = acssArray.Length;
                        }
                        break;

                    default:
                        // other then the above values do nuthing
                        break;
                }
            }
        }

        internal void DrawBackground(Core.BelleTor.IO.ContentCanvas paint, Units.Length2 tableWidth, Units.Length2 tableHeight, Units.Length2 cellWidth, Units.Length2 cellHeight)
        {
            // Nothing is drawn without a color, or when either cell dimension is zero or negative.
            if (this.color != null && Units.Length2.GreaterThan(cellWidth, Units.Length2.Zero) && Units.Length2.GreaterThan(cellHeight, Units.Length2.Zero))
            {
                paint.SetGraphicsMode();
                paint.SetFillColor(this.color);
                // The four lengths are converted to float and passed in the order tableWidth,
                // tableHeight, cellWidth, cellHeight; Write_f then fills the path in the fill
                // color just set.
                paint.Write_re((float)Units.Length2.Convert(tableWidth), (float)Units.Length2.Convert(tableHeight), (float)Units.Length2.Convert(cellWidth), (float)Units.Length2.Convert(cellHeight));
                paint.Write_f();
            }
        }

        internal BackgroundStyle Clone()
        {
            return new BackgroundStyle(this);
        }
    }
}
