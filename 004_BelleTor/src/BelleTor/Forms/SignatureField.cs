/*
 * Writes a signature field's dictionary: first the field type entry unless a signature parent
 * already supplies it, then any additional actions, then the base annotation entries.
 */
using Graphics.BelleTor;
namespace BelleTor.Forms
{
    internal abstract class SignatureField : Annotation
    {
        private static byte[] signatureTypeName = new byte[] { (byte)83, (byte)105, (byte)103 };
        internal SignatureField(string name, int flags, FieldActions actions) : base(name, (FormFieldFlags)flags, actions)
        {
        }
        protected override void DrawDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            // A kid of a signature field inherits the field type from its parent, so only
            // top-level fields and kids of other kinds of parent write it.
            if (this.Parent == null || !(this.Parent is BelleTor.Forms.SignatureField))
            {
                writer.WriteName(BelleTor.Forms.Annotation.FieldTypeKey);
                writer.WriteName(BelleTor.Forms.SignatureField.signatureTypeName);
            }
            if (this.AdditionalAction != null)
            {
                this.WriteAdditionalActions(writer);
            }
            base.DrawDictionary(writer);
        }
        internal override Imaging.Bmp.Options.BmpBitsPerPixel FieldType
        {
            get
            {
                return Imaging.Bmp.Options.BmpBitsPerPixel.Signature;
            }
        }
    }
}
