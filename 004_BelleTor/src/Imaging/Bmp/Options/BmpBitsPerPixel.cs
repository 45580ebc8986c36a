/*
 * Eight numbered values, 0 through 7, plus form-field names that alias them; value 3 has no alias,
 * and None (0) is the default.
 */
namespace Imaging.Bmp.Options
{
    internal enum BmpBitsPerPixel
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4,

        Value5 = 5,

        Value6 = 6,

        Value7 = 7,

        // The form-field types the fields report through FieldType.
        None = Value0,

        PushButton = Value1,

        CheckBox = Value2,

        TextField = Value4,

        ComboBox = Value5,

        ListBox = Value6,

        Signature = Value7
    }
}
