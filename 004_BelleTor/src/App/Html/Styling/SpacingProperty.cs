using System;

namespace App.Html.Styling
{
    /// <summary>
    /// Parses a spacing length. Any keyword other than inherit, and a missing value, counts as
    /// normal with a value of 0.
    /// </summary>
    internal class SpacingProperty : AttributeSource
    {
        private SpacingValue spacingLength;
        internal SpacingProperty(StyleBlock reader)
        {
            this.Parse(reader);
        }
        internal override void Parse(StyleBlock reader)
        {
            string value = null;
            if (reader.IsLengthValue())
            {
                value = reader.ReadValue().Trim();
                LengthValue2 metric = reader.ParseLength(value);
                spacingLength = new SpacingValue(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(metric)));
                spacingLength.MetricType = metric.PropertyUnit;
                return;
            }
            value = reader.ReadKeyword();
            spacingLength = new SpacingValue(Units.Length2.Convert(0f));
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
        internal SpacingValue SpacingLength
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
