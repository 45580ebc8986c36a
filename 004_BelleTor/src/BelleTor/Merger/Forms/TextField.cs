using Core.BelleTor.IO;
using FormMerging;
using PdfMerging;

namespace BelleTor.Merger.Forms
{
    /// <summary>
    /// A text field (/FT /Tx) or choice field (/FT /Ch) read from an existing document. Its merged
    /// field (MergedTextField) writes the widget entries that SourceFormField reads and the value
    /// entries below.
    /// </summary>
    internal class TextField : SourceFormField
    {
        /// <summary>
        /// The field type, value, quadding, length and options: the entries of a text or choice
        /// field that a kid inherits from its parent.
        /// </summary>
        private static readonly string[] ValueEntries = { "FT", "V", "DV", "Q", "MaxLen", "Opt", "TI", "I" };

        internal TextField(AcroForm form, int objectNumber, AnnotationField parent, PdfDictionary dictionary)
            : base(form, objectNumber, parent, dictionary)
        {
        }

        internal override global::BelleTor.Forms.Annotation CreateFormField(int pageNumber)
        {
            return new MergedTextField(this, pageNumber);
        }

        /// <summary>
        /// Writes each value entry of the field, or of the nearest parent that has it.
        /// </summary>
        internal void WriteValueEntries(PdfWriter writer)
        {
            foreach (string key in ValueEntries)
            {
                PdfObject2 value = FindInherited(NameObjectBase.ComputeKey(key));
                if (value != null)
                {
                    writer.WriteName(key);
                    value.WriteTo(writer);
                }
            }
        }

        private PdfObject2 FindInherited(int key)
        {
            PdfObject2 value = Dictionary.FindValue(key);
            if (value == null && Parent is TextField)
            {
                return ((TextField)Parent).FindInherited(key);
            }
            return value;
        }
    }
}
