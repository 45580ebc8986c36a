using Imaging.Bmp.Options;

namespace BelleTor.Forms
{
    /// <summary>
    /// A non-terminal form field: a name that only holds kids ("a" of a field named "a.b").
    /// </summary>
    internal class FieldGroup : Annotation
    {
        internal FieldGroup(string name)
            : base(name, (FormFieldFlags)0, null)
        {
        }

        internal override BmpBitsPerPixel FieldType
        {
            get { return BmpBitsPerPixel.None; }
        }
    }
}
