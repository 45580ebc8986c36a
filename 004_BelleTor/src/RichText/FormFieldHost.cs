/*
 * Adapts a rich text field definition to the combo-box form field base so it can be written as a
 * PDF form field, a widget, or both. Most style properties delegate to the wrapped field, but
 * DefaultValue, MaximumLength and Flag read from a FormFieldHost parent when this field inherits
 * its name. DrawDictionary writes value entries unless the value is inherited, and widget entries
 * (page, rectangle, border, characteristics, appearance) only when the field has no children. The
 * appearance reference it writes comes from the appearance object built by one of the
 * WriteAppearance overloads, so one of them must run before DrawDictionary reaches that step.
 */
using Graphics.BelleTor;
namespace RichText
{
    internal class FormFieldHost : BelleTor.Forms.ComboBoxFormField
    {
        /// <summary>
        /// Widget rectangle edges, written in the order left, bottom, right, top as the rectangle
        /// array; only the full constructor sets them.
        /// </summary>
        private float left;
        private float right;
        private float bottom;
        private float top;
        /// <summary>
        /// Passed to writer.GetPageObject so the widget can reference its page.
        /// </summary>
        private int pageIndex;
        private BelleTor.PageElements.Forms.RichTextField richTextField;
        /// <summary>
        /// Cached by CreateParentField so repeated calls share one parent.
        /// </summary>
        private BelleTor.Forms.Annotation parentField;
        /// <summary>
        /// Width and height size the appearance form built in WriteAppearance.
        /// </summary>
        private float width;
        private float height;
        /// <summary>
        /// Null until a WriteAppearance overload runs; WriteAppearanceDictionary adds it to the
        /// writer's resources.
        /// </summary>
        private FormAppearance.TextFieldAppearance2 appearance;
        /// <summary>
        /// Fixed style text written beside the rich value; it is not derived from Font, FontSize or
        /// TextColor.
        /// </summary>
        private string defaultStyle = "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000";
        /// <summary>
        /// Raw name keys for DrawDictionary: maxLengthKey precedes the length, richValueKey
        /// precedes DefaultValue, defaultStyleKey precedes defaultStyle.
        /// </summary>
        private static byte[] maxLengthKey = new byte[] { (byte)77, (byte)97, (byte)120, (byte)76, (byte)101, (byte)110 };
        private static byte[] richValueKey = new byte[] { (byte)82, (byte)86 };
        private static byte[] defaultStyleKey = new byte[] { (byte)68, (byte)83 };
        /// <summary>
        /// Note the parameter order bottom, left, right, top differs from the rectangle order used
        /// when writing. Tooltip and mapping name are copied only when non-null, leaving the base
        /// values otherwise.
        /// </summary>
        internal FormFieldHost(string name, BelleTor.PageElements.Forms.RichTextField field, float width, float height, float bottom, float left, float right, float top, int pageIndex) 
        : base(name, field.Align, field.Flag, field.ReaderEvents)
        {
            if (field.ToolTip != null)
            {
                base.AlternateName = field.ToolTip;
            }
            if (field.MappingName != null)
            {
                base.MappingName = field.MappingName;
            }
            this.richTextField = field;
            this.width = width;
            this.height = height;
            this.top = top;
            this.left = left;
            this.right = right;
            this.bottom = bottom;
            this.pageIndex = pageIndex;
        }
        /// <summary>
        /// Used by CreateParentField to build a parent with no geometry, so its rectangle and page
        /// index keep their default zero values.
        /// </summary>
        internal FormFieldHost(string name, BelleTor.PageElements.Forms.RichTextField field) : base(name, field.Align, field.Flag, field.ReaderEvents)
        {
            if (field.ToolTip != null)
            {
                base.AlternateName = field.ToolTip;
            }
            if (field.MappingName != null)
            {
                base.MappingName = field.MappingName;
            }
            this.richTextField = field;
        }
        internal override string DefaultValue
        {
            get
            {
                // A child that inherits its name takes its value from the parent's field rather
                // than its own.
                if (this.Parent is FormFieldHost && base.InheritsName)
                {
                    return ((FormFieldHost)this.Parent).RichTextField.DefaultValue;
                }
                return this.richTextField.DefaultValue;
            }
        }
        public override int MaximumLength
        {
            get
            {
                if (this.Parent is FormFieldHost && base.InheritsName)
                {
                    return ((FormFieldHost)this.Parent).RichTextField.MaxLength;
                }
                return this.richTextField.MaxLength;
            }
        }
        /// <summary>
        /// These style properties read the wrapped field directly, with no parent lookup.
        /// </summary>
        public override BelleTor.PageElements.Forms.BorderStyleInfo BorderStyle
        {
            get
            {
                return this.richTextField.BorderStyle;
            }
        }
        public override Graphics.BelleTor.Color2 BorderColor
        {
            get
            {
                return this.richTextField.BorderColor;
            }
        }
        public override Graphics.BelleTor.RgbColor BackgroundColor
        {
            get
            {
                return this.richTextField.BackgroundColor;
            }
        }
        public override Graphics.BelleTor.Color2 TextColor
        {
            get
            {
                return this.richTextField.TextColor;
            }
        }
        public override int Rotate
        {
            get
            {
                return this.richTextField.Rotate;
            }
        }
        public override Graphics.BelleTor.PdfFont Font
        {
            get
            {
                return this.richTextField.Font;
            }
        }
        public override float FontSize
        {
            get
            {
                return this.richTextField.FontSize;
            }
        }
        /// <summary>
        /// Replacing the field reapplies its tooltip and flags but leaves MappingName unchanged.
        /// </summary>
        internal BelleTor.PageElements.Forms.RichTextField RichTextField
        {
            get
            {
                return this.richTextField;
            }
            set
            {
                this.richTextField = value;
                if (value.ToolTip != null)
                {
                    this.AlternateName = value.ToolTip;
                }
                this.UpdateFlags(value.Flag);
            }
        }
        /// <summary>
        /// Only the first matching branch runs. Example: with 8192 in flags and Multiline already
        /// set, bit 4096 is removed before SetFlags. With 4096 in flags and Password set, bits 8192
        /// and 4194304 are removed first.
        /// </summary>
        private void UpdateFlags(int flags)
        {
            if ((flags & 8192) == 8192 && (base.Flags & BelleTor.Forms.FormFieldFlags.Multiline) == BelleTor.Forms.FormFieldFlags.Multiline)
            {
                this.RemoveFlag(4096);
                this.SetFlags(flags);
                return;
            }
            if ((flags & 4096) == 4096 && (base.Flags & BelleTor.Forms.FormFieldFlags.Password) == BelleTor.Forms.FormFieldFlags.Password)
            {
                this.RemoveFlag(8192);
                this.RemoveFlag(4194304);
                this.SetFlags(flags);
                return;
            }
            this.SetFlags(flags);
        }
        /// <summary>
        /// A child inheriting its name reports the parent's Flags, not its own.
        /// </summary>
        internal override int Flag
        {
            get
            {
                if (this.Parent is FormFieldHost && base.InheritsName)
                {
                    return (int)((FormFieldHost)this.Parent).Flags;
                }
                return (int)base.Flags;
            }
        }
        /// <summary>
        /// The first call creates a parent with the same name and field, adds it to fields, then
        /// marks this field as its child. Later calls return the cached parent and ignore the
        /// fields argument.
        /// </summary>
        internal BelleTor.Forms.Annotation CreateParentField(BelleTor.Forms.FieldCollection fields)
        {
            if (this.parentField == null)
            {
                this.parentField = new FormFieldHost(base.Name, this.RichTextField);
                fields.Add(this.parentField);
                this.MarkAsChild();
                this.parentField.ChildFields.Add(this);
            }
            return this.parentField;
        }
        protected override void DrawDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            base.DrawDictionary(writer);
            // Value entries are skipped when the value comes from elsewhere.
            if (!base.InheritsValue)
            {
                // A length of zero or less writes no maximum length entry.
                if (this.MaximumLength > 0)
                {
                    writer.WriteName(FormFieldHost.maxLengthKey);
                    writer.WriteNumber(this.MaximumLength);
                }
                // The plain Text is written as the value, while DefaultValue becomes the rich
                // value with the fixed default style.
                if (this.DefaultValue != null)
                {
                    writer.WriteName(BelleTor.Forms.Annotation.ValueKey);
                    writer.WriteText(this.richTextField.Text);
                    writer.WriteName(FormFieldHost.richValueKey);
                    writer.WriteText(this.DefaultValue);
                    writer.WriteName(FormFieldHost.defaultStyleKey);
                    writer.WriteText(this.defaultStyle);
                }
            }
            // Widget entries are written only for a terminal field; a parent from
            // CreateParentField holds this field as a child.
            if (!base.HasChildFields)
            {
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
                writer.WriteName(BelleTor.Forms.Annotation.AnnotName);
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.SubtypeKey);
                writer.WriteName(BelleTor.Forms.Annotation.WidgetName);
                if (this.richTextField.AnnotationFlag != 0)
                {
                    writer.WriteName(BelleTor.Forms.Annotation.FlagsKey);
                    writer.WriteNumber((int)this.richTextField.AnnotationFlag);
                }
                writer.WriteName(BelleTor.Forms.Annotation.PageKey);
                writer.WriteReferenceShallow(writer.GetPageObject(this.pageIndex));
                writer.WriteName(BelleTor.Forms.Annotation.RectKey);
                writer.WriteArrayOpen();
                writer.WriteNumber(this.left);
                writer.WriteNumber(this.bottom);
                writer.WriteNumber(this.right);
                writer.WriteNumber(this.top);
                writer.WriteArrayClose();
                if (this.richTextField.BorderStyle != null)
                {
                    this.richTextField.BorderStyle.Draw(writer);
                }
                // WriteAppearanceCharacteristics is the left operand, so it always runs and may
                // write its dictionary. It returns true only when a color was written, so rotation
                // alone does not qualify. The appearance reference is skipped when the form asks
                // viewers to regenerate appearances.
                if (this.WriteAppearanceCharacteristics(writer) || this.DefaultValue != null)
                {
                    if (!base.Form.NeedsAppearances)
                    {
                        this.WriteAppearanceDictionary(writer);
                    }
                }
            }
            // Structure linkage needs a tagged document, an assigned StructParent (not -1) and a
            // visible field.
            if (writer.Document.Tag != null && this.StructParent != -1 && this.richTextField.Visible)
            {
                StructureElement.WriteStructParent(writer, this.StructParent);
            }
        }
        private bool WriteAppearanceCharacteristics(Core.BelleTor.IO.PdfWriter writer)
        {
            // Example: Rotate 90, PageAngle 270 and group angle 90 sum to 450, giving 90. A
            // negative sum keeps its sign under %, fails the > 0 test and writes no rotation.
            int rotation = (this.richTextField.Rotate + base.PageAngle + base.TransformationGroupAngle) % 360;
            bool hasColors = false;
            // The characteristics dictionary is opened only when at least one entry will go inside
            // it.
            if (rotation > 0 || this.richTextField.BorderColor != null || this.richTextField.BackgroundColor != null)
            {
                writer.WriteName(BelleTor.Forms.Annotation.CharacteristicsKey);
                writer.WriteDictionaryOpen();
                if (rotation > 0)
                {
                    writer.WriteName(BelleTor.Forms.Annotation.RotationKey);
                    writer.WriteNumber(rotation);
                }
                if (this.richTextField.BorderColor != null)
                {
                    writer.WriteName(BelleTor.Forms.Annotation.BorderColorKey);
                    this.richTextField.BorderColor.WriteColorArray(writer);
                    hasColors = true;
                }
                if (this.richTextField.BackgroundColor != null)
                {
                    writer.WriteName(BelleTor.Forms.Annotation.BackgroundColorKey);
                    this.richTextField.BackgroundColor.WriteColorArray(writer);
                    hasColors = true;
                }
                writer.WriteDictionaryClose();
            }
            return hasColors;
        }
        /// <summary>
        /// Adds the previously built appearance to the writer's resources and writes a reference to
        /// it as the normal appearance.
        /// </summary>
        private void WriteAppearanceDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteName(BelleTor.Forms.Annotation.AppearanceKey);
            writer.WriteDictionaryOpen();
            writer.WriteName(BelleTor.Forms.Annotation.NormalKey);
            writer.WriteReference(writer.Resources.Add(this.appearance));
            writer.WriteDictionaryClose();
        }
        /// <summary>
        /// Builds the rich-text appearance into the shared annotation buffer without checking
        /// visibility or colors.
        /// </summary>
        internal override void WriteAppearance(Core.BelleTor.IO.PdfWriter writer)
        {
            this.appearance = new FormAppearance.TextFieldAppearance2(this, this.width, this.height, writer, writer.AnnotationContentBuffer);
            this.appearance.GenerateRichTextAppearance();
            this.appearance.Finish();
        }
        /// <summary>
        /// Draws the field onto page content rather than as a widget: an ordinary appearance is
        /// built only for a visible field with a border color, background color or default value.
        /// </summary>
        internal override void WriteAppearance(Core.BelleTor.IO.ContentWriter writer)
        {
            if (this.richTextField.Visible)
            {
                if (this.richTextField.BorderColor != null || this.richTextField.BackgroundColor != null || this.DefaultValue != null)
                {
                    App.Pdf.Writing.ChunkedBufferWriter buffer = writer.DocumentWriter.AnnotationContentBuffer;
                    this.appearance = new FormAppearance.TextFieldAppearance2(this, this.width, this.height, writer.DocumentWriter, buffer);
                    this.appearance.GenerateAppearance();
                    this.appearance.CompleteAppearance();
                    this.appearance.Finish();
                    // The save/restore pair keeps the field's transformation from affecting later
                    // page content.
                    writer.Write_q_();
                    this.WriteTransformation(writer, this.richTextField, this.width, this.height);
                    writer.Write_Do(this.appearance);
                    writer.Write_Q();
                }
            }
        }
    }
}
