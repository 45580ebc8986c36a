/*
 * Writes the dictionary of a text-entry field: when the field does not inherit its name, it writes
 * the field type and, for any alignment but left, the quadding, then the shared field entries and
 * the base annotation entries. Align and FormFieldAlign return the same stored alignment.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Imaging.Bmp.Options;

namespace BelleTor.Forms
{
    /// <summary>
    /// Base of the text-entry fields (/FT /Tx): the field type and the quadding (/Q) of the text.
    /// A child that inherits its name takes both from its parent.
    /// </summary>
    internal abstract class ComboBoxFormField : Annotation
    {
        private static readonly byte[] TextFieldTypeName = System.Text.Encoding.ASCII.GetBytes("Tx");
        private static readonly byte[] QuaddingKey = System.Text.Encoding.ASCII.GetBytes("Q");
        private readonly FieldAlignment align;

        protected ComboBoxFormField(string name, FieldAlignment align, int flags, FieldActions actions)
            : base(name, (FormFieldFlags)flags, actions)
        {
            this.align = align;
        }

        internal FieldAlignment Align
        {
            get { return align; }
        }

        internal FieldAlignment FormFieldAlign
        {
            get { return align; }
        }

        internal override BmpBitsPerPixel FieldType
        {
            get { return BmpBitsPerPixel.TextField; }
        }

        protected override void DrawDictionary(PdfWriter writer)
        {
            if (!InheritsName)
            {
                writer.WriteName(FieldTypeKey);
                writer.WriteName(TextFieldTypeName);
                // Left is not written because it is the PDF default quadding, so a left-aligned
                // field carries no /Q entry.
                if (align != FieldAlignment.Left)
                {
                    writer.WriteName(QuaddingKey);
                    // The alignment is written as its enum's number.
                    writer.WriteNumber((int)align);
                }
            }
            // The shared field entries come after the type and quadding and before the base
            // annotation entries.
            WriteFieldEntries(writer);
            base.DrawDictionary(writer);
        }
    }
}
