/*
 * Holds one optional PdfAction for each of six field events: mouse up, mouse down, mouse enter,
 * mouse exit, blur and focus. Each property only reads or replaces its field, with no validation,
 * and an event never assigned stays null.
 */
namespace Graphics.BelleTor
{
	internal class FieldActions
	{
        /// <summary>
        /// Holds one action per event. Further actions for the same event can hang off that
        /// action's NextAction chain.
        /// </summary>
        private PdfAction mouseUp;

        private PdfAction mouseDown;

        private PdfAction mouseEnter;

        private PdfAction mouseExit;

        private PdfAction onBlur;

        private PdfAction onFocus;

        public PdfAction MouseUp
        {
            get
            {
                return this.mouseUp;
            }
            set
            {
                this.mouseUp = value;
            }

        }

        public PdfAction MouseDown
        {
            get
            {
                return this.mouseDown;
            }
            set
            {
                this.mouseDown = value;
            }

        }

        public PdfAction MouseEnter
        {
            get
            {
                return this.mouseEnter;
            }
            set
            {
                this.mouseEnter = value;
            }
        }

        public PdfAction MouseExit
        {
            get
            {
                return this.mouseExit;
            }
            set
            {
                this.mouseExit = value;
            }
        }

        public PdfAction OnBlur
        {
            get
            {
                return this.onBlur;
            }
            set
            {
                this.onBlur = value;
            }
        }

        public PdfAction OnFocus
        {
            get
            {
                return this.onFocus;
            }
            set
            {
                this.onFocus = value;
            }
        }
	}
}
