using BelleTor.Forms;

namespace Graphics.BelleTor
{
    /// <summary>
    /// The output document's form field tree and its tagging switch.
    /// </summary>
    internal partial class PdfResources
    {
        /// <summary>
        /// The document's root structure element. While it is set the document is tagged: page
        /// content is written as marked content and the structure tree is drawn.
        /// </summary>
        internal StructureElement Tag { get; set; }

        /// <summary>
        /// The kids collection that a field named names[0].….names[count] belongs to: the form's
        /// top-level fields for count 0, else the kids of the field names[0..count-1]. A missing
        /// parent is added as a field that only holds kids.
        /// </summary>
        internal FieldCollection GetFieldCollection(string[] names, int count)
        {
            FieldCollection fields = GetFormSettings().Fields;
            for (int i = 0; i < count; i++)
            {
                Annotation parent = fields[names[i]];
                if (parent == null)
                {
                    parent = new FieldGroup(names[i]);
                    fields.Add(parent);
                }
                fields = parent.ChildFields;
            }
            return fields;
        }
    }
}
