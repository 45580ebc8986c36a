/*
 * Holds the pressed and rollover labels and images for a push button, and writes a form reset
 * action. Each public PushButtonAppearance constructor passes ButtonBehavior.PushCode to the base
 * and sets only the values it takes. The other values stay null until a property sets them.
 * ResetFormAction writes a single dictionary whose action type is the fixed ResetForm name,
 * followed by any chained NextAction.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;

namespace BelleTor.PageElements.Forms
{
    internal class PushButtonAppearance : ButtonBehavior
    {
        private string _downLabel;
        private string _rolloverLabel;
        private ImageData2 _downImage;
        private ImageData2 _rolloverImage;

        public PushButtonAppearance(string downLabel) : base(ButtonBehavior.PushCode)
        {
            _downLabel = downLabel;
        }

        public PushButtonAppearance(ImageData2 downImage) : base(ButtonBehavior.PushCode)
        {
            _downImage = downImage;
        }

        public PushButtonAppearance(string downLabel, ImageData2 downImage) : base(ButtonBehavior.PushCode)
        {
            _downLabel = downLabel;
            _downImage = downImage;
        }

        public PushButtonAppearance(string downLabel, string rolloverLabel) : base(ButtonBehavior.PushCode)
        {
            _downLabel = downLabel;
            _rolloverLabel = rolloverLabel;
        }

        public PushButtonAppearance(ImageData2 downImage, ImageData2 rolloverImage) : base(ButtonBehavior.PushCode)
        {
            _downImage = downImage;
            _rolloverImage = rolloverImage;
        }

        public PushButtonAppearance(string downLabel, string rolloverLabel, ImageData2 downImage, ImageData2 rolloverImage) : base(ButtonBehavior.PushCode)
        {
            _downLabel = downLabel;
            _rolloverLabel = rolloverLabel;
            _downImage = downImage;
            _rolloverImage = rolloverImage;
        }

        /// <summary>
        /// Lets internal code choose the behavior code; no label or image is set.
        /// </summary>
        internal PushButtonAppearance(int type) : base(type)
        { }

        public string DownLabel
        {
            get
            {
                return _downLabel;
            }
            set
            {
                _downLabel = value;
            }
        }

        public string RolloverLabel
        {
            get
            {
                return _rolloverLabel;
            }
            set
            {
                _rolloverLabel = value;
            }
        }

        public ImageData2 DownImage
        {
            get
            {
                return _downImage;
            }
            set
            {
                _downImage = value;
            }
        }

        public ImageData2 RolloverImage
        {
            get
            {
                return _rolloverImage;
            }
            set
            {
                _rolloverImage = value;
            }
        }
    }

    internal class ResetFormAction : PdfAction
    {
        /// <summary>
        /// Shared by every instance and written as the name value of the action type key.
        /// </summary>
        private static byte[] ResetForm = new byte[] { 82, 101, 115, 101, 116, 70, 111, 114, 109 };
        public ResetFormAction() : base()
        { }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteDictionaryOpen();
            writer.WriteName(PdfObject.ActionTypeKey);
            writer.WriteName(ResetForm);
            // The next action is written under NextKey inside this dictionary, before it is
            // closed, so chained actions follow one another within the same output.
            if (NextAction != null)
            {
                writer.WriteName(PdfObject.NextKey);
                NextAction.Draw(writer);
            }
            writer.WriteDictionaryClose();
        }
    }
}
