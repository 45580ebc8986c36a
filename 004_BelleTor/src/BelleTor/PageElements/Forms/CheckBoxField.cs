/*
 * Pairs a check box with a text label on its right. Layout moves the label beside the box and
 * makes the field as tall as the taller of box and label. Drawing writes the box before the label.
 */
using System;

namespace BelleTor.PageElements.Forms {
    internal class CheckBoxField:FormElement{
        private TextBlockElement label;
        private float labelOffset=10f;
        internal CheckBoxField(string name,float x,float y,float width,float height,string labelText):base(name,x,y,width,height){
            label=new TextBlockElement(labelText,x,y,width,height);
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
                labelOffset=value;
            }
        }
        override public void Draw(Core.BelleTor.IO.ContentWriter writer)
        {
            base.Draw(writer);
            label.Draw(writer);
        }
        internal override float GetRemainingHeight(float maxHeight)
        {
            // Example: X 50, Width 12 and offset 10 put the label at 72; a label needing 30 next
            // to a box of 12 makes 30 the height returned.
            label.X=X+Width+labelOffset;
            label.Width-=Width+labelOffset;
            label.Height=label.GetRemainingHeight(maxHeight);
            if(label.Height > Height)
                return label.Height;
            return Height;
        }
        /// <summary>
        /// After the base move, the label takes the field's new Y and stays beside the box.
        /// </summary>
        internal override void SetRemainingHeight(float offset)
        {
            base.SetRemainingHeight(offset);
            label.Y=Y;
            label.X=X+Width+labelOffset;
        }
    }
}
