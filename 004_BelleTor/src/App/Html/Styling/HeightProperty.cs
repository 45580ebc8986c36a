/*
 * Parses a line-height declaration into a LineHeightValue. Flags record whether it is a plain
 * number, a percentage, a length converted to points, normal or inherit. The value can also be set
 * directly through HeightValue, and HashName is the key that the matcher and resolver use to find
 * this entry.
 */
using System;

namespace App.Html.Styling
{
    internal class HeightProperty : AttributeSource
    {
        private LineHeightValue heightValue;
        /// <summary>
        /// Leaves heightValue null until a caller sets HeightValue.
        /// </summary>
        internal HeightProperty()
        {
        }
        internal HeightProperty(StyleBlock reader)
        {
            this.Apply(reader);
        }
        internal override void Apply(StyleBlock reader)
        {
            string text = null;
            text = reader.ReadValue();
            if (text != null)
            {
                text = text.Trim();
                // Only a value starting with a digit or a sign is parsed as a number. Anything
                // else, ".5" included, goes to the keyword branch.
                if (text.Length > 0 && (char.IsNumber(text[0]) || text[0] == '+' || text[0] == '-'))
                {
                    LengthValue2 metric = reader.ParseLength(text);
                    // Negative heights become 0 with no flags set, so "-2px" is stored as 0.
                    if (metric.PropertyValue < 0f)
                    {
                        this.heightValue = new LineHeightValue(Units.Length2.Convert(0f));
                        return;
                    }
                    // Units other than plain numbers are converted through
                    // UnitResolver.GetValueInPoints. The unit is kept, and a percent also sets
                    // Percentage, for later resolution against the font size.
                    if (metric.PropertyUnit != LengthUnit.Number)
                    {
                        this.heightValue = new LineHeightValue(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(metric)));
                        if (metric.PropertyUnit == LengthUnit.Percent)
                        {
                            this.heightValue.Percentage = true;
                        }
                        this.heightValue.Length = metric.PropertyUnit;
                        return;
                    }
                    // A unitless number is stored as the number itself with Number set, so "1.5"
                    // stores 1.5.
                    this.heightValue = new LineHeightValue(Units.Length2.Convert(metric.PropertyValue));
                    this.heightValue.Number = true;
                    return;
                }
                else if (text != null)
                {
                    // Keywords, ignoring case: "normal" gives 1 with Normal, "inherit" gives 1
                    // with Inherited, and any other word gives 0 with Normal.
                    this.heightValue = new LineHeightValue(Units.Length2.Convert(0f));
                    string text2 = text.ToLower();
                    if (text2 == "normal")
                    {
                        this.heightValue = new LineHeightValue(Units.Length2.Convert(1f));
                        this.heightValue.Normal = true;
                        return;
                    }
                    if (text2 != "inherit")
                    {
                        this.heightValue.Normal = true;
                        return;
                    }
                    this.heightValue = new LineHeightValue(Units.Length2.Convert(1f));
                    this.heightValue.Inherited = true;
                    return;
                }
            }
            // A missing value gives 0 with Normal.
            this.heightValue = new LineHeightValue(Units.Length2.Convert(0f));
            this.heightValue.Normal = true;
        }
        internal LineHeightValue HeightValue
        {
            get
            {
                return this.heightValue;
            }
            set
            {
                this.heightValue = value;
            }
        }
        internal override int HashName
        {
            get
            {
                return 1652275116;
            }
        }
        internal override ValueBase CssValue
        {
            get
            {
                return this.heightValue;
            }
        }
    }
}
