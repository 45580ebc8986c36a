using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Graphics.BelleTor;

namespace BelleTor.PageElements.Forms
{
    /// <summary>
    /// One panel of a visible signature: which details of the signer and the signing its text
    /// shows, how that text is set, and an optional image.
    /// </summary>
    internal class SignaturePanel
    {
        private bool showLabels;
        private bool showName;
        private bool showDistinguishedName;
        private bool showReason;
        private bool showLocation;
        private bool showDate;
        private float fontSize;
        private TextAlignment textAlign = TextAlignment.Left;
        private Color2 textColor = GrayColor.Black;
        private bool textRightToLeft;
        private Graphics.BelleTor.Imaging.ImageData2 imageData;
        private bool fitImage = true;
        private bool keepImageProportional = true;

        internal SignaturePanel(bool showLabels, bool showName, bool showDistinguishedName, bool showReason, bool showLocation, bool showDate)
        {
            this.showLabels = showLabels;
            this.showName = showName;
            this.showDistinguishedName = showDistinguishedName;
            this.showReason = showReason;
            this.showLocation = showLocation;
            this.showDate = showDate;
        }

        /// <summary>
        /// Shows no text in the panel.
        /// </summary>
        public void HideAllText()
        {
            showLabels = false;
            showName = false;
            showDistinguishedName = false;
            showReason = false;
            showLocation = false;
            showDate = false;
        }

        /// <summary>
        /// The panel's text, one detail a line: the signer's name, the certificate's subject, the
        /// reason, the location and the date. Labels prefix each line when shown; a reason or
        /// location that the field doesn't have gives no line.
        /// </summary>
        internal StringBuilder BuildText(X509Certificate2 certificate, SignatureField field)
        {
            StringBuilder text = new StringBuilder();
            if (showName && certificate != null)
            {
                AppendLine(text, showLabels ? "Digitally signed by " : null, CertificateUtility.GetSignerName(certificate));
            }
            if (showDistinguishedName && certificate != null)
            {
                AppendLine(text, showLabels ? "DN: " : null, certificate.Subject);
            }
            if (showReason && !string.IsNullOrEmpty(field.Reason))
            {
                AppendLine(text, showLabels ? "Reason: " : null, field.Reason);
            }
            if (showLocation && !string.IsNullOrEmpty(field.Location))
            {
                AppendLine(text, showLabels ? "Location: " : null, field.Location);
            }
            if (showDate)
            {
                AppendLine(text, showLabels ? "Date: " : null, DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss zzz", CultureInfo.InvariantCulture));
            }
            return text;
        }

        private static void AppendLine(StringBuilder text, string label, string value)
        {
            if (text.Length > 0)
            {
                text.Append('\n');
            }
            text.Append(label).Append(value);
        }

        /// <summary>
        /// The size of the text; 0 sizes it to fill the panel.
        /// </summary>
        public float FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public TextAlignment TextAlign
        {
            get { return textAlign; }
            set { textAlign = value; }
        }

        public Color2 TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        public bool TextRightToLeft
        {
            get { return textRightToLeft; }
            set { textRightToLeft = value; }
        }

        public Graphics.BelleTor.Imaging.ImageData2 ImageData
        {
            get { return imageData; }
            set { imageData = value; }
        }

        /// <summary>
        /// Scales the image to the panel; otherwise it is drawn at its own size.
        /// </summary>
        public bool FitImage
        {
            get { return fitImage; }
            set { fitImage = value; }
        }

        public bool KeepImageProportional
        {
            get { return keepImageProportional; }
            set { keepImageProportional = value; }
        }
    }
}
