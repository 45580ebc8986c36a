/*
 * Wraps a source text or choice field so that it is written out as a merged form field annotation.
 * The constructor copies the name, flags and the optional TU and TM texts from the source.
 * DrawDictionary first attaches the source's structure element when that is allowed, then writes
 * the entries in a fixed order: additional actions, the source's common and value entries, the
 * base entries, default appearance and resources, the widget entries, and last the StructParent
 * entry. The page link comes from the page number given at construction.
 */
using BelleTor.Merger.Forms;
using Imaging.Bmp.Options;

namespace FormMerging
{
    /// <summary>
    /// Writes a source text or choice field into the output: its widget entries as
    /// WidgetAnnotationAdapter writes those of a push button, and its field type and value
    /// entries as the source gives them.
    /// </summary>
    internal class MergedTextField : BelleTor.Forms.Annotation
    {
        /// <summary>
        /// The field whose entries DrawDictionary writes; PdfFormField also hands it out.
        /// </summary>
        private readonly TextField sourceField;
        /// <summary>
        /// Number of the page whose object the P entry references; 0 or less writes no P entry.
        /// </summary>
        private readonly int targetPage;

        internal MergedTextField(TextField field, int pageNumber)
            : base(field.Name, (BelleTor.Forms.FormFieldFlags)field.Flags, null)
        {
            IsAnnotation = field.IsWidget;
            sourceField = field;
            targetPage = pageNumber;
            // TU and TM are optional; when absent, AlternateName and MappingName keep whatever the
            // base constructor set.
            if (field.TU != null)
            {
                AlternateName = field.TU.GetText();
            }
            if (field.TM != null)
            {
                MappingName = field.TM.GetText();
            }
            TWithEmptyString = field.TWithEmptyString;
        }

        internal override AnnotationField PdfFormField
        {
            get { return sourceField; }
        }

        internal override BmpBitsPerPixel FieldType
        {
            get { return BmpBitsPerPixel.TextField; }
        }

        protected override void DrawDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            // A shared structure element is kept only when the output has a structure tree and the
            // widget is included.
            if (sourceField.HasStructParent && writer.Document.StructureTreeRoot != null)
            {
                Graphics.BelleTor.StructureElement structureElement = sourceField.RelatedStructureElement;
                // Three more conditions must all hold: the source has a related element, the base
                // requires a StructParent, and the widget is included. Otherwise StructureElement
                // stays unset and the StructParent step at the end is skipped.
                if (structureElement != null && IsStructParentRequired && sourceField.IncludeWidget)
                {
                    StructureElement = structureElement;
                    // The element gets the 0-based index of the source's original page, so page 1
                    // gives 0.
                    structureElement.OnEvent(this, sourceField.GetOriginalPageNumber() - 1);
                    writer.Document.StructureTreeRoot.AddElement(structureElement);
                }
            }
            // Additional actions are written only when form JavaScript is on for the source and it
            // has an AA dictionary; its entries are wrapped in a new dictionary.
            if (sourceField.FormJavaScript && sourceField.AA != null)
            {
                writer.WriteName(AdditionalActionsKey);
                writer.WriteDictionaryOpen();
                sourceField.AA.WriteEntries(writer);
                writer.WriteDictionaryClose();
            }
            sourceField.WriteCommonEntries(writer);
            sourceField.WriteValueEntries(writer);
            base.DrawDictionary(writer);
            // The default appearance is always written; the default resources are written only
            // when the source has some.
            Form.WriteDefaultAppearance(writer, sourceField.GetDefaultAppearance());
            if (sourceField.GetDefaultResources() != null)
            {
                Form.WriteDefaultResources(writer, sourceField.GetDefaultResources());
            }
            if (sourceField.AP != null)
            {
                writer.WriteName(AppearanceKey);
                sourceField.AP.WriteTo(writer);
            }
            if (sourceField.AS != null)
            {
                writer.WriteName(AppearanceStateKey);
                sourceField.AS.WriteTo(writer);
            }
            if (targetPage > 0)
            {
                // Single-byte name P, followed by a shallow reference to the target page's object.
                writer.WriteName((byte)'P');
                writer.WriteReferenceShallow(writer.GetPageObject(targetPage));
            }
            if (sourceField.MK != null)
            {
                writer.WriteName(CharacteristicsKey);
                sourceField.MK.WriteTo(writer);
            }
            if (sourceField.BS != null)
            {
                writer.WriteName(BorderStyleKey);
                sourceField.BS.WriteTo(writer);
            }
            // A StructParent of -1 means there is no index, so nothing is written.
            if (StructureElement != null && StructParent != -1)
            {
                StructureElement.WriteStructParent(writer, StructParent);
            }
        }
    }
}
