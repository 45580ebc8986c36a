/*
 * A check box field that always reports having a value and gives CheckBox as its field type. All
 * other behaviour comes from WidgetFieldBase.
 */
using Graphics.BelleTor;
namespace BelleTor.Forms
{
    internal class CheckBoxFormField : WidgetFieldBase
    {
        internal CheckBoxFormField(string name, int flags, FieldActions actions) : base(name, flags, actions)
        {
        }
        public override bool HasValue
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// This is virtual, so a derived field can choose another symbol; Circle is used when none
        /// does.
        /// </summary>
        internal virtual BelleTor.PageElements.Forms.FormSymbol Symbol
        {
            get
            {
                return BelleTor.PageElements.Forms.FormSymbol.Circle;
            }
        }
        internal override Imaging.Bmp.Options.BmpBitsPerPixel FieldType
        {
            get
            {
                return Imaging.Bmp.Options.BmpBitsPerPixel.CheckBox;
            }
        }
    }
}
