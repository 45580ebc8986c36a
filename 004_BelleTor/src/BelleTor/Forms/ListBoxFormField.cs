/*
 * Describes a choice field shown as a list, built on the Items collection a subclass supplies.
 * From the selected items it derives a comma-joined Value and the dictionary entries, and it
 * offers lookups of item names and positions. Each selection stands for its export value, or for
 * its item name when the export value is null, both in Value and in the written /V. DrawDictionary
 * writes the choice entries only for a field that does not inherit its name, then the shared field
 * entries and the base entries.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Imaging.Bmp.Options;
using BelleTor.PageElements.Forms;

namespace BelleTor.Forms
{
    /// <summary>
    /// A list box field (/FT /Ch): its items and the selected ones, which ListBoxAppearance
    /// draws highlighted.
    /// </summary>
    internal abstract class ListBoxFormField : Annotation
    {
        private static readonly byte[] ChoiceFieldTypeName = System.Text.Encoding.ASCII.GetBytes("Ch");
        private static readonly byte[] SelectedIndexesKey = System.Text.Encoding.ASCII.GetBytes("I");

        protected ListBoxFormField(string name, int flags, FieldActions actions)
            : base(name, (FormFieldFlags)flags, actions)
        {
        }

        /// <summary>
        /// The items of the list.
        /// </summary>
        internal abstract ChoiceItemCollection Items { get; }

        internal override BmpBitsPerPixel FieldType
        {
            get { return BmpBitsPerPixel.ListBox; }
        }

        internal int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// The export values (or names) of the selected items, separated by commas; null when none
        /// is selected.
        /// </summary>
        public override string Value
        {
            get
            {
                ChoiceItem[] selected = Items.GetSelectedItems();
                if (selected.Length == 0)
                {
                    return null;
                }
                string[] values = new string[selected.Length];
                for (int i = 0; i < selected.Length; i++)
                {
                    // For example, "Red" with export value "R" and "Blue" with none, both
                    // selected, give "R,Blue".
                    values[i] = selected[i].ExportValue ?? selected[i].ItemName;
                }
                return string.Join(",", values);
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

        /// <summary>
        /// The position of the item with this export value (or, lacking one, this name); -1 when
        /// there is none.
        /// </summary>
        internal int GetItemIndex(string value)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // The == test is an ordinal, case-sensitive comparison; when two items share a
                // value, the lower position is returned.
                if ((Items[i].ExportValue ?? Items[i].ItemName) == value)
                {
                    return i;
                }
            }
            return -1;
        }

        protected override void DrawDictionary(PdfWriter writer)
        {
            // A field that inherits its name leaves the type, options, value and selected
            // positions to its parent.
            if (!InheritsName)
            {
                writer.WriteName(FieldTypeKey);
                writer.WriteName(ChoiceFieldTypeName);
                WriteOptions(writer, Items);
                ChoiceItem[] selected = Items.GetSelectedItems();
                // One selection is written as a single text /V and several as an array of texts;
                // with nothing selected, /V is left out.
                if (selected.Length == 1)
                {
                    writer.WriteName(ValueKey);
                    writer.WriteText(selected[0].ExportValue ?? selected[0].ItemName);
                }
                else if (selected.Length > 1)
                {
                    writer.WriteName(ValueKey);
                    writer.WriteArrayOpen();
                    foreach (ChoiceItem item in selected)
                    {
                        writer.WriteText(item.ExportValue ?? item.ItemName);
                    }
                    writer.WriteArrayClose();
                }
                if (selected.Length > 0)
                {
                    // /I lists the selected items' positions in Items, as IndexOfItem reports
                    // them, in the order GetSelectedItems returned the items.
                    writer.WriteName(SelectedIndexesKey);
                    writer.WriteArrayOpen();
                    foreach (ChoiceItem item in selected)
                    {
                        writer.WriteNumber(Items.IndexOfItem(item));
                    }
                    writer.WriteArrayClose();
                }
            }
            // The shared field entries follow the choice entries and come before the base
            // annotation entries.
            WriteFieldEntries(writer);
            base.DrawDictionary(writer);
        }
    }
}
