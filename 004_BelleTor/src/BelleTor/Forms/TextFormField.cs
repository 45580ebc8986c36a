using Core.BelleTor.IO;
using Graphics.BelleTor;
using Imaging.Bmp.Options;
using BelleTor.PageElements.Forms;

namespace BelleTor.Forms
{
    /// <summary>
    /// A combo box field (/FT /Ch with the Combo flag): its items, and the item shown in its
    /// text box, which TextFieldAppearance draws.
    /// </summary>
    internal abstract class TextFormField : Annotation
    {
        private static readonly byte[] ChoiceFieldTypeName = System.Text.Encoding.ASCII.GetBytes("Ch");

        protected TextFormField(string name, int flags, FieldActions actions)
            : base(name, (FormFieldFlags)flags, actions)
        {
        }

        /// <summary>
        /// The items of the list the box opens.
        /// </summary>
        internal abstract ChoiceItemCollection Items { get; }

        internal override BmpBitsPerPixel FieldType
        {
            get { return BmpBitsPerPixel.ComboBox; }
        }

        /// <summary>
        /// The name of the item shown, the first selected one; empty when none is selected.
        /// </summary>
        internal string Default
        {
            get
            {
                ChoiceItem[] selected = Items.GetSelectedItems();
                return selected.Length > 0 ? selected[0].ItemName : string.Empty;
            }
        }

        public override string Value
        {
            get
            {
                ChoiceItem[] selected = Items.GetSelectedItems();
                if (selected.Length == 0)
                {
                    return null;
                }
                return selected[0].ExportValue ?? selected[0].ItemName;
            }
        }

        /// <summary>
        /// The names of the items, in list order.
        /// </summary>
        internal string[] GetItemNames()
        {
            string[] names = new string[Items.Count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = Items[i].ItemName;
            }
            return names;
        }

        protected override void DrawDictionary(PdfWriter writer)
        {
            if (!InheritsName)
            {
                writer.WriteName(FieldTypeKey);
                writer.WriteName(ChoiceFieldTypeName);
                WriteOptions(writer, Items);
                if (Value != null)
                {
                    writer.WriteName(ValueKey);
                    writer.WriteText(Value);
                }
            }
            WriteFieldEntries(writer);
            base.DrawDictionary(writer);
        }
    }
}
