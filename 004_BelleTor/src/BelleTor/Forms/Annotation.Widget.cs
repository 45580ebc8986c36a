using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.PageElements.Forms;

namespace BelleTor.Forms
{
    internal abstract partial class Annotation
    {
        private static readonly byte[] OptionsKey = Key("Opt");

        /// <summary>
        /// The widget entries of a field placed by a page element: type, flags, page, rectangle
        /// (left, bottom, right, top) and border style.
        /// </summary>
        internal void WriteWidgetEntries(PdfWriter writer, FormFieldElement element, float left, float bottom, float right, float top, int pageNumber)
        {
            writer.WriteName(PdfObjectBase.TypeKeyName);
            writer.WriteName(AnnotTypeName);
            writer.WriteName(PdfObjectBase.SubtypeKeyName);
            writer.WriteName(WidgetSubtypeName);
            if (element.AnnotationFlag != 0)
            {
                writer.WriteName(FlagsKeyName);
                writer.WriteNumber(element.AnnotationFlag);
            }
            writer.WriteName(PageKeyName);
            writer.WriteReferenceShallow(writer.GetPageObject(pageNumber));
            writer.WriteName(RectKeyName);
            writer.WriteArrayOpen();
            writer.WriteNumber(left);
            writer.WriteNumber(bottom);
            writer.WriteNumber(right);
            writer.WriteNumber(top);
            writer.WriteArrayClose();
            if (element.BorderStyle != null)
            {
                element.BorderStyle.Draw(writer);
            }
        }

        /// <summary>
        /// The appearance characteristics (/MK) of a widget placed by a page element: rotation,
        /// border and background colours.
        /// </summary>
        internal void WriteCharacteristics(PdfWriter writer, FormFieldElement element)
        {
            writer.WriteName(CharacteristicsKeyName);
            writer.WriteDictionaryOpen();
            int rotation = (element.Rotate + PageAngle + TransformationGroupAngle) % 360;
            if (rotation > 0)
            {
                writer.WriteName(RKeyName);
                writer.WriteNumber(rotation);
            }
            if (element.BorderColor != null)
            {
                writer.WriteName(BorderColorKeyName);
                element.BorderColor.WriteColorArray(writer);
            }
            if (element.BackgroundColor != null)
            {
                writer.WriteName(BackgroundColorKeyName);
                element.BackgroundColor.WriteColorArray(writer);
            }
            writer.WriteDictionaryClose();
        }

        /// <summary>
        /// The /Opt array of a choice field: [export name] pairs, or the name alone where the
        /// item has no export value.
        /// </summary>
        internal static void WriteOptions(PdfWriter writer, ChoiceItemCollection items)
        {
            writer.WriteName(OptionsKey);
            writer.WriteArrayOpen();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ExportValue != null)
                {
                    writer.WriteArrayOpen();
                    writer.WriteText(items[i].ExportValue);
                    writer.WriteText(items[i].ItemName);
                    writer.WriteArrayClose();
                }
                else
                {
                    writer.WriteText(items[i].ItemName);
                }
            }
            writer.WriteArrayClose();
        }
    }
}
