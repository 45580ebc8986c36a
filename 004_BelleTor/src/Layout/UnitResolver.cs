/*
 * Turns relative lengths in an element's text and box styles into points, changing the style
 * objects in place. ResolveAllUnits is the entry point. It takes the font size, falls back to 12
 * when that size is zero, and passes it to private helpers for background position, borders,
 * margins, paddings and position offsets. It then handles sizes and min and max limits that are
 * given in Ems. ConvertToPoints does the arithmetic for relative units. GetValueInPoints scales
 * absolute units into points and passes relative ones through as bare numbers.
 */
namespace Layout
{
    internal abstract class UnitResolver
    {
        /// <summary>
        /// Only coordinates in Ems are resolved. The result goes to OffsetX or OffsetY, while
        /// Position.X and Position.Y keep their raw values, so 2em at 12pt gives an offset of 24.
        /// The unit is then relabelled as Points.
        /// </summary>
        static void ResolveBackgroundPosition(float fontSize, BackgroundStyle background)
        {
            if (background.Position.XUnit == App.Html.Styling.LengthUnit.Ems)
            {
                background.OffsetX = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(background.Position.X), fontSize, background.Position.XUnit);
                background.Position.XUnit = App.Html.Styling.LengthUnit.Points;
            }
            if (background.Position.YUnit == App.Html.Styling.LengthUnit.Ems)
            {
                background.OffsetY = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(background.Position.Y), fontSize, background.Position.YUnit);
                background.Position.YUnit = App.Html.Styling.LengthUnit.Points;
            }
        }

        /// <summary>
        /// All four widths go through ConvertToPoints whatever their unit. A Points width stays the
        /// same, and a Percent width is taken of the font size. Only Ems units are relabelled
        /// afterwards, so a Percent or Exs width keeps its unit label even though its value is
        /// already scaled.
        /// </summary>
        static void ResolveBorderWidths(float fontSize, CssBorder border)
        {
            border.TopWidth = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(border.TopWidth), fontSize, border.TopMetricType);
            border.BottomWidth = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(border.BottomWidth), fontSize, border.BottomMetricType);
            border.LeftWidth = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(border.LeftWidth), fontSize, border.LeftMetricType);
            border.RightWidth = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(border.RightWidth), fontSize, border.RightMetricType);
            // Relabelling comes after the conversions; if the unit were changed first,
            // ConvertToPoints would see Points and leave the value unscaled.
            if (border.TopMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                border.TopMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (border.BottomMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                border.BottomMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (border.LeftMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                border.LeftMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (border.RightMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                border.RightMetricType = App.Html.Styling.LengthUnit.Points;
            }
        }

        /// <summary>
        /// Left and right margins are always resolved. Top and bottom are resolved, or forced to
        /// zero when ignoreVerticalMargins is set. In both cases their Min, Max and Original values
        /// take the new value, so a 1em top margin at 12pt gives Top, MinTop, OriginalTop and
        /// MaxTop of 12.
        /// </summary>
        static void ResolveMargins(float fontSize, BoxMetrics margin, bool ignoreVerticalMargins)
        {
            Units.Length2 ldha;
            if (!ignoreVerticalMargins)
            {
                margin.Top = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(margin.Top), fontSize, margin.TopMetricType);
                margin.Bottom = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(margin.Bottom), fontSize, margin.BottomMetricType);
                margin.Left = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(margin.Left), fontSize, margin.LeftMetricType);
                margin.Right = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(margin.Right), fontSize, margin.RightMetricType);
                // The chained assignments set MinTop and OriginalTop from Top, then MaxTop from
                // OriginalTop, so all four match.
                margin.MinTop = margin.OriginalTop = margin.Top;
                margin.MaxTop = ldha = margin.OriginalTop;
                margin.MinBottom = margin.OriginalBottom = margin.Bottom;
                margin.MaxBottom = ldha = margin.OriginalBottom;
            }
            else
            {
                margin.Left = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(margin.Left), fontSize, margin.LeftMetricType);
                margin.Right = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(margin.Right), fontSize, margin.RightMetricType);
                // Top and bottom are dropped whatever their unit.
                margin.Top = Units.Length2.Zero;
                margin.Bottom = Units.Length2.Zero;
                margin.MinTop = margin.OriginalTop = margin.Top;
                margin.MaxTop = ldha = margin.OriginalTop;
                margin.MinBottom = margin.OriginalBottom = margin.Bottom;
                margin.MaxBottom = ldha = margin.OriginalBottom;
            }
            // Relabelling happens after both branches, so a zeroed top margin that was in Ems is
            // also marked as Points.
            if (margin.TopMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                margin.TopMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (margin.BottomMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                margin.BottomMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (margin.LeftMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                margin.LeftMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (margin.RightMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                margin.RightMetricType = App.Html.Styling.LengthUnit.Points;
            }
        }

        /// <summary>
        /// Same pattern as the borders: each side goes through ConvertToPoints with its own unit,
        /// and then only sides in Ems are relabelled as Points.
        /// </summary>
        static void ResolvePaddings(float fontSize, BoxSpacing padding)
        {
            padding.Top = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(padding.Top), fontSize, padding.TopMetricType);
            padding.Bottom = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(padding.Bottom), fontSize, padding.BottomMetricType);
            padding.Left = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(padding.Left), fontSize, padding.LeftMetricType);
            padding.Right = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(padding.Right), fontSize, padding.RightMetricType);
            if (padding.TopMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                padding.TopMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (padding.BottomMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                padding.BottomMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (padding.LeftMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                padding.LeftMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (padding.RightMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                padding.RightMetricType = App.Html.Styling.LengthUnit.Points;
            }
        }

        /// <summary>
        /// Each offset that is set and not a percentage is converted with the font size. Percentage
        /// offsets are left untouched, so the Percent branch of ConvertToPoints is never reached
        /// from here.
        /// </summary>
        static void ResolvePositionOffsets(float fontSize, BoxStyle boxStyles)
        {
            if ((boxStyles.Left != null) && (boxStyles.LeftMetricType != App.Html.Styling.LengthUnit.Percent))
            {
                boxStyles.Left = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle((Units.Length2)boxStyles.Left), fontSize, boxStyles.LeftMetricType);
            }
            if ((boxStyles.Right != null) && (boxStyles.RightMetricType != App.Html.Styling.LengthUnit.Percent))
            {
                boxStyles.Right = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle((Units.Length2)boxStyles.Right), fontSize, boxStyles.RightMetricType);
            }
            if ((boxStyles.Top != null) && (boxStyles.TopMetricType != App.Html.Styling.LengthUnit.Percent))
            {
                boxStyles.Top = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle((Units.Length2)boxStyles.Top), fontSize, boxStyles.TopMetricType);
            }
            if ((boxStyles.Bottom != null) && (boxStyles.BottomMetricType != App.Html.Styling.LengthUnit.Percent))
            {
                boxStyles.Bottom = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle((Units.Length2)boxStyles.Bottom), fontSize, boxStyles.BottomMetricType);
            }
            if (boxStyles.TopMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                boxStyles.TopMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (boxStyles.BottomMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                boxStyles.BottomMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (boxStyles.LeftMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                boxStyles.LeftMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (boxStyles.RightMetricType == App.Html.Styling.LengthUnit.Ems)
            {
                boxStyles.RightMetricType = App.Html.Styling.LengthUnit.Points;
            }
        }

        /// <summary>
        /// Converts given value to metric type point based on parent elements size.
        /// </summary>
        /// <param name="value">Element value.</param>
        /// <param name="parentSize">Parents size.</param>
        /// <param name="metricType">Type of metric.</param>
        /// <returns>Converted element value.</returns>
        internal static Units.Length2 ConvertToPoints(float value, float parentSize, App.Html.Styling.LengthUnit metricType)
        {
            float lconvertedval = value;
            // Ems multiply by parentSize and Exs by half of it. Percent takes parentSize/100, but
            // only for values above zero. Any other unit is returned as given. With parentSize 12,
            // 1.5em gives 18, 2ex gives 12, 50% gives 6, and -10% stays -10.
            switch (metricType)
            {
                case App.Html.Styling.LengthUnit.Ems:
                    lconvertedval = value * parentSize;
                    break;
                case App.Html.Styling.LengthUnit.Percent:
                    if (value > 0.0)
                    {
                        lconvertedval = (float)(value * parentSize / 100.0);
                    }
                    break;
                case App.Html.Styling.LengthUnit.Exs:
                    lconvertedval = value * (float)((parentSize / 2.0));
                    break;
            }
            return Units.Length2.FromSingle(lconvertedval);
        }

        /// <summary>
        /// Converts given value to metric type point.
        /// </summary>
        /// <param name="valueHolder">Element value.</param>
        /// <returns>Converted element value.</returns>
        internal static Units.Length2 GetValueInPoints(App.Html.Styling.StyleValueHolder valueHolder)
        {
            App.Html.Styling.LengthValue2 lelementvalue;
            float lconvertedval = 0;
            lelementvalue = valueHolder.Value;
            // Absolute units are scaled to points: centimeters by 28.346457 (72/2.54), inches by
            // 72, picas by 12 and millimeters by 2.8346457. So 2in gives 144 and 10mm gives about
            // 28.35. Percent, Points, Ems and Exs pass through as bare numbers. Any other unit is
            // multiplied by 0.75, so 16 becomes 12.
            switch (lelementvalue.PropertyUnit)
            {
                case App.Html.Styling.LengthUnit.Centimeters:
                    lconvertedval = lelementvalue.PropertyValue * 28.346457f;
                    break;
                case App.Html.Styling.LengthUnit.Inches:
                    lconvertedval = lelementvalue.PropertyValue * 72;
                    break;
                case App.Html.Styling.LengthUnit.Picas:
                    lconvertedval = lelementvalue.PropertyValue * 12;
                    break;
                case App.Html.Styling.LengthUnit.Millimeters:
                    lconvertedval = lelementvalue.PropertyValue * 2.8346457f;
                    break;
                case App.Html.Styling.LengthUnit.Percent:
                case App.Html.Styling.LengthUnit.Points:
                case App.Html.Styling.LengthUnit.Ems:
                case App.Html.Styling.LengthUnit.Exs:
                    {
                        lconvertedval = lelementvalue.PropertyValue;
                        break;
                    }
                default:
                    lconvertedval = lelementvalue.PropertyValue * 0.75f;
                    break;
            }

            return Units.Length2.FromSingle(lconvertedval);
        }

        /// <summary>
        /// Converts TextIndent size parameter from metric type percentage into
        /// metric type point and from metric type relative font size into metric type point.
        /// </summary>
        /// <param name="styles">Element styles.</param>
        /// <param name="parentBoxStyles">Parent box styles.</param>
        internal static void ResolveTextIndent(TextStyle styles, BoxStyle parentBoxStyles)
        {
            // Nothing changes when TextIndent is unset or its unit is neither Percent nor Ems.
            if (styles.TextIndent != null)
            {
                switch (styles.TextIndentMetricType)
                {
                    // A percentage is taken of the parent's width, so 10% of 200 gives 20. Without
                    // a parent width, the value and its Percent unit are left as they are.
                    case App.Html.Styling.LengthUnit.Percent:
                        if ((parentBoxStyles.Width != null))
                        {
                            styles.TextIndent = Units.Length2.FromSingle((float)Units.Length2.FromSingle(parentBoxStyles.Width!.Value) * ((float)Units.Length2.FromSingle(styles.TextIndent!.Value) / 100));
                            styles.TextIndentMetricType = App.Html.Styling.LengthUnit.Points;
                        }
                        break;
                    // Ems use the element's own font size without the 12pt fallback. So 2em at
                    // 12pt gives 24, but a zero font size gives zero.
                    case App.Html.Styling.LengthUnit.Ems:
                        styles.TextIndent = Units.Length2.FromSingle((float)Units.Length2.FromSingle(styles.TextIndent!.Value) * (float)Units.Length2.FromSingle(styles.Font.FontSize));
                        styles.TextIndentMetricType = App.Html.Styling.LengthUnit.Points;
                        break;
                }
            }
        }

        /// <summary>
        /// Converts WordSize and LetterSpace parameters from metric type percentage into
        /// metric type point and from metric type relative font size into metric type point.
        /// Also converts box paddings margins borders and positions.
        /// </summary>
        /// <param name="styles">Content styles.</param>
        /// <param name="boxStyles">Box styles.</param>
        /// <param name="ignoreVerticalMargins">Whether the top and bottom margins are dropped.</param>
        internal static void ResolveAllUnits(TextStyle styles, BoxStyle boxStyles, bool ignoreVerticalMargins)
        {
            var lfont = styles.Font;
            var lfontsize = lfont.FontSize;
            // A zero font size falls back to 12 so that relative units still have a usable base;
            // every helper below uses this one value.
            if (Units.Length2.Equal(lfontsize, Units.Length2.Zero))
            {
                lfontsize = Units.Length2.FromSingle(12);
            }

            var lfontsizeinpoints = (float)Units.Length2.FromSingle(lfontsize);

            // LetterSpace and WordSpace are read through casts that expect a value. Their unit is
            // then set to Points unconditionally, unlike the box values below, where only Ems
            // units are relabelled.
            styles.LetterSpace = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle((Units.Length2)styles.LetterSpace!), lfontsizeinpoints, styles.LetterSpaceUnitType);
            styles.LetterSpaceUnitType = App.Html.Styling.LengthUnit.Points;
            styles.WordSpace = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle((Units.Length2)styles.WordSpace!), lfontsizeinpoints, styles.WordSpaceUnitType);
            styles.WordSpaceUnitType = App.Html.Styling.LengthUnit.Points;
            // The helpers change the nested style objects of boxStyles directly and return
            // nothing.
            ResolveBackgroundPosition(lfontsizeinpoints, boxStyles.Background);
            ResolveBorderWidths(lfontsizeinpoints, boxStyles.Border);
            ResolveMargins(lfontsizeinpoints, boxStyles.Margin, ignoreVerticalMargins);
            ResolvePaddings(lfontsizeinpoints, boxStyles.Padding);
            // Position offsets are resolved only for absolute and relative boxes; any other
            // position keeps its raw offsets.
            switch (boxStyles.Position)
            {
                case App.Html.Styling.PositionKind.Absolute:
                case App.Html.Styling.PositionKind.Relative:
                    ResolvePositionOffsets(lfontsizeinpoints, boxStyles);
                    break;
            }
            // Height and Width are converted only when set and given in Ems. Sizes in other units,
            // including percentages, are left unchanged here.
            if ((boxStyles.Height != null) && (boxStyles.HeightMetricType == App.Html.Styling.LengthUnit.Ems))
            {
                boxStyles.Height = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle((Units.Length2)boxStyles.Height!), lfontsizeinpoints, boxStyles.HeightMetricType);
                boxStyles.HeightMetricType = App.Html.Styling.LengthUnit.Points;
            }
            // Min and max limits of zero or less count as unset and are not converted; only limits
            // given in Ems are scaled.
            if (Units.Length2.GreaterThan(boxStyles.MaxHeight, Units.Length2.Zero) && (boxStyles.MaxHeightMetricType == App.Html.Styling.LengthUnit.Ems))
            {
                boxStyles.MaxHeight = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(boxStyles.MaxHeight), lfontsizeinpoints, boxStyles.MaxHeightMetricType);
                boxStyles.MaxHeightMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (Units.Length2.GreaterThan(boxStyles.MinHeight, Units.Length2.Zero) && (boxStyles.MinHeightMetricType == App.Html.Styling.LengthUnit.Ems))
            {
                boxStyles.MinHeight = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(boxStyles.MinHeight), lfontsizeinpoints, boxStyles.MinHeightMetricType);
                boxStyles.MinHeightMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if ((boxStyles.Width != null) && (boxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Ems))
            {
                boxStyles.Width = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle((Units.Length2)boxStyles.Width!), lfontsizeinpoints, boxStyles.WidthMetricType);
                boxStyles.WidthMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (Units.Length2.GreaterThan(boxStyles.MaxWidth, Units.Length2.Zero) && (boxStyles.MaxWidthMetricType == App.Html.Styling.LengthUnit.Ems))
            {
                boxStyles.MaxWidth = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(boxStyles.MaxWidth), lfontsizeinpoints, boxStyles.MaxWidthMetricType);
                boxStyles.MaxWidthMetricType = App.Html.Styling.LengthUnit.Points;
            }
            if (Units.Length2.GreaterThan(boxStyles.MinWidth, Units.Length2.Zero) && (boxStyles.MinWidthMetricType == App.Html.Styling.LengthUnit.Ems))
            {
                boxStyles.MinWidth = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(boxStyles.MinWidth), lfontsizeinpoints, boxStyles.MinWidthMetricType);
                boxStyles.MinWidthMetricType = App.Html.Styling.LengthUnit.Points;
            }
        }
    }
}
