/*
 * Parses a spacing declaration into a LengthValue3. The result is either a length converted to
 * points with its unit kept, or a keyword stored as 0 with a flag.
 */
using System;

namespace App.Html.Styling
{
    internal class SpacingProperty : AttributeSource
    {
        private LengthValue3 spacingLength;
        internal SpacingProperty(StyleBlock reader)
        {
            this.Apply(reader);
        }
        internal override void Apply(StyleBlock reader)
        {
            string value = null;
            // Numeric values are converted through UnitResolver with the unit recorded. Unlike
            // OffsetProperty, no separate percent flag is set.
            if (reader.IsNumeric())
            {
                value = reader.ReadValue().Trim();
                LengthValue2 metric = reader.ParseLength(value);
                spacingLength = new LengthValue3(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(metric)));
                spacingLength.MetricType = metric.PropertyUnit;
                return;
            }
            // "inherit" sets Inherited, while "normal", any other word and a missing value set
            // Normal, all with a value of 0; case is ignored.
            value = reader.ReadValue();
            spacingLength = new LengthValue3(Units.Length2.Convert(0f));
            if (value != null)
            {
                string text = value.ToLower();
                if (text == "inherit")
                {
                    spacingLength.Inherited = true;
                    return;
                }
                if (text == "normal")
                {
                    spacingLength.Normal = true;
                    return;
                }
                spacingLength.Normal = true;
                return;
            }
            else
            {
                spacingLength.Normal = true;
            }
        }
        internal LengthValue3 SpacingLength
        {
            get
            {
                return spacingLength;
            }
        }
        internal override int HashName
        {
            get
            {
                return 587060291;
            }
        }
        internal override ValueBase CssValue
        {
            get
            {
                return spacingLength;
            }
        }
    }
}
