/*
 * Parses one offset declaration into a LengthWithAuto. A numeric value becomes a length in points
 * with its unit kept and a percent flag; a keyword becomes inherit or auto. HashName is the key
 * under which the matcher stores this entry.
 */
using System;

namespace App.Html.Styling
{
    internal class OffsetProperty : AttributeSource
    {
        private LengthWithAuto leftLength;
        internal OffsetProperty(StyleBlock reader)
        {
            Apply(reader);
        }
        internal override void Apply(StyleBlock reader)
        {
            string value = null;
            // The reader decides whether the value is numeric before the text is read. The numeric
            // branch trims the text, and no range check is made here, so a negative length keeps
            // its sign.
            if (reader.IsNumeric())
            {
                value = reader.ReadValue().Trim();
                LengthValue2 metric = reader.ParseLength(value);
                leftLength = new LengthWithAuto(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(metric)));
                leftLength.MetricType = metric.PropertyUnit;
                if (metric.PropertyUnit == LengthUnit.Percent)
                {
                    leftLength.Percentage = true;
                    return;
                }
            }
            else
            {
                // Non-numeric values start at 0. "inherit" sets Inherited, while "auto", any other
                // word and a missing value all set Auto; case is ignored.
                value = reader.ReadValue();
                leftLength = new LengthWithAuto(Units.Length2.Convert(0f));
                if (value != null)
                {
                    string text = value.ToLower();
                    if (text == "inherit")
                    {
                        leftLength.Inherited = true;
                        return;
                    }
                    if (text == "auto")
                    {
                        leftLength.Auto = true;
                        return;
                    }
                    leftLength.Auto = true;
                    return;
                }
                else
                {
                    leftLength.Auto = true;
                }
            }
        }
        internal LengthWithAuto LeftLength
        {
            get
            {
                return leftLength;
            }
        }
        internal override int HashName
        {
            get
            {
                return 7021096;
            }
        }
        internal override ValueBase CssValue
        {
            get
            {
                return leftLength;
            }
        }
    }
}
