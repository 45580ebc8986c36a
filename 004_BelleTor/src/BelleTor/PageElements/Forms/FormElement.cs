/*
 * Turns a placed check box into a form field. Draw splits the dotted name, rejects a duplicate in
 * the target field collection, and builds a CheckBoxWidget whose rectangle is in page coordinates;
 * it then adds the widget both to the fields and to the page annotations. AddField instead builds
 * the same widget and paints its current state straight into the page content. The widget reads
 * its look from the element on every call. It builds four appearance streams in
 * CreateAppearanceStreams and references them from DrawDictionary, so those streams must exist
 * before the dictionary is written whenever appearances are included.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.Forms;
using RichText;
using Units;

namespace BelleTor.PageElements.Forms
{
    /// <summary>
    /// A check box placed on a page: the base of the labelled check box and radio button that
    /// PageLayout adds. Drawing adds its widget (a button field with an On and an Off appearance)
    /// to the document's fields and the page's annotations.
    /// </summary>
    internal class FormElement : FormFieldElement
    {
        private PdfFont font = PdfFont.ZapfDingbats;
        private float fontSize;
        private FormSymbol symbol = FormSymbol.Check;
        private bool isChecked;

        internal FormElement(string name, float x, float y, float width, float height) : base(name, x, y, width, height)
        {
        }

        public PdfFont Font
        {
            get { return font; }
            set
            {
                // A null is ignored, so the font starts as ZapfDingbats and is never null for the
                // widget's resources and default appearance.
                if (value != null)
                    font = value;
            }
        }

        /// <summary>
        /// Size of the mark; 0 sizes it to the box.
        /// </summary>
        public float FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public FormSymbol Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }

        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        /// <summary>
        /// The field flags (/Ff) of the widget: none for a check box, read-only when set.
        /// </summary>
        internal virtual int Flag
        {
            get { return ReadOnly ? 1 : 0; }
        }

        public override void Draw(ContentWriter writer)
        {
            // For a name like "a.b.c", the field name is "c" and the collection is looked up from
            // the parts with a count of 2, the parent parts before it; a name without dots gives a
            // count of 0.
            string[] names = Name.Split('.');
            string fieldName = names[names.Length - 1];
            FieldCollection fields = writer.Document.GetFieldCollection(names, names.Length - 1);
            // A field of the same name already on the form is rejected, as for the other fields.
            if (fields[fieldName] != null)
            {
                throw new InvalidLineWidthException("Form Field with the same name already exist.");
            }
            // The widget is built only after the duplicate check, so a rejected name adds nothing
            // to the fields or the annotations.
            CheckBoxWidget widget = CreateWidget(fieldName, writer);
            fields.Add(widget);
            widget.Output = Output;
            // Registering the widget in both places makes it a form field and an annotation on
            // this page; after that, TagAnnotation and the structure element link it for tagging.
            writer.Annotations.Add(widget);
            TagAnnotation(writer, widget);
            widget.StructureElement = (StructureElement)Tag;
        }

        internal override void AddField(ContentWriter writer)
        {
            string[] names = Name.Split('.');
            // Flattened path: no field is added to the form and no duplicate check runs; the
            // widget only paints its current state.
            CreateWidget(names[names.Length - 1], writer).DrawAppearance(writer);
        }

        private CheckBoxWidget CreateWidget(string fieldName, ContentWriter writer)
        {
            // The same box as the other fields: a quarter-turned field swaps Width and Height for
            // the far corner, and the combined angle decides which extent is the width.
            bool sideways = Rotate % 360 == 90 || Rotate % 360 == 270;
            // Both corners are converted with the same anchor and margin setting, and
            // GetBoundingBox turns them into the rectangle the widget keeps.
            float llx = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
            float lly = writer.Dimensions.GetPdfY(Y, RelativeTo, IgnoreMargins);
            float urx = writer.Dimensions.GetPdfX(X + (sideways ? Height : Width), RelativeTo, IgnoreMargins);
            float ury = writer.Dimensions.GetPdfY(Y + (sideways ? Width : Height), RelativeTo, IgnoreMargins);
            BoundingBox2 rect = writer.Dimensions.GetBoundingBox(llx, lly, urx, ury);
            // The element, page and transformation-group angles are added and wrapped; for
            // example, 270 + 180 + 0 gives 90.
            int angle = (Rotate + writer.Page.Rotate + writer.Dimensions.GetTransformationGroupAngle()) % 360;
            // Example: a rectangle spanning 100 to 120 across and 200 to 250 up gives width 20 and
            // height 50; at 90 or 270 degrees they become 50 and 20.
            float width = rect.maxX - rect.minX;
            float height = rect.maxY - rect.minY;
            if (angle == 90 || angle == 270)
            {
                width = rect.maxY - rect.minY;
                height = rect.maxX - rect.minX;
            }
            CheckBoxWidget widget = new CheckBoxWidget(fieldName, this, width, height, rect.minX, rect.minY, rect.maxX, rect.maxY, writer.PageNumber);
            // Both angles are kept so that DrawDictionary can rebuild the same combined angle for
            // the rotation entry.
            widget.PageAngle = writer.Page.Rotate;
            widget.TransformationGroupAngle = writer.Dimensions.GetTransformationGroupAngle();
            return widget;
        }
    }

    /// <summary>
    /// The widget of a FormElement: a check box field whose On state is named Yes.
    /// </summary>
    internal class CheckBoxWidget : CheckBoxFormField
    {
        /// <summary>
        /// These state names serve as the field value, as the appearance state and as the keys of
        /// each appearance state dictionary; Value returns the matching strings.
        /// </summary>
        private static readonly byte[] OnStateName = System.Text.Encoding.ASCII.GetBytes("Yes");
        private static readonly byte[] OffStateName = System.Text.Encoding.ASCII.GetBytes("Off");
        private static readonly byte[] CaptionKey = System.Text.Encoding.ASCII.GetBytes("CA");

        private readonly FormElement element;
        private readonly float width;
        private readonly float height;
        private readonly float left;
        private readonly float bottom;
        private readonly float right;
        private readonly float top;
        private readonly int pageNumber;
        /// <summary>
        /// Set by CreateAppearanceStreams: a normal and a pressed appearance for each of the two
        /// states.
        /// </summary>
        private FormAppearance.CheckBoxAppearance onAppearance;
        private FormAppearance.CheckBoxAppearance offAppearance;
        private FormAppearance.CheckBoxAppearance downOnAppearance;
        private FormAppearance.CheckBoxAppearance downOffAppearance;

        /// <summary>
        /// The base receives the element's field flags and reader events; the tool tip and mapping
        /// name are copied only when set, otherwise the base values stay.
        /// </summary>
        internal CheckBoxWidget(string name, FormElement element, float width, float height, float left, float bottom, float right, float top, int pageNumber)
            : base(name, element.Flag, element.ReaderEvents)
        {
            if (element.ToolTip != null)
            {
                AlternateName = element.ToolTip;
            }
            if (element.MappingName != null)
            {
                MappingName = element.MappingName;
            }
            this.element = element;
            this.width = width;
            this.height = height;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
            this.top = top;
            this.pageNumber = pageNumber;
        }

        /// <summary>
        /// These overrides read the element on every call, so changes made to it after the widget
        /// is built still show when appearances are made.
        /// </summary>
        internal override FormSymbol Symbol { get { return element.Symbol; } }
        internal override float Width { get { return element.Width; } }
        internal override float Height { get { return element.Height; } }
        public override BorderStyleInfo BorderStyle { get { return element.BorderStyle; } }
        public override Color2 BorderColor { get { return element.BorderColor; } }
        public override RgbColor BackgroundColor { get { return element.BackgroundColor; } }
        public override Color2 TextColor { get { return element.TextColor; } }
        public override int Rotate { get { return element.Rotate; } }
        public override PdfFont Font { get { return element.Font; } }
        public override float FontSize { get { return element.FontSize; } }
        public override string Value { get { return element.Checked ? "Yes" : "Off"; } }

        internal override void CreateAppearanceStreams(PdfWriter writer)
        {
            onAppearance = CreateAppearance(CheckStyle.On, writer);
            offAppearance = CreateAppearance(CheckStyle.Off, writer);
            downOnAppearance = CreateAppearance(CheckStyle.DownOn, writer);
            downOffAppearance = CreateAppearance(CheckStyle.DownOff, writer);
        }

        private FormAppearance.CheckBoxAppearance CreateAppearance(CheckStyle style, PdfWriter writer)
        {
            // Each appearance is drawn by mode, completed and closed before it is returned; its
            // size comes from the widget's width and height, not the element's.
            FormAppearance.CheckBoxAppearance appearance = new FormAppearance.CheckBoxAppearance(this, width, height, style, writer, writer.ContentBuffer);
            appearance.DrawByMode();
            appearance.CompleteAppearance();
            appearance.Close();
            return appearance;
        }

        protected override void DrawDictionary(PdfWriter writer)
        {
            // After the base entries come the value, the annotation type and the widget subtype,
            // then flags (only when nonzero), the page reference and the rectangle as left,
            // bottom, right, top.
            base.DrawDictionary(writer);
            writer.WriteName(ValueKey);
            writer.WriteName(element.Checked ? OnStateName : OffStateName);
            writer.WriteName(PdfObjectBase.TypeKeyName);
            writer.WriteName(AnnotTypeName);
            writer.WriteName(PdfObjectBase.SubtypeKeyName);
            writer.WriteName(WidgetSubtypeName);
            if (element.AnnotationFlag != 0)
            {
                writer.WriteName(FlagsKeyName);
                writer.WriteNumber(element.AnnotationFlag);
            }
            writer.WriteName(PageKeyName);
            writer.WriteReferenceShallow(writer.GetPageObject(pageNumber));
            writer.WriteName(RectKeyName);
            writer.WriteArrayOpen();
            writer.WriteNumber(left);
            writer.WriteNumber(bottom);
            writer.WriteNumber(right);
            writer.WriteNumber(top);
            writer.WriteArrayClose();
            if (element.BorderStyle != null)
            {
                element.BorderStyle.Draw(writer);
            }
            // The font is added to the form's new resources before the default resources are
            // written, so the default appearance can name it.
            Form.NewResources.AddFont(element.Font);
            Form.WriteDefaultResources(writer);
            Form.WriteDefaultAppearance(writer, element.Font, element.FontSize, element.TextColor);
            // The appearance state follows the same checked flag as the value, so the On or Off
            // stream shown agrees with the field value.
            writer.WriteName(AppearanceStateKey);
            writer.WriteName(element.Checked ? OnStateName : OffStateName);
            // When the form leaves appearances to the viewer, the appearance dictionary is omitted
            // and the prebuilt streams are not referenced.
            if (!Form.NeedsAppearances)
            {
                writer.WriteName(AppearanceKeyName);
                writer.WriteDictionaryOpen();
                WriteStates(writer, NormalKeyName, onAppearance, offAppearance);
                WriteStates(writer, DownKeyName, downOnAppearance, downOffAppearance);
                writer.WriteDictionaryClose();
            }
            writer.WriteName(CharacteristicsKeyName);
            writer.WriteDictionaryOpen();
            // Written only when the wrapped total is above zero; for example, 270 + 90 wraps to 0
            // and no rotation entry is written.
            int rotation = (element.Rotate + PageAngle + TransformationGroupAngle) % 360;
            if (rotation > 0)
            {
                writer.WriteName(RKeyName);
                writer.WriteNumber(rotation);
            }
            if (element.BorderColor != null)
            {
                writer.WriteName(BorderColorKeyName);
                element.BorderColor.WriteColorArray(writer);
            }
            if (element.BackgroundColor != null)
            {
                writer.WriteName(BackgroundColorKeyName);
                element.BackgroundColor.WriteColorArray(writer);
            }
            writer.WriteName(CaptionKey);
            // The caption is the single character whose code is the Symbol's numeric value.
            writer.WriteText(((char)(int)element.Symbol).ToString());
            writer.WriteDictionaryClose();
            // The structure parent link is written only for a tagged document, an assigned
            // StructParent and a visible element.
            if (writer.Document.Tag != null && StructParent != -1 && element.Visible)
            {
                StructureElement.WriteStructParent(writer, StructParent);
            }
        }

        /// <summary>
        /// Each state dictionary maps the on and off names to references to the appearance objects,
        /// which are added to the writer's resources.
        /// </summary>
        private static void WriteStates(PdfWriter writer, byte[] key, PdfObjectBase on, PdfObjectBase off)
        {
            writer.WriteName(key);
            writer.WriteDictionaryOpen();
            writer.WriteName(OnStateName);
            writer.WriteReference(writer.Resources.Add(on));
            writer.WriteName(OffStateName);
            writer.WriteReference(writer.Resources.Add(off));
            writer.WriteDictionaryClose();
        }

        /// <summary>
        /// Draws the widget's current state into the page content, for a field that is flattened.
        /// </summary>
        internal override void DrawAppearance(ContentWriter contentWriter)
        {
            // A hidden element leaves the page content untouched.
            if (element.Visible)
            {
                // Only the current state is built, into the annotation content buffer, at the
                // widget's width and height.
                FormAppearance.CheckBoxAppearance appearance = new FormAppearance.CheckBoxAppearance(this, width, height, element.Checked ? CheckStyle.On : CheckStyle.Off, contentWriter.DocumentWriter, contentWriter.DocumentWriter.AnnotationContentBuffer);
                appearance.DrawByMode();
                appearance.CompleteAppearance();
                appearance.Close();
                // Saving and restoring the graphics state around the transformation and the draw
                // keeps the transformation out of later page content.
                contentWriter.Write_q_();
                WriteTransformation(contentWriter, element, width, height);
                contentWriter.Write_Do(appearance);
                contentWriter.Write_Q();
            }
        }
    }
}
