/*
 * Turns a signature form field placed on a page into a widget annotation and ties it to the
 * document's signing request. When that request names this field, PrepareCertificate stores it
 * and, if the output mode resolves to Retain, adds a signature dictionary to the writer's
 * resources and keeps its object id. WriteAppearance with a PdfWriter renders the appearance that
 * DrawDictionary later references, and DrawDictionary writes the widget entries plus a reference
 * to the stored id, so both must run before it. The ContentWriter overload instead draws a
 * separate rendering into page content.
 */
using Graphics.BelleTor;
namespace RichText
{
    internal class SignatureField : BelleTor.Forms.SignatureField
    {
        private float left;
        private float right;
        private float bottom;
        private float top;
        private float width;
        private float height;
        private int pageIndex;
        private BelleTor.PageElements.Forms.SignatureField signature;
        private int certificateObjectId;
        private Units.SignatureRequest signingInformation;
        private FormAppearance.SignatureRenderer appearance;
        /// <summary>
        /// Keeps the field, its rectangle, appearance size and page index for DrawDictionary and
        /// the renderers. Tool tip and mapping name are copied only when set.
        /// </summary>
        internal SignatureField(string name, BelleTor.PageElements.Forms.SignatureField field, float width, float height, float bottom, float left, float right, float top, int pageIndex) 
            : base(name, field.Flag, field.ReaderEvents)
        {
            if (field.ToolTip != null)
            {
                base.AlternateName = field.ToolTip;
            }
            if (field.MappingName != null)
            {
                base.MappingName = field.MappingName;
            }
            this.signature = field;
            this.width = width;
            this.height = height;
            this.top = top;
            this.left = left;
            this.right = right;
            this.bottom = bottom;
            this.pageIndex = pageIndex;
        }
        internal void PrepareCertificate(Core.BelleTor.IO.PdfWriter writer)
        {
            // The field matches only when the request's FiledName is string-equal to this field's
            // name.
            if (writer.Document.SigningCertificateInformation != null && writer.Document.SigningCertificateInformation.FiledName == this.signature.Name)
            {
                this.signingInformation = writer.Document.SigningCertificateInformation;
                // && binds before ||, so this passes when the field's Output is Retain, or the
                // field is Inherit and SignatureFieldsOutput is Retain, or both are Inherit and
                // the form Output is Retain. Example: Inherit, Inherit, Retain passes by the third
                // branch. Otherwise certificateObjectId keeps its previous value.
                if (this.signature.Output == BelleTor.Forms.OutputMode.Retain || (this.signature.Output == BelleTor.Forms.OutputMode.Inherit && writer.Document.GetFormSettings().SignatureFieldsOutput == BelleTor.Forms.OutputMode.Retain || this.signature.Output == BelleTor.Forms.OutputMode.Inherit && writer.Document.GetFormSettings().SignatureFieldsOutput == BelleTor.Forms.OutputMode.Inherit && writer.Document.GetFormSettings().Output == BelleTor.Forms.DocumentOutputMode.Retain))
                {
                    this.certificateObjectId = writer.Resources.Add(new FormAppearance.SignatureDictionary(this.signingInformation, this.signature.Reason, this.signature.Location));
                }
            }
        }
        internal BelleTor.PageElements.Forms.SignatureField Signature
        {
            get
            {
                return this.signature;
            }
        }
        /// <summary>
        /// The object id DrawDictionary writes as a reference; it stays 0 until PrepareCertificate
        /// or this setter assigns it.
        /// </summary>
        internal int CertificateWriterObjectId
        {
            get
            {
                return this.certificateObjectId;
            }
            set
            {
                this.certificateObjectId = value;
            }
        }
        /// <summary>
        /// Both WriteAppearance overloads read the certificate from this, so it must be set
        /// whenever the document's request names this field.
        /// </summary>
        internal Units.SignatureRequest SigningCertificateInformation
        {
            get
            {
                return this.signingInformation;
            }
            set
            {
                this.signingInformation = value;
            }
        }
        public override int Rotate
        {
            get
            {
                return this.signature.Rotate;
            }
        }
        protected override void DrawDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            base.DrawDictionary(writer);
            // Widget entries are written on leaf fields only; a field with kids carries what the
            // base writes and nothing more.
            if (!base.HasChildFields)
            {
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
                writer.WriteName(BelleTor.Forms.Annotation.AnnotName);
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.SubtypeKey);
                writer.WriteName(BelleTor.Forms.Annotation.WidgetName);
                // A zero annotation flag writes no flags entry.
                if (this.signature.AnnotationFlag != 0)
                {
                    writer.WriteName(BelleTor.Forms.Annotation.FlagsKey);
                    writer.WriteNumber((int)this.signature.AnnotationFlag);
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
                this.WriteAppearanceCharacteristics(writer);
                if (writer.Document.SigningCertificateInformation != null && writer.Document.SigningCertificateInformation.FiledName == this.signature.Name)
                {
                    // For the signed field, a one-byte name and a reference to certificateObjectId
                    // link the widget to the dictionary PrepareCertificate added.
                    writer.WriteName((byte)86);
                    writer.WriteReference(this.certificateObjectId);
                    // Appearance entries are written only for a visible field that is not
                    // timestamp-only. The appearance reference also needs appearance to have been
                    // set by WriteAppearance(PdfWriter).
                    if (this.signature.Visible && !writer.Document.SigningCertificateInformation.DocumentTimestampingOnly)
                    {
                        this.WriteDefaultAppearance(writer);
                        if (!base.Form.NeedsAppearances)
                        {
                            this.WriteAppearanceDictionary(writer);
                        }
                    }
                }
                // The structure parent is written only for tagged documents, a set StructParent
                // and a visible field, and is skipped when signing is timestamp-only.
                if (writer.Document.Tag != null && this.StructParent != -1 && this.signature.Visible && (writer.Document.SigningCertificateInformation == null || !writer.Document.SigningCertificateInformation.DocumentTimestampingOnly))
                {
                    StructureElement.WriteStructParent(writer, this.StructParent);
                }
            }
        }
        private void WriteDefaultAppearance(Core.BelleTor.IO.PdfWriter writer)
        {
            base.Form.NewResources.AddFont(this.signature.Font);
            base.Form.WriteDefaultResources(writer);
            // Uses a fixed 12-point size with the signature's own font and text color, after the
            // font is added to the form's resources.
            base.Form.WriteDefaultAppearance(writer, this.signature.Font, 12f, this.signature.TextColor);
        }
        private void WriteAppearanceDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteName(BelleTor.Forms.Annotation.AppearanceKey);
            writer.WriteDictionaryOpen();
            writer.WriteName(BelleTor.Forms.Annotation.NormalKey);
            writer.WriteReference(writer.Resources.Add(this.appearance));
            writer.WriteDictionaryClose();
        }
        private void WriteAppearanceCharacteristics(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteName(BelleTor.Forms.Annotation.CharacteristicsKey);
            writer.WriteDictionaryOpen();
            // Example: Rotate 90 with page angle 270 sums to 360, giving 0, so no rotation entry
            // is written; a sum of 450 gives 90. Negative remainders are also left out.
            int rotation = (this.signature.Rotate + base.PageAngle + base.TransformationGroupAngle) % 360;
            if (rotation > 0)
            {
                writer.WriteName(BelleTor.Forms.Annotation.RotationKey);
                writer.WriteNumber(rotation);
            }
            writer.WriteDictionaryClose();
        }
        internal override void WriteAppearance(Core.BelleTor.IO.PdfWriter writer)
        {
            // Renders into the writer's content buffer and keeps the result in appearance for
            // WriteAppearanceDictionary. It makes the same document checks as DrawDictionary and
            // dereferences signingInformation.
            if (writer.Document.SigningCertificateInformation != null && !writer.Document.SigningCertificateInformation.DocumentTimestampingOnly && writer.Document.SigningCertificateInformation.FiledName == this.signature.Name)
            {
                this.appearance = new FormAppearance.SignatureRenderer(this, this.width, this.height, this.signingInformation.Certificate, writer, writer.ContentBuffer);
                this.appearance.Draw();
                this.appearance.Finish();
            }
        }
        internal override void WriteAppearance(Core.BelleTor.IO.ContentWriter writer)
        {
            // && binds before ||, so this passes when the field is visible and set to Retain, or
            // whenever the form's settings resolve to Retain, whatever the field's own visibility
            // and mode.
            if (this.signature.Visible && this.signature.Output == BelleTor.Forms.OutputMode.Retain || (writer.Document.GetFormSettings().SignatureFieldsOutput == BelleTor.Forms.OutputMode.Retain || writer.Document.GetFormSettings().SignatureFieldsOutput == BelleTor.Forms.OutputMode.Inherit && writer.Document.GetFormSettings().Output == BelleTor.Forms.DocumentOutputMode.Retain))
            {
                if (writer.Document.SigningCertificateInformation != null && !writer.Document.SigningCertificateInformation.DocumentTimestampingOnly && writer.Document.SigningCertificateInformation.FiledName == this.signature.Name)
                {
                    // This rendering goes to the annotation content buffer, apart from the
                    // appearance field, and is placed in page content between q and Q after
                    // WriteTransformation sizes and positions it.
                    App.Pdf.Writing.ChunkedBufferWriter buffer = writer.DocumentWriter.AnnotationContentBuffer;
                    FormAppearance.SignatureRenderer renderer = new FormAppearance.SignatureRenderer(this, this.width, this.height, this.signingInformation.Certificate, writer.DocumentWriter, buffer);
                    renderer.Draw();
                    renderer.Finish();
                    writer.Write_q_();
                    this.WriteTransformation(writer, this.signature, this.width, this.height);
                    writer.Write_Do(renderer);
                    writer.Write_Q();
                }
            }
        }
    }
}
