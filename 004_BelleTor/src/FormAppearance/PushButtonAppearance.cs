/*
 * Builds a push button's appearance stream for the normal, pressed or rollover state chosen at
 * construction. Each state paints the background and border, then calls MeasureLabelAndImage. That
 * call stores the label size, font size, image size and leftover space in fields that DrawImage
 * and DrawLabel read afterwards, so measuring must come before drawing. Placement follows the
 * button's LabelImageLayout: label alone, image alone, overlaid, or label and image stacked or
 * side by side. An image appears only if ImageData was set before DrawByState runs.
 */
using System;
using Core.BelleTor.IO;

namespace FormAppearance
{
    internal class PushButtonAppearance : ContentCanvas
    {
        /// <summary>
        /// One of ButtonNormal, ButtonDown or ButtonRollover; any other value makes DrawByState
        /// draw nothing.
        /// </summary>
        private RichText.CheckStyle state;
        private BelleTor.Forms.WidgetFieldBase pushButton;
        private Graphics.BelleTor.Imaging.ImageData2 imageData;
        /// <summary>
        /// The size and spacing fields below are written during measurement and read during
        /// drawing; they persist on the instance between calls, so a field not updated by a later
        /// measurement keeps its earlier value.
        /// </summary>
        private float imageHeight;
        private float imageWidth;
        private float labelHeight;
        private float labelWidth;
        /// <summary>
        /// Starts from the field's FontSize. When that is 0, the first auto-size result is stored
        /// here and reused by later measurements and by DrawLabel.
        /// </summary>
        private float fontSize;
        /// <summary>
        /// Room left over once the image (and, in stacked layouts, the label) is placed; DrawImage
        /// multiplies it by the adjustment factor to position the image.
        /// </summary>
        private float verticalSpace;
        private float horizontalSpace;

        internal PushButtonAppearance(BelleTor.Forms.WidgetFieldBase button, float width, float height, RichText.CheckStyle state, Core.BelleTor.IO.PdfWriter writer, App.Pdf.Writing.ChunkedBufferWriter buffer)
            : base(button, width, height, writer, buffer)
        {
            this.pushButton = button;
            this.state = state;
            this.fontSize = this.pushButton.FontSize;
        }

        public void DrawByState()
        {
            if (base.FormField is BelleTor.Forms.WidgetFieldBase)
            {
                if (this.state == RichText.CheckStyle.ButtonNormal)
                {
                    this.DrawNormal();
                    return;
                }
                if (this.state == RichText.CheckStyle.ButtonDown)
                {
                    this.DrawDown();
                    return;
                }
                if (this.state == RichText.CheckStyle.ButtonRollover)
                {
                    this.DrawRollover();
                }
            }
        }
        internal Graphics.BelleTor.Imaging.ImageData2 ImageData
        {
            set
            {
                this.imageData = value;
            }
        }

        /// <summary>
        /// The image is skipped for LabelOnly and the label for ImageOnly. A null label is measured
        /// as null, so only the image is sized.
        /// </summary>
        private void DrawNormal()
        {
            this.DrawBackgroundAndBorder();
            if (this.pushButton.Label != null)
            {
                this.MeasureLabelAndImage(this.pushButton.Label.ToCharArray(), this.imageData);
            }
            else
            {
                this.MeasureLabelAndImage(null, this.imageData);
            }
            if (this.imageData != null && this.pushButton.LabelImageLayout != BelleTor.PageElements.Forms.ButtonLayout.LabelOnly)
            {
                this.DrawImage();
            }
            if (this.pushButton.Label != null && this.pushButton.LabelImageLayout != BelleTor.PageElements.Forms.ButtonLayout.ImageOnly)
            {
                this.DrawLabel(this.pushButton.Label.ToCharArray());
            }
        }

        private void DrawImage()
        {
            // A border width of 0 is treated as 1 when placing the image.
            float border = (float)((base.BorderWidth == 0) ? 1 : base.BorderWidth);
            float scaledWidth = 0f;
            float scaledHeight = 0f;
            float x = 0f;
            float y = 0f;
            // Without FitToBounds the image starts one border in, and the layout switch adds
            // another border, so it sits two borders from the edge. With FitToBounds it sits one
            // border in.
            if (!this.pushButton.ImageAppearance.FitToBounds)
            {
                x = border;
                y = border;
            }
            this.GetScaledSize(this.imageWidth, this.imageHeight, out scaledWidth, out scaledHeight, this.imageData);
            float verticalOffset = 0f;
            float horizontalOffset = 0f;
            // The offsets distribute the leftover space by the adjustment factors:
            // VerticalAdjustment 0.5 with verticalSpace 16 lifts the image by 8. When the space is
            // zero, the offset stays 0.
            if (this.verticalSpace != 0f)
            {
                verticalOffset = this.pushButton.ImageAppearance.VerticalAdjustment * this.verticalSpace;
            }
            if (this.horizontalSpace != 0f)
            {
                horizontalOffset = this.pushButton.ImageAppearance.HorizontalAdjustment * this.horizontalSpace;
            }
            // Only LabelBottomImageTop and LabelLeftImageRight move the image past the label, up
            // by labelHeight or right by labelWidth. LabelOnly adds neither border nor offset.
            switch (this.pushButton.LabelImageLayout)
            {
                case BelleTor.PageElements.Forms.ButtonLayout.ImageOnly:
                    x += border + horizontalOffset;
                    y += border + verticalOffset;
                    break;
                case BelleTor.PageElements.Forms.ButtonLayout.LabelTopImageBottom:
                    x += border + horizontalOffset;
                    y += border + verticalOffset;
                    break;
                case BelleTor.PageElements.Forms.ButtonLayout.LabelBottomImageTop:
                    x += border + horizontalOffset;
                    y += border + this.labelHeight + verticalOffset;
                    break;
                case BelleTor.PageElements.Forms.ButtonLayout.LabelRightImageLeft:
                    x += border + horizontalOffset;
                    y += border + verticalOffset;
                    break;
                case BelleTor.PageElements.Forms.ButtonLayout.LabelLeftImageRight:
                    x += border + this.labelWidth + horizontalOffset;
                    y += border + verticalOffset;
                    break;
                case BelleTor.PageElements.Forms.ButtonLayout.OverlayImage:
                    x += border + horizontalOffset;
                    y += border + verticalOffset;
                    break;
            }
            // The image is drawn at the imageWidth × imageHeight computed by ComputeImageSize.
            this.imageData.Draw(this, x, y, this.imageWidth, this.imageHeight);
        }

        private void GetScaledSize(float width, float height, out float scaledWidth, out float scaledHeight, Graphics.BelleTor.Imaging.ImageData2 image)
        {
            float widthRatio = width / image.ScaleX / image.Width;
            float heightRatio = height / image.ScaleY / image.Height;
            if (widthRatio > heightRatio)
            {
                scaledWidth = image.ScaleX * heightRatio;
                scaledHeight = image.ScaleY * heightRatio;
                return;
            }
            scaledWidth = image.ScaleX * widthRatio;
            scaledHeight = image.ScaleY * widthRatio;
        }

        private void DrawDown()
        {
            // The border width falls back to 1. In this state the border is stroked only when a
            // border style exists, and a missing background is replaced by a fixed gray fill.
            float border = (float)((this.pushButton.BorderStyle != null) ? this.pushButton.BorderStyle.BorderWidth : 1);
            if (this.pushButton.BackgroundColor != null)
            {
                this.pushButton.BackgroundColor.DrawFill(this);
            }
            else
            {
                this.Write_g_(new Graphics.BelleTor.GrayColor(1f));
            }
            this.Write_re(0f, 0f, this.FieldWidth, this.FieldHeight);
            this.Write_f();
            if (this.pushButton.BorderColor != null)
            {
                this.pushButton.BorderColor.DrawStroke(this);
            }
            if (this.pushButton.BorderStyle != null)
            {
                this.ApplyBorderStyle(this.pushButton.BorderStyle);
                if (this.pushButton.BorderStyle.Type == 85)
                {
                    this.Write_s_();
                }
                else
                {
                    this.Write_re(border / 2f, border - border / 2f, this.FieldWidth - border, this.FieldHeight - border);
                    this.Write_s_();
                }
            }
            // Clips to the inner rectangle; the following Write_cm(1f, -1f) applies to both the
            // image and the label drawn after it.
            this.Write_q_();
            this.Write_re(border, border, this.FieldWidth - border * 2f, this.FieldHeight - border * 2f);
            this.Write_W();
            this.Write_n();
            this.Write_cm(1f, -1f);
            // A null Label is passed through as null, so only the image is measured.
            this.MeasureLabelAndImage(this.pushButton.Label != null ? this.pushButton.Label.ToCharArray() : null, this.imageData);
            if (this.imageData != null)
            {
                this.DrawImage();
            }
            // The cast throws InvalidCastException if Behavior is not that appearance type.
            // DownLabel takes precedence and falls back to Label when null; for ImageOnly no label
            // is drawn.
            string text = ((BelleTor.PageElements.Forms.PushButtonAppearance)this.pushButton.Behavior).DownLabel;
            if (this.pushButton.LabelImageLayout != BelleTor.PageElements.Forms.ButtonLayout.ImageOnly)
            {
                if (text != null)
                {
                    this.DrawLabel(text.ToCharArray());
                    return;
                }
                if (this.pushButton.Label != null)
                {
                    this.DrawLabel(this.pushButton.Label.ToCharArray());
                }
            }
        }

        private void DrawRollover()
        {
            this.DrawBackgroundAndBorder();
            // Rollover uses only RolloverLabel. When it is null the button shows the image alone,
            // with no fallback to Label.
            string text = ((BelleTor.PageElements.Forms.PushButtonAppearance)this.pushButton.Behavior).RolloverLabel;
            this.MeasureLabelAndImage(text != null ? text.ToCharArray() : null, this.imageData);
            if (this.imageData != null)
            {
                this.DrawImage();
            }
            if (text != null && this.pushButton.LabelImageLayout != BelleTor.PageElements.Forms.ButtonLayout.ImageOnly)
            {
                this.DrawLabel(text.ToCharArray());
            }
        }

        private void DrawBackgroundAndBorder()
        {
            // The fill and border follow the same tests as the field's colours and style, with no
            // fallback fill. The q/re/W/n group is closed at once by Q, so no clip remains in
            // effect for the drawing that follows.
            float border = (float)((this.pushButton.BorderStyle != null) ? this.pushButton.BorderStyle.BorderWidth : 1);
            if (base.FormField.BackgroundColor != null)
            {
                base.FormField.BackgroundColor.DrawFill(this);
                this.Write_re(0f, 0f, this.FieldWidth, this.FieldHeight);
                this.Write_f();
            }
            if (base.FormField.BorderColor != null)
            {
                base.FormField.BorderColor.DrawStroke(this);
            }
            if (base.FormField.BorderStyle != null)
            {
                base.ApplyBorderStyle(base.FormField.BorderStyle);
                if (base.FormField.BorderStyle.Type == 85)
                {
                    this.Write_s_();
                }
                else
                {
                    this.Write_re(border / 2f, border - border / 2f, this.FieldWidth - border, this.FieldHeight - border);
                    this.Write_s_();
                }
            }
            this.Write_q_();
            this.Write_re(border, border, this.FieldWidth - border * 2f, this.FieldHeight - border * 2f);
            this.Write_W();
            this.Write_n();
            this.Write_Q();
        }

        private void MeasureLabelAndImage(char[] label, Graphics.BelleTor.Imaging.ImageData2 image)
        {
            Graphics.BelleTor.PdfFont font = this.pushButton.Font;
            float naturalWidth = 0f;
            float naturalHeight = 0f;
            float availableHeight = 0f;
            float availableWidth = 0f;
            float border = (float)((base.BorderWidth == 0) ? 1 : base.BorderWidth);
            // The natural image size converts pixels to points at 72 per inch, so 144 px at 96 dpi
            // becomes 108 pt.
            if (image != null)
            {
                naturalWidth = image.Width / image.HorizontalDpi * 72f;
                naturalHeight = image.Height / image.VerticalDpi * 72f;
            }
            // Each layout sizes the label first and then gives the image the remaining space. Auto
            // font size is fitted to the inner field, or to 35% of its width in side-by-side
            // layouts.
            switch (this.pushButton.LabelImageLayout)
            {
                // LabelOnly never calls ComputeImageSize, so the image size and spacing fields
                // keep whatever values they already held.
                case BelleTor.PageElements.Forms.ButtonLayout.LabelOnly:
                    if (label != null && label.Length != 0)
                    {
                        if (this.fontSize != 0f)
                        {
                            this.labelHeight = font.GetDefaultLeading(this.fontSize);
                            this.labelWidth = font.GetTextWidth(label, this.fontSize);
                        }
                        else
                        {
                            this.fontSize = this.GetAutoFontSize(label, font, this.FieldWidth - border * 2f, this.FieldHeight - border * 2f);
                            this.labelHeight = font.GetDefaultLeading(this.fontSize);
                            this.labelWidth = font.GetTextWidth(label, this.fontSize);
                        }
                    }
                    break;
                case BelleTor.PageElements.Forms.ButtonLayout.ImageOnly:
                    {
                        if (image != null)
                        {
                            availableHeight = this.FieldHeight - border * 2f;
                            availableWidth = this.FieldWidth - border * 2f;
                            this.ComputeImageSize(availableWidth, availableHeight, naturalWidth, naturalHeight, border);
                        }
                        break;
                    }
                case BelleTor.PageElements.Forms.ButtonLayout.OverlayImage:
                    {
                        if (label != null && label.Length != 0)
                        {
                            if (this.fontSize != 0f)
                            {
                                this.labelHeight = font.GetDefaultLeading(this.fontSize);
                                this.labelWidth = font.GetTextWidth(label, this.fontSize);
                            }
                            else
                            {
                                this.fontSize = this.GetAutoFontSize(label, font, this.FieldWidth - border * 2f, this.FieldHeight - border * 2f);
                                this.labelHeight = font.GetDefaultLeading(this.fontSize);
                                this.labelWidth = font.GetTextWidth(label, this.fontSize);
                            }
                        }
                        if (image != null)
                        {
                            availableHeight = this.FieldHeight - border * 2f;
                            availableWidth = this.FieldWidth - border * 2f;
                            this.ComputeImageSize(availableWidth, availableHeight, naturalWidth, naturalHeight, border);
                        }
                        break;
                    }
                case BelleTor.PageElements.Forms.ButtonLayout.LabelTopImageBottom:
                case BelleTor.PageElements.Forms.ButtonLayout.LabelBottomImageTop:
                    {
                        if (label != null && label.Length != 0)
                        {
                            if (this.fontSize != 0f)
                            {
                                this.labelHeight = font.GetDefaultLeading(this.fontSize);
                                this.labelWidth = font.GetTextWidth(label, this.fontSize);
                            }
                            else
                            {
                                this.fontSize = this.GetAutoFontSize(label, font, this.FieldWidth - border * 2f, this.FieldHeight - border * 2f);
                                this.labelHeight = font.GetDefaultLeading(this.fontSize);
                                this.labelWidth = font.GetTextWidth(label, this.fontSize);
                            }
                        }
                        // The image gets the inner height minus one label line: field height 60,
                        // border 1 and leading 14 leave 60−2−14 = 44.
                        availableHeight = this.FieldHeight - border * 2f - this.labelHeight;
                        availableWidth = this.FieldWidth - border * 2f;
                        if (image != null)
                        {
                            this.ComputeImageSize(availableWidth, availableHeight, naturalWidth, naturalHeight, border);
                        }
                        break;
                    }
                case BelleTor.PageElements.Forms.ButtonLayout.LabelRightImageLeft:
                case BelleTor.PageElements.Forms.ButtonLayout.LabelLeftImageRight:
                    {
                        if (label != null && label.Length != 0)
                        {
                            if (this.fontSize != 0f)
                            {
                                this.labelHeight = font.GetDefaultLeading(this.fontSize);
                                this.labelWidth = font.GetTextWidth(label, this.fontSize);
                            }
                            else
                            {
                                // With field width 100 and border 1, the auto-sized label must fit
                                // within 98 × 0.35 = 34.3 points of width.
                                this.fontSize = this.GetAutoFontSize(label, font, (this.FieldWidth - border * 2f) * 0.35f, this.FieldHeight - border * 2f);
                                this.labelHeight = font.GetDefaultLeading(this.fontSize);
                                this.labelWidth = font.GetTextWidth(label, this.fontSize);
                            }
                        }
                        availableHeight = this.FieldHeight - border * 2f;
                        // The image gets the inner width minus the label's measured width.
                        availableWidth = this.FieldWidth - border * 2f - this.labelWidth;
                        if (image != null)
                        {
                            this.ComputeImageSize(availableWidth, availableHeight, naturalWidth, naturalHeight, border);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        private void ComputeImageSize(float availableWidth, float availableHeight, float naturalWidth, float naturalHeight, float border)
        {
            bool tooLarge = false;
            bool tooSmall = false;
            // Without FitToBounds, two more border widths come off each side of the available
            // area, matching the extra border offset that DrawImage applies.
            if (!this.pushButton.ImageAppearance.FitToBounds)
            {
                availableHeight -= border * 2f;
                availableWidth -= border * 2f;
            }
            // tooLarge is set when either side exceeds the room, and tooSmall only when both sides
            // are strictly smaller. If one side equals the room and the other is smaller, neither
            // flag is set.
            if (naturalWidth > availableWidth || naturalHeight > availableHeight)
            {
                tooLarge = true;
            }
            if (naturalWidth < availableWidth && naturalHeight < availableHeight)
            {
                tooSmall = true;
            }
            switch (this.pushButton.ImageAppearance.ScaleOptions)
            {
                // Proportional scaling here adds or subtracts the same amount on both sides and
                // pins the narrower available side. With 80×40 available and a 100×60 image, the
                // image is too large and width is not below height, so the result is height 40 and
                // width 100−20 = 80. If neither flag is set, imageWidth and imageHeight keep their
                // earlier values.
                case BelleTor.PageElements.Forms.ImageScaleOptions.Always:
                    if (this.pushButton.ImageAppearance.ScaleProportionally)
                    {
                        float heightDiff = 0f;
                        float widthDiff = 0f;
                        if (tooLarge)
                        {
                            heightDiff = naturalHeight - availableHeight;
                            widthDiff = naturalWidth - availableWidth;
                            if (availableWidth < availableHeight)
                            {
                                this.imageHeight = naturalHeight - widthDiff;
                                this.imageWidth = availableWidth;
                            }
                            else
                            {
                                this.imageHeight = availableHeight;
                                this.imageWidth = naturalWidth - heightDiff;
                            }
                        }
                        else if (tooSmall)
                        {
                            heightDiff = availableHeight - naturalHeight;
                            widthDiff = availableWidth - naturalWidth;
                            if (availableWidth < availableHeight)
                            {
                                this.imageHeight = naturalHeight + widthDiff;
                                this.imageWidth = availableWidth;
                            }
                            else
                            {
                                this.imageHeight = availableHeight;
                                this.imageWidth = naturalWidth + heightDiff;
                            }
                        }
                    }
                    else
                    {
                        // Non-proportional Always stretches the image to the full available area.
                        this.imageHeight = availableHeight;
                        this.imageWidth = availableWidth;
                    }
                    break;
                // ShrinkToFit changes only oversized images; any other image keeps its natural
                // size.
                case BelleTor.PageElements.Forms.ImageScaleOptions.ShrinkToFit:
                    if (tooLarge)
                    {
                        if (this.pushButton.ImageAppearance.ScaleProportionally)
                        {
                            float heightExcess = 0f;
                            float widthExcess = 0f;
                            heightExcess = naturalHeight - availableHeight;
                            widthExcess = naturalWidth - availableWidth;
                            if (availableWidth < availableHeight)
                            {
                                this.imageHeight = naturalHeight - widthExcess;
                                this.imageWidth = availableWidth;
                            }
                            else
                            {
                                this.imageHeight = availableHeight;
                                this.imageWidth = naturalWidth - heightExcess;
                            }
                        }
                        else
                        {
                            this.imageHeight = availableHeight;
                            this.imageWidth = availableWidth;
                        }
                    }
                    else
                    {
                        this.imageHeight = naturalHeight;
                        this.imageWidth = naturalWidth;
                    }
                    break;
                // ExpandToFit changes only images smaller on both sides. With 50×80 available and
                // a 30×40 image, width is below height, so the result is width 50 and height 40+20
                // = 60.
                case BelleTor.PageElements.Forms.ImageScaleOptions.ExpandToFit:
                    if (tooSmall)
                    {
                        if (this.pushButton.ImageAppearance.ScaleProportionally)
                        {
                            float heightGap = availableHeight - naturalHeight;
                            float widthGap = availableWidth - naturalWidth;
                            if (availableWidth < availableHeight)
                            {
                                this.imageHeight = naturalHeight + widthGap;
                                this.imageWidth = availableWidth;
                            }
                            else
                            {
                                this.imageHeight = availableHeight;
                                this.imageWidth = naturalWidth + heightGap;
                            }
                        }
                        else
                        {
                            this.imageHeight = availableHeight;
                            this.imageWidth = availableWidth;
                        }
                    }
                    else
                    {
                        this.imageHeight = naturalHeight;
                        this.imageWidth = naturalWidth;
                    }
                    break;
                // Never always uses the natural size.
                case BelleTor.PageElements.Forms.ImageScaleOptions.Never:
                    this.imageHeight = naturalHeight;
                    this.imageWidth = naturalWidth;
                    break;
                // An unlisted scale option leaves the image size unchanged from earlier calls.
                default:
                    break;
            }
            // verticalSpace is the height left over: four border widths come off without
            // FitToBounds and two with it. Height 50, border 1, no FitToBounds, a 30-high image
            // and no label give 50−4−30 = 16.
            if (this.pushButton.LabelImageLayout == BelleTor.PageElements.Forms.ButtonLayout.LabelBottomImageTop || this.pushButton.LabelImageLayout == BelleTor.PageElements.Forms.ButtonLayout.LabelTopImageBottom)
            {
                if (!this.pushButton.ImageAppearance.FitToBounds)
                {
                    this.verticalSpace = this.FieldHeight - base.BorderWidth * 4 - this.imageHeight - this.labelHeight;
                }
                else
                {
                    this.verticalSpace = this.FieldHeight - base.BorderWidth * 2 - this.imageHeight - this.labelHeight;
                }
            }
            else if (!this.pushButton.ImageAppearance.FitToBounds)
            {
                this.verticalSpace = this.FieldHeight - base.BorderWidth * 4 - this.imageHeight;
            }
            else
            {
                this.verticalSpace = this.FieldHeight - base.BorderWidth * 2 - this.imageHeight;
            }
            // horizontalSpace is computed the same way, subtracting labelWidth only in
            // side-by-side layouts. The last branch uses the border value in which 0 was raised to
            // 1.
            if (this.pushButton.LabelImageLayout == BelleTor.PageElements.Forms.ButtonLayout.LabelLeftImageRight || this.pushButton.LabelImageLayout == BelleTor.PageElements.Forms.ButtonLayout.LabelRightImageLeft)
            {
                if (!this.pushButton.ImageAppearance.FitToBounds)
                {
                    this.horizontalSpace = this.FieldWidth - base.BorderWidth * 4 - this.imageWidth - this.labelWidth;
                    return;
                }
                this.horizontalSpace = this.FieldWidth - base.BorderWidth * 2 - this.imageWidth - this.labelWidth;
                return;
            }
            else
            {
                if (!this.pushButton.ImageAppearance.FitToBounds)
                {
                    this.horizontalSpace = this.FieldWidth - border * 4f - this.imageWidth;
                    return;
                }
                this.horizontalSpace = this.FieldWidth - border * 2f - this.imageWidth;
                return;
            }
        }

        private void DrawLabel(char[] label)
        {
            float border = (float)((base.BorderWidth == 0) ? 1 : base.BorderWidth);
            float x = 0f;
            float y = 0f;
            float width = this.FieldWidth;
            Graphics.BelleTor.PdfFont font = this.pushButton.Font;
            this.TextMode = true;
            this.Font = font;
            switch (this.pushButton.LabelImageLayout)
            {
                // LabelOnly centres the label horizontally. Vertically, y is half of the field
                // height minus 4, plus the font's descender at this size; a 24-high field with a
                // descender of -2 gives 10 − 2 = 8.
                case BelleTor.PageElements.Forms.ButtonLayout.LabelOnly:
                    {
                        float innerHeight = this.FieldHeight - 4f;
                        x = width / 2f - this.labelWidth / 2f;
                        y = innerHeight / 2f + font.GetDescender(this.fontSize);
                        break;
                    }
                // Label at the top: the baseline sits one border plus the font's baseline offset
                // below the top edge.
                case BelleTor.PageElements.Forms.ButtonLayout.LabelTopImageBottom:
                    x = width / 2f - this.labelWidth / 2f;
                    y = this.FieldHeight - font.GetBaseLine(this.fontSize, font.GetDefaultLeading(this.fontSize)) - border;
                    break;
                // Label at the bottom: the text starts one border above the bottom edge, minus the
                // descender.
                case BelleTor.PageElements.Forms.ButtonLayout.LabelBottomImageTop:
                    x = width / 2f - this.labelWidth / 2f;
                    y = border - font.GetDescender(this.fontSize);
                    break;
                // A label on the right sits flush to the right edge with a half-border gap; a
                // label on the left starts one border in.
                case BelleTor.PageElements.Forms.ButtonLayout.LabelRightImageLeft:
                    x = width - this.labelWidth - border / 2f;
                    y = this.FieldHeight / 2f + font.GetDescender(this.fontSize);
                    break;
                case BelleTor.PageElements.Forms.ButtonLayout.LabelLeftImageRight:
                    x = border;
                    y = this.FieldHeight / 2f + font.GetDescender(this.fontSize);
                    break;
                case BelleTor.PageElements.Forms.ButtonLayout.OverlayImage:
                    x = width / 2f - this.labelWidth / 2f;
                    y = this.FieldHeight / 2f + font.GetDescender(this.fontSize);
                    break;
            }
            // The text colour is set after Tf, inside BT/ET. x and y come from the layout switch,
            // which leaves both at 0 for any unlisted layout.
            this.Write_BT();
            this.Write_Tf(font, this.fontSize);
            this.pushButton.TextColor.DrawFill(this);
            this.Write_Td_(x, y);
            this.WriteTextChars(label);
            this.Write_ET();
        }

        private float GetAutoFontSize(char[] text, Graphics.BelleTor.PdfFont font, float maxWidth, float maxHeight)
        {
            // Searches upward from size 1 in steps of 5. When a size no longer fits, it steps back
            // and halves the step, and it stops once a failing step is 0.01 or less. It therefore
            // returns the last size that fitted, below the 1600 limit.
            bool searching = true;
            float size = 1f;
            float step = 5f;
            float leading = 0f;
            // Border types 66 and 73 take two more border widths off each limit.
            if (this.pushButton.BorderStyle != null && (this.pushButton.BorderStyle.Type == 66 || this.pushButton.BorderStyle.Type == 73))
            {
                float border = (float)((base.BorderWidth == 0) ? 1 : base.BorderWidth);
                maxWidth -= border * 2f;
                maxHeight -= border * 2f;
            }
            // The height limit is cut to 75%, except for CJK TrueType fonts and FontAccessor
            // fonts.
            if (!(font is Core.BelleTor.Text.TrueTypeFont) || !((Core.BelleTor.Text.TrueTypeFont)font).OutLineData.OS2Table.CjkFont)
            {
                if (!(font is FormMerging.FontAccessor))
                {
                    maxHeight *= 0.75f;
                }
            }
            // If sizes up to 13 fit, the search runs 1, 6, 11, 16 (fails), back to 11 with step
            // 2.5, 13.5 (fails), back to 11 with step 1.25, 12.25, 13.5 (fails), and so on,
            // closing in below 13.
            while (searching && size < 1600f)
            {
                float textWidth = font.GetTextWidth(text, size);
                leading = font.GetDefaultLeading(size);
                if (textWidth < maxWidth && leading < maxHeight)
                {
                    size += step;
                }
                else
                {
                    if (step <= 0.01f)
                    {
                        size -= step;
                        searching = false;
                    }
                    else
                    {
                        size -= step;
                        step /= 2f;
                    }
                }
            }
            // The result is never below 4, so text can extend past very small fields.
            if (size < 4f)
            {
                size = 4f;
            }
            return size;
        }
    }
}
