/*
 * Paints the visible appearance of a signature field onto a content canvas. Draw resolves the
 * panel layout first, then writes a background fill and border, then the images of the full, left
 * and right panels, and last their texts, so each later step paints over the earlier ones. Sizes,
 * colours, panels and layout all come from the signature field held by the renderer, and the
 * signer certificate is handed to each panel when its text is built. Panel text without a fixed
 * font size is sized by a search that grows the font until the lines overflow.
 */
#pragma warning disable CS1591

#region Using Directives

using BelleTor.Forms;
using System.Security.Cryptography.X509Certificates;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using System.Text;
using Graphics.BelleTor.Imaging;



using Aspose = BelleTor.PageElements.Forms;

#endregion

namespace FormAppearance
{
    /// <summary>
    /// Canvas that turns one signature field's settings into content-stream operators; the base
    /// class receives the form field, the box size, the writer and the buffer.
    /// </summary>
    internal class SignatureRenderer : ContentCanvas
    {
        /// <summary>
        /// Source of the box size, colours, border, font, the three panels and the panel layout
        /// read by every drawing method.
        /// </summary>
        private BelleTor.PageElements.Forms.SignatureField signatureField;
        /// <summary>
        /// Passed to each panel's BuildText, so the text drawn can depend on the signer.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 signerCertificate;

        /// <summary>
        /// Takes the signature settings from the form field's Signature property, while the form
        /// field itself goes to the base canvas.
        /// </summary>
        internal SignatureRenderer(RichText.SignatureField field,float width,float height,System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,Core.BelleTor.IO.PdfWriter writer,App.Pdf.Writing.ChunkedBufferWriter buffer): base(field, width,height,writer,buffer)
        {
#pragma warning restore CS1591
            signatureField = field.Signature;
            signerCertificate = certificate;
        }
#pragma warning disable CS1591
        /// <summary>
        /// Takes the signature settings and the form field as separate arguments; only the form
        /// field reaches the base canvas.
        /// </summary>
        internal SignatureRenderer(BelleTor.PageElements.Forms.SignatureField signature,BelleTor.Forms.SignatureField field,float width,float height,System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,Core.BelleTor.IO.PdfWriter writer,App.Pdf.Writing.ChunkedBufferWriter buffer): base(field, width,height,writer,buffer)
        {
#pragma warning restore CS1591
            signatureField = signature;
            signerCertificate = certificate;
        }
        /// <summary>
        /// Only public entry point; all drawing runs through DrawAppearance.
        /// </summary>
        public void Draw()
        {
            DrawAppearance();
        }
        private void DrawAppearance()
        {
            // Auto is resolved from the box shape: a 200 by 50 field gives LeftAndRight, a 50 by
            // 200 field gives TopAndBottom, and a square field gives LeftAndRight because the test
            // is Width >= Height.
            Aspose.SignaturePanelLayout layout = (Aspose.SignaturePanelLayout)((Aspose.SignaturePanelLayout.Auto == signatureField.PanelLayout) ?
                (signatureField.Width >= signatureField.Height ? Aspose.SignaturePanelLayout.LeftAndRight : Aspose.SignaturePanelLayout.TopAndBottom) : signatureField.PanelLayout);
            // Order matters: background and border first, images next, text last, so text stays
            // visible over images.
            DrawBackgroundAndBorder();
            DrawPanelImages(layout);
            DrawPanelTexts(layout);
        }
        private void DrawPanelImages(Aspose.SignaturePanelLayout layout)
        {
            // The full panel image is sized against the whole field box and centred in it.
            if(null != signatureField.FullPanel.ImageData)
            {
                float x = 0,y = 0,height = signatureField.Height,width = signatureField.Width;
                Aspose.SignaturePanel panel = signatureField.FullPanel;
                // With FitImage but no KeepImageProportional, width and height keep the field
                // size, so the image is stretched to fill the box; without FitImage the image's
                // own size is used.
                if(panel.FitImage)
                {
                    if(panel.KeepImageProportional)
                    {
                        // x and y are borrowed here as the two scale factors, then overwritten
                        // with the drawing position below.
                        CalculateImageScale(width,height,out x,out y,panel.ImageData);
                        height = panel.ImageData.Height * x;
                        width = panel.ImageData.Width * y;
                    }
                }
                else
                {
                    height = panel.ImageData.Height;
                    width = panel.ImageData.Width;
                }
                // Centring: a 200 wide field with a 120 wide image gives a horizontal offset of 40
                // from the Dimensions origin; the vertical offset is subtracted, and the image
                // height with it, because PDF y grows upward.
                x = Dimensions.GetPdfX(0) + (signatureField.Width - width) / 2;
                y = Dimensions.GetPdfY(0) - height - (signatureField.Height - height) / 2;
                panel.ImageData.Draw(this,x,y,width,height);
            }
            if(null != signatureField.LeftPanel.ImageData)
            {
                float x = 0,y = 0;
                // LeftAndRight gives each side panel the full height and half the width;
                // TopAndBottom gives the full width and half the height.
                float areaHeight = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? signatureField.Height : (signatureField.Height / 2);
                float areaWidth = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? (signatureField.Width / 2) : signatureField.Width;
                float height = areaHeight;
                float width = areaWidth;
                Aspose.SignaturePanel panel = signatureField.LeftPanel;
                if(panel.FitImage)
                {
                    if(panel.KeepImageProportional)
                    {
                        CalculateImageScale(areaWidth,areaHeight,out x,out y,panel.ImageData);
                        height = panel.ImageData.Height * x;
                        width = panel.ImageData.Width * y;
                    }
                }
                else
                {
                    height = panel.ImageData.Height;
                    width = panel.ImageData.Width;
                }
                // The left panel is centred inside its own area, which starts at the field's
                // origin in both layouts.
                x = Dimensions.GetPdfX(0) + (areaWidth - width) / 2;
                y = Dimensions.GetPdfY(0) - height - (areaHeight - height) / 2;
                panel.ImageData.Draw(this,x,y,width,height);
            }
            if(null != signatureField.RightPanel.ImageData)
            {
                // The right panel gets the same area sizes as the left one; only its placement
                // differs below.
                float x = 0,y = 0;
                float areaHeight = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? signatureField.Height : (signatureField.Height / 2);
                float areaWidth = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? (signatureField.Width / 2) : signatureField.Width;
                float height = areaHeight;
                float width = areaWidth;
                Aspose.SignaturePanel panel = signatureField.RightPanel;
                if(panel.FitImage)
                {
                    if(panel.KeepImageProportional)
                    {
                        CalculateImageScale(areaWidth,areaHeight,out x,out y,panel.ImageData);
                        height = panel.ImageData.Height * x;
                        width = panel.ImageData.Width * y;
                    }
                }
                else
                {
                    height = panel.ImageData.Height;
                    width = panel.ImageData.Width;
                }
                // For LeftAndRight the x position starts from Dimensions.GetPdfX(areaWidth / 2)
                // and adds half of the field width minus the image width; for TopAndBottom the y
                // position starts from Dimensions.GetPdfY(areaHeight / 2).
                if(Aspose.SignaturePanelLayout.LeftAndRight == layout)
                {
                    x = Dimensions.GetPdfX(areaWidth / 2) + (signatureField.Width - width) / 2;
                    y = Dimensions.GetPdfY(0) - height - (areaHeight - height) / 2;
                }
                else
                {
                    x = Dimensions.GetPdfX(0) + (areaWidth - width) / 2;
                    y = Dimensions.GetPdfY(areaHeight / 2) - height - (signatureField.Height - height) / 2;
                }
                panel.ImageData.Draw(this,x,y,width,height);
            }
        }
        /// <summary>
        /// Returns one uniform factor applied to both axes, chosen from the tighter dimension.
        /// Example with both image scales 1: a 100 by 100 area and a 200 by 100 image give
        /// widthRatio 0.5 and heightRatio 1, so both outputs are 0.5 and the image is drawn 100 by
        /// 50.
        /// </summary>
        private void CalculateImageScale(float width,float height,out float scaleX,out float scaleY,Graphics.BelleTor.Imaging.ImageData2 image)
        {
            float widthRatio = width / image.ScaleX / image.Width;
            float heightRatio = height / image.ScaleY / image.Height;
            // Picking the smaller ratio keeps both dimensions inside the area; equal ratios fall
            // to the width branch with the same result.
            if(widthRatio > heightRatio)
            {
                scaleX = image.ScaleX * heightRatio;
                scaleY = image.ScaleY * heightRatio;
            }
            else
            {
                scaleX = image.ScaleX * widthRatio;
                scaleY = image.ScaleY * widthRatio;
            }
        }
        private void DrawBackgroundAndBorder()
        {
            float width = signatureField.Width;
            float height = signatureField.Height;
            // Fills the whole box with re and f when a background colour is set; with no colour
            // nothing is filled.
            if (null != signatureField.BackgroundColor)
            {
                signatureField.BackgroundColor.DrawFill(this);
                Write_re(0, 0, width, height);
                Write_f();
            }
            // Only sets the stroke colour; the outline itself is written in the border-style block
            // below.
            if (null != signatureField.BorderColor)
            {
                signatureField.BorderColor.DrawStroke(this);
            }
            if (null != signatureField.BorderStyle)
            {
                ApplyBorderStyle(signatureField.BorderStyle);
                // For the Underline style no rectangle is added before the stroke operator.
                if (BelleTor.Forms.BorderStyleType.Underline == signatureField.BorderStyle.Type)
                {
                    Write_s_();
                }
                else
                {
                    // The rectangle is inset by half a unit on each side, spanning 0.5 to width -
                    // 0.5.
                    Write_re((float)0.5, (float)0.5, width - 1, height - 1);
                    Write_s_();
                }
            }
            // The clip to the box inset by one unit sits inside a q/Q pair, and Q follows
            // directly, so the saved graphics state comes back before any image or text is drawn.
            Write_q_();
            Write_re(1, 1, width - 2, height - 2);
            Write_W();
            Write_n();
            Write_Q();
        }
        private void DrawPanelTexts(Aspose.SignaturePanelLayout layout)
        {
            Graphics.BelleTor.PdfFont font = signatureField.Font;
            float x, y, width, height;
            Core.BelleTor.Text.TextLayout2 lines = null;
            // Sets the font and enters text mode once for all three panels; Write_ET at the end
            // closes it.
            TextMode = true;
            Font = font;
            SetTextMode();
            System.Text.StringBuilder leftText = signatureField.LeftPanel.BuildText(signerCertificate,signatureField);
            System.Text.StringBuilder rightText = signatureField.RightPanel.BuildText(signerCertificate,signatureField);
            System.Text.StringBuilder fullText = signatureField.FullPanel.BuildText(signerCertificate,signatureField);                        
            char[] chars = null;
            // Runs only for a PdfDocumentWriter when all three panel texts are empty; the full
            // panel text drawn here is then empty unless the prefix below is added.
            if (DocumentWriter is App.Pdf.Writing.PdfDocumentWriter && fullText.Length == 0 && leftText.Length == 0 && rightText.Length == 0)
            {
                // When the licence check with argument 31 fails, a fixed evaluation prefix is put
                // in front of the text.
                if (!bn.LicenseInfo.IsLicensed(31))
                {
                    fullText.Insert(0,"[DPDF Eval] ");
                }
                // Surrounding whitespace is trimmed before layout, so a text of only spaces lays
                // out as no characters.
                chars = fullText.ToString().Trim().ToCharArray();
                x = 0;
                y = 0;
                width = signatureField.Width;
                height = signatureField.Height;
                // A positive FontSize fixes the size; zero or less hands sizing to
                // GetBestFitLines.
                if(0 < signatureField.FullPanel.FontSize)
                {
                    lines = font.GetTextLines(chars,width,height,signatureField.FullPanel.FontSize);
                }
                else
                {
                    lines = GetBestFitLines(chars,font,width,height);
                }
                lines.Draw(this,x,y,signatureField.FullPanel.TextAlign,signatureField.FullPanel.TextColor,null,0,false,signatureField.FullPanel.TextRightToLeft,false);
            }
            // The full panel text is built again, so the prefix added above is not carried into
            // this pass.
            fullText = signatureField.FullPanel.BuildText(signerCertificate,signatureField);
            if(0 < fullText.Length)
            {
                if (DocumentWriter is App.Pdf.Writing.PdfDocumentWriter && !bn.LicenseInfo.IsLicensed(31))
                {
                    fullText.Insert(0,"[DPDF Eval] ");
                }
                chars = fullText.ToString().Trim().ToCharArray();
                x = 0;
                y = 0;
                width = signatureField.Width;
                height = signatureField.Height;
                if(0 < signatureField.FullPanel.FontSize)
                {
                    lines = font.GetTextLines(chars,width,height,signatureField.FullPanel.FontSize);
                }
                else
                {
                    lines = GetBestFitLines(chars,font,width,height);
                }
                lines.Draw(this,x,y,signatureField.FullPanel.TextAlign,signatureField.FullPanel.TextColor,null,0,false,signatureField.FullPanel.TextRightToLeft,false);
            }
            fullText = null;
            // Left panel text is laid out from the origin in the same half area used for the left
            // image.
            if(0 < leftText.Length)
            {
                if (DocumentWriter is App.Pdf.Writing.PdfDocumentWriter && !bn.LicenseInfo.IsLicensed(31))
                {
                    leftText.Insert(0,"[DPDF Eval] ");
                }
                chars = leftText.ToString().Trim().ToCharArray();
                x = 0;
                y = 0;
                height = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? signatureField.Height : (signatureField.Height / 2);
                width = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? (signatureField.Width / 2) : signatureField.Width;
                if(0 < signatureField.LeftPanel.FontSize)
                {
                    lines = font.GetTextLines(chars,width,height,signatureField.LeftPanel.FontSize);
                }
                else
                {
                    lines = GetBestFitLines(chars,font,width,height);
                }
                lines.Draw(this,x,y,signatureField.LeftPanel.TextAlign,signatureField.LeftPanel.TextColor,null,0,false,signatureField.LeftPanel.TextRightToLeft,false);
            }
            leftText = null;
            if(0 < rightText.Length)
            {
                if (DocumentWriter is App.Pdf.Writing.PdfDocumentWriter && !bn.LicenseInfo.IsLicensed(31))
                {
                    rightText.Insert(0,"[DPDF Eval] ");
                }
                chars = rightText.ToString().Trim().ToCharArray();
                // The right text starts at the half-way point along the split axis: a 200 by 60
                // field in LeftAndRight gets x 100, y 0 and a 100 by 60 area.
                x = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? (signatureField.Width / 2) : 0;
                y = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? 0 : (signatureField.Height / 2);
                height = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? signatureField.Height : (signatureField.Height / 2);
                width = (Aspose.SignaturePanelLayout.LeftAndRight == layout) ? (signatureField.Width / 2) : signatureField.Width;
                if(0 < signatureField.RightPanel.FontSize)
                {
                    lines = font.GetTextLines(chars,width,height,signatureField.RightPanel.FontSize);
                }
                else
                {
                    lines = GetBestFitLines(chars,font,width,height);
                }
                lines.Draw(this,x,y,signatureField.RightPanel.TextAlign,signatureField.RightPanel.TextColor,null,0,false,signatureField.RightPanel.TextRightToLeft,false);
            }
            rightText = null;
            // Closes the text object opened before the panels were drawn.
            Write_ET();
        }
        /// <summary>
        /// Searches for the largest whole font size whose layout does not overflow the box,
        /// climbing in steps of 5 and then refining in steps of 1.
        /// </summary>
        private Core.BelleTor.Text.TextLayout2 GetBestFitLines(char[] text,Graphics.BelleTor.PdfFont font,float width,float height)
        {
            bool searching = true;
            int fontSize = 1;
            int step = 5;
            Core.BelleTor.Text.TextLayout2 lines = null;
            // The 1600 cap stops the search for text that never overflows; the lines last laid out
            // are then returned.
            while(searching && 1600 > fontSize)
            {
                lines = font.GetTextLines(text,width,height,fontSize);
                // First overflow with step 5 backs off 5 and switches to step 1. Example for text
                // that fits up to size 13: sizes 1, 6 and 11 fit, 16 overflows, so the search
                // returns to 11 and then tries 12, 13 and 14.
                if(lines.HasOverflow())
                {
                    // Overflow at step 1 means the previous size was the largest that fit, so that
                    // size is laid out again and returned; in the example, 14 overflows and 13 is
                    // used.
                    if(1 == step)
                    {
                        lines = font.GetTextLines(text,width,height,fontSize = fontSize - 1);
                        searching = false;
                    }
                    else
                    {
                        fontSize -= step;
                        step = 1;
                    }
                }
                else
                {
                    fontSize += step;
                }
            }
            return lines;
        }
    }
}
