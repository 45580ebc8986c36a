namespace BelleTor.PageElements.Forms {
    /// <summary>
    /// Radio button with a text label that is placed beside it and drawn after it.
    /// </summary>
    internal class RadioButtonField : FormElement {
        private TextBlockElement label;
        private float labelOffset = 10;
        internal RadioButtonField(string name, float x, float y, float width, float height, string labelText) : base(name, x, y, width, height) {
            // The label starts on the same rectangle as the box. GetRemainingHeight later moves it and
            // narrows it.
            label = new TextBlockElement(labelText, x, y, width, height);
            Symbol = FormSymbol.Circle;
        }
        /// <summary>
        /// Radio (32768) and NoToggleToOff (16384) on top of the check box's flags.
        /// </summary>
        internal override int Flag {
            get {
                return base.Flag | 49152;
            }
        }
        public TextBlockElement Label {
            get {
                return label;
            }
        }
        public float LabelOffset {
            get {
                return labelOffset;
            }
            set {
                labelOffset = value;
            }
        }
        public override void Draw(Core.BelleTor.IO.ContentWriter writer) {
            base.Draw(writer);
            label.Draw(writer);
        }
        /// <summary>
        /// Example: X=0, Width=12, offset 10 puts the label at X=22 and narrows it by 22. Returns
        /// whichever is taller, the label or the box.
        /// </summary>
        internal override float GetRemainingHeight(float maxHeight) {
            label.X = X + Width + labelOffset;
            label.Width -= Width + labelOffset;
            label.Height = label.GetRemainingHeight(maxHeight);
            if (label.Height > Height) {
                return label.Height;
            }
            return Height;
        }
        internal override void SetRemainingHeight(float offset) {
            base.SetRemainingHeight(offset);
            label.Y = Y;
            label.X = X + Width + labelOffset;
        }
    }
}
