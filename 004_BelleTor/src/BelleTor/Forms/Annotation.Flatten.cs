using Core.BelleTor.IO;
using Units;
using Graphics.BelleTor;
using BelleTor.PageElements.Forms;

namespace BelleTor.Forms
{
    internal abstract partial class Annotation
    {
        /// <summary>
        /// Places an appearance of width by height drawn for element into the page content (cm):
        /// at the element's box on the page, turned by the element's, the page's and the
        /// transformation group's rotation, as a viewer shows the widget.
        /// </summary>
        internal void WriteTransformation(ContentWriter writer, FormFieldElement element, float width, float height)
        {
            PageBase dimensions = writer.Dimensions;
            bool sideways = element.Rotate % 360 == 90 || element.Rotate % 360 == 270;
            float llx = dimensions.GetPdfX(element.X, element.RelativeTo, element.IgnoreMargins);
            float lly = dimensions.GetPdfY(element.Y, element.RelativeTo, element.IgnoreMargins);
            float urx = dimensions.GetPdfX(element.X + (sideways ? element.Height : element.Width), element.RelativeTo, element.IgnoreMargins);
            float ury = dimensions.GetPdfY(element.Y + (sideways ? element.Width : element.Height), element.RelativeTo, element.IgnoreMargins);
            BoundingBox2 rect = dimensions.GetBoundingBox(llx, lly, urx, ury);
            switch ((element.Rotate + PageAngle + TransformationGroupAngle) % 360)
            {
                case 90:
                    writer.Write_cm(0f, 1f, -1f, 0f, rect.minX + height, rect.minY);
                    break;
                case 180:
                    writer.Write_cm(-1f, 0f, 0f, -1f, rect.minX + width, rect.minY + height);
                    break;
                case 270:
                    writer.Write_cm(0f, -1f, 1f, 0f, rect.minX, rect.minY + width);
                    break;
                default:
                    writer.Write_cm(rect.minX, rect.minY);
                    break;
            }
        }
    }
}
