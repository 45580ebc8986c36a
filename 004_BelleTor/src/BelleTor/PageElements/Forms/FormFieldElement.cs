using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.Forms;

namespace BelleTor.PageElements.Forms
{
    /// <summary>
    /// Base of the form fields placed on a page: the field's name (dots separate the names of its
    /// parents), its box, and the appearance settings its widget reads. Drawing adds the widget to the
    /// document's fields and the page's annotations.
    /// </summary>
    internal abstract class FormFieldElement : PageElement
    {
        private const int PrintFlag = 4;
        private const int HiddenFlag = 2;
        private const byte FormFieldElementType = 64;

        private string name;
        private float x;
        private float y;
        private float width;
        private float height;
        private string toolTip;
        private string mappingName;
        private BorderStyleInfo borderStyle;
        private Color2 borderColor;
        private RgbColor backgroundColor;
        private Color2 textColor = GrayColor.Black;
        private int rotate;
        private bool visible = true;
        private bool readOnly;
        private OutputMode output = OutputMode.Inherit;
        private FieldActions readerEvents;

        protected FormFieldElement(string name, float x, float y, float width, float height)
        {
            this.name = name;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; }
        }

        public string MappingName
        {
            get { return mappingName; }
            set { mappingName = value; }
        }

        public BorderStyleInfo BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; }
        }

        public Color2 BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        public RgbColor BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }

        public Color2 TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        public int Rotate
        {
            get { return rotate; }
            set { rotate = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        public OutputMode Output
        {
            get { return output; }
            set { output = value; }
        }

        public FieldActions ReaderEvents
        {
            get { return readerEvents; }
            set { readerEvents = value; }
        }

        /// <summary>
        /// The widget's annotation flags (/F): printed when visible, hidden otherwise.
        /// </summary>
        internal int AnnotationFlag
        {
            get { return visible ? PrintFlag : HiddenFlag; }
        }

        internal override byte PageElementType
        {
            get { return FormFieldElementType; }
        }

        /// <summary>
        /// The height the field takes in a flow layout (PageLayout): its own height.
        /// </summary>
        internal override float GetRemainingHeight(float width)
        {
            return height;
        }

        /// <summary>
        /// Puts the field at the left of the flow with its top at y, from the top-left anchor with
        /// margins honoured.
        /// </summary>
        internal override void SetRemainingHeight(float y)
        {
            this.y = y;
            x = 0f;
            RelativeTo = RelativeAnchor.TopLeft;
            IgnoreMargins = false;
        }

        /// <summary>
        /// Draws only the widget's appearance, for a field that is not kept as a field.
        /// </summary>
        internal virtual void AddField(ContentWriter writer)
        {
            ResolveAndDraw(writer);
        }

        internal virtual void ResolveAndDraw(ContentWriter writer)
        {
        }

        /// <summary>
        /// Links the widget into the structure tree under this element's tag.
        /// </summary>
        internal void TagAnnotation(ContentWriter writer, Annotation field)
        {
            if (Tag != null)
            {
                Tag.BeginMarkedContent(writer, this, field);
            }
        }

        internal void SetAnnotationActionAndAddJavaScript(ContentWriter writer, Annotation field)
        {
            TagAnnotation(writer, field);
        }
    }
}
