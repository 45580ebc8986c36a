/*
 * Supplies the built-in font and line-height adjustments for layout elements, chosen by the
 * element's Id. GetElementProperties dispatches to one Apply helper, which changes the element's
 * TextStyle font in place and returns a ResourceReference of font entries, or null when the Id
 * needs none. AdjustFontSize turns relative font sizes into points, using the parent or the
 * nearest ancestor that has its own size. UpdateLineHeight resolves relative line heights against
 * the font size as it stands, so its result depends on that size being settled first. Every method
 * is static.
 */
using System;

namespace App.Html.Styling
{
    internal abstract class StyleResolver
    {
        /// <summary>
        /// Walks up from the parent to the first ancestor that set its own font size and returns
        /// that size, or 12 when none did. Example: a parent without its own size and a grandparent
        /// with its own 16 give 16.
        /// </summary>
        private static float GetInheritedFontSize(Layout.LayoutElement element)
        {
            float result = 12f;
            Layout.LayoutElement parent = element.ParentLayoutElement;
            while (parent != null)
            {
                if (parent.OwnFontSize)
                {
                    result = (float)Units.Length2.Convert(((Layout.TextStyle)parent.Styles).Font.FontSize);
                    break;
                }
                parent = parent.ParentLayoutElement;
            }
            return result;
        }
        /// <summary>
        /// Returns the first step above size. For example, 13 gives 13.5, 20 gives 24, exactly 12
        /// gives 13.5, and anything from 54 up gives 82.
        /// </summary>
        private static Units.Length2 GetFontSizeStep(float size)
        {
            if (size < 8f)
            {
                return Units.Length2.Convert(7.5);
            }
            if (size < 10f)
            {
                return Units.Length2.Convert(10f);
            }
            if (size < 12f)
            {
                return Units.Length2.Convert(12f);
            }
            if (size < 14f)
            {
                return Units.Length2.Convert(13.5);
            }
            if (size < 18f)
            {
                return Units.Length2.Convert(18f);
            }
            if (size < 24f)
            {
                return Units.Length2.Convert(24f);
            }
            if (size < 36f)
            {
                return Units.Length2.Convert(36f);
            }
            if (size < 54f)
            {
                return Units.Length2.Convert(54f);
            }
            return Units.Length2.Convert(82f);
        }
        /// <summary>
        /// Rebuilds a font entry array in a fixed six-slot order, whatever the source order,
        /// copying each value whose hash matches a slot. The Apply helpers rely on these indexes:
        /// slot 1 for the style, 2 for the weight, 3 for the size and 5 for the family. Slot 4 uses
        /// the same hash as HeightProperty. Slots without a match keep a null value.
        /// </summary>
        private static HashedStyleEntry<FontValueBase>[] ExpandFontEntries(HashedStyleEntry<FontValueBase>[] source)
        {
            HashedStyleEntry<FontValueBase>[] result = new HashedStyleEntry<FontValueBase>[]
            {
                new HashedStyleEntry<FontValueBase>(20835613, null),
                new HashedStyleEntry<FontValueBase>(144877216, null),
                new HashedStyleEntry<FontValueBase>(791474706, null),
                new HashedStyleEntry<FontValueBase>(2163680, null),
                new HashedStyleEntry<FontValueBase>(1652275116, null),
                new HashedStyleEntry<FontValueBase>(675106854, null)
            };
            for (int i = 0; i < result.Length; i++)
            {
                for (int j = 0; j < source.Length; j++)
                {
                    if (result[i].HashName == source[j].HashName)
                    {
                        result[i].HashName = source[j].HashName;
                        result[i].PropertyValue = source[j].PropertyValue;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// When the font is still entirely default, returns a single size entry and sets the
        /// style's size in points. Otherwise it expands the existing entries and writes slot 3. It
        /// uses the given size if the size is still default, or a size derived from the parent's
        /// for an element without its own size. An element with its own size keeps it, and slot 3
        /// keeps its old value.
        /// </summary>
        private static ResourceReference ApplyFontSize(Layout.LayoutElement element, Units.Length2 fontSize)
        {
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            ResourceReference result = new ResourceReference();
            HashedStyleEntry<FontValueBase>[] entries = new HashedStyleEntry<FontValueBase>[6];
            if (style.Font.IsDefaultValue)
            {
                entries[0] = new HashedStyleEntry<FontValueBase>(2163680, new FontSizeValue(fontSize));
                style.Font.FontSize = fontSize;
                style.Font.FontSizeMetricType = LengthUnit.Points;
                result.IsSetProperty = false;
            }
            else
            {
                entries = ExpandFontEntries(style.TextFont.Array);
                if (style.Font.IsDefaultFontSize)
                {
                    entries[3].PropertyValue = new FontSizeValue(fontSize);
                    style.Font.FontSize = fontSize;
                    style.Font.FontSizeMetricType = LengthUnit.Points;
                }
                else if (!element.OwnFontSize)
                {
                    float parentSize = (float)Units.Length2.Convert(((Layout.TextStyle)element.ParentLayoutElement.Styles).Font.FontSize);
                    // Id 46073 adds two thirds of the given size to the parent's size, so parent
                    // 12 with 13.5 gives about 12 + 9 = 21. The three small Ids take three
                    // quarters of the parent, so 12 gives 9. Other Ids keep the given size.
                    switch (element.Id)
                    {
                    case 46073:
                        fontSize = Units.Length2.Convert(parentSize + (float)Units.Length2.Convert(fontSize) * 0.6667f);
                        break;
                    case 137440:
                    case 235744:
                    case 681579872:
                        fontSize = Units.Length2.Convert(parentSize * 0.75f);
                        break;
                    }
                    entries[3].PropertyValue = new FontSizeValue(fontSize);
                    style.Font.FontSize = fontSize;
                    style.Font.FontSizeMetricType = LengthUnit.Points;
                }
            }
            result.Array = entries;
            UpdateSetFlag(result);
            return result;
        }
        /// <summary>
        /// A default font gets a single style entry. Otherwise slot 1 is overwritten when the style
        /// is still default or the element has no style of its own.
        /// </summary>
        private static ResourceReference ApplyFontStyle(Layout.LayoutElement element, Core.BelleTor.PageElements.Html.FontStyleKind fontStyle)
        {
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            ResourceReference result = new ResourceReference();
            HashedStyleEntry<FontValueBase>[] entries = new HashedStyleEntry<FontValueBase>[6];
            if (style.Font.IsDefaultValue)
            {
                entries[0] = new HashedStyleEntry<FontValueBase>(144877216, new FontStyleValue(fontStyle));
                result.IsSetProperty = false;
                style.Font.Style = fontStyle;
            }
            else
            {
                entries = ExpandFontEntries(style.TextFont.Array);
                if (style.Font.IsDefaultFontStyle || !element.IsOwnStyle)
                {
                    entries[1].PropertyValue = new FontStyleValue(fontStyle);
                    style.Font.Style = fontStyle;
                }
            }
            result.Array = entries;
            UpdateSetFlag(result);
            return result;
        }
        /// <summary>
        /// The family name is written to the style in both branches. Only Id 23684646 also clears
        /// IsDefaultFontName; the other Ids that reach here keep the flag as it was.
        /// </summary>
        private static ResourceReference ApplyFontFamily(Layout.LayoutElement element, string fontName)
        {
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            ResourceReference result = new ResourceReference();
            HashedStyleEntry<FontValueBase>[] entries = new HashedStyleEntry<FontValueBase>[6];
            if (style.Font.IsDefaultValue)
            {
                entries[0] = new HashedStyleEntry<FontValueBase>(675106854, new FontFamilyValue(fontName));
                result.IsSetProperty = false;
            }
            else
            {
                entries = ExpandFontEntries(style.TextFont.Array);
                entries[5].PropertyValue = new FontFamilyValue(fontName);
            }
            result.Array = entries;
            style.Font.FontNames = fontName;
            if (element.Id == 23684646)
            {
                style.Font.IsDefaultFontName = false;
            }
            UpdateSetFlag(result);
            return result;
        }
        /// <summary>
        /// A default font gets a single bold entry. Otherwise the weight becomes Bold only when two
        /// things hold: it is still default or the element has no own style, and its numeric value
        /// lies strictly between 200 and 700 or equals 0 or 4. So 400 becomes Bold, while 700 and
        /// 100 are left.
        /// </summary>
        private static ResourceReference ApplyBold(Layout.LayoutElement element)
        {
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            ResourceReference result = new ResourceReference();
            HashedStyleEntry<FontValueBase>[] entries = new HashedStyleEntry<FontValueBase>[6];
            if (style.Font.IsDefaultValue)
            {
                entries[0] = new HashedStyleEntry<FontValueBase>(791474706, new FontWeightValue(FontWeightKind.Bold));
                result.IsSetProperty = false;
                style.Font.Weight = FontWeightKind.Bold;
            }
            else
            {
                entries = ExpandFontEntries(style.TextFont.Array);
                if (style.Font.IsDefaultFontWeight || !element.IsOwnStyle)
                {
                    int weight = (int)style.Font.Weight;
                    if ((weight > 200 && weight < 700) || weight == 0 || weight == 4)
                    {
                        entries[2].PropertyValue = new FontWeightValue(FontWeightKind.Bold);
                        style.Font.Weight = FontWeightKind.Bold;
                    }
                }
            }
            result.Array = entries;
            UpdateSetFlag(result);
            return result;
        }
        /// <summary>
        /// Works like ApplyBold, except that a non-default font becomes bold whenever its weight is
        /// still default, with no check of the current weight value or of IsOwnStyle.
        /// </summary>
        private static ResourceReference ApplyStrong(Layout.LayoutElement element)
        {
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            ResourceReference result = new ResourceReference();
            HashedStyleEntry<FontValueBase>[] entries = new HashedStyleEntry<FontValueBase>[6];
            if (style.Font.IsDefaultValue)
            {
                entries[0] = new HashedStyleEntry<FontValueBase>(791474706, new FontWeightValue(FontWeightKind.Bold));
                result.IsSetProperty = false;
                style.Font.Weight = FontWeightKind.Bold;
            }
            else
            {
                entries = ExpandFontEntries(style.TextFont.Array);
                if (style.Font.IsDefaultFontWeight)
                {
                    entries[2].PropertyValue = new FontWeightValue(FontWeightKind.Bold);
                    style.Font.Weight = FontWeightKind.Bold;
                }
            }
            result.Array = entries;
            UpdateSetFlag(result);
            return result;
        }
        /// <summary>
        /// Picks one of four cases in order. A default size takes the given size and Bold, as two
        /// entries. A percentage size is resolved against the parent when the element has its own
        /// style, and otherwise replaced by the given size. A size the element does not own is
        /// derived from the parent by Id, with only a bold entry in slot 1. An owned size with a
        /// default weight just becomes Bold. UpdateSetFlag is not called: each case sets
        /// IsSetProperty to false itself, and entries stay in the slots written here rather than
        /// the six-slot order.
        /// </summary>
        private static ResourceReference ApplyHeading(Layout.LayoutElement element, Units.Length2 fontSize)
        {
            ResourceReference result = new ResourceReference();
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            HashedStyleEntry<FontValueBase>[] entries = new HashedStyleEntry<FontValueBase>[6];
            float parentSize = (float)Units.Length2.Convert(((Layout.TextStyle)element.ParentLayoutElement.Styles).Font.FontSize);
            if (style.Font.IsDefaultFontSize)
            {
                style.Font.FontSize = fontSize;
                style.Font.Weight = FontWeightKind.Bold;
                result.IsSetProperty = false;
                FontSizeValue sizeValue = new FontSizeValue(fontSize);
                sizeValue.MetricType = LengthUnit.Points;
                entries[0] = new HashedStyleEntry<FontValueBase>(2163680, sizeValue);
                entries[1] = new HashedStyleEntry<FontValueBase>(791474706, new FontWeightValue(FontWeightKind.Bold));
            }
            else if (style.Font.FontPercentage == Layout.ResultCode.Percentage)
            {
                if (element.IsOwnStyle)
                {
                    // Example: parent 12 and PercentageValue 150 give 12 × 1.5 = 18. The size is
                    // then marked as a length in points.
                    fontSize = Units.Length2.Convert(parentSize * ((float)Units.Length2.Convert(style.Font.PercentageValue) / 100f));
                }
                style.Font.FontSize = fontSize;
                style.Font.FontPercentage = Layout.ResultCode.Length;
                style.Font.FontSizeMetricType = LengthUnit.Points;
                style.Font.Weight = FontWeightKind.Bold;
                result.IsSetProperty = false;
                FontSizeValue sizeValue2 = new FontSizeValue(fontSize);
                sizeValue2.MetricType = LengthUnit.Points;
                entries[0] = new HashedStyleEntry<FontValueBase>(2163680, sizeValue2);
                entries[1] = new HashedStyleEntry<FontValueBase>(791474706, new FontWeightValue(FontWeightKind.Bold));
            }
            else if (!element.OwnFontSize)
            {
                // Id 879 doubles the parent size (12 → 24), 3119 takes one and a half times it (12
                // → 18), 687, 431 and 3567 copy it, and 3375 leaves the current size.
                switch (element.Id)
                {
                case 879:
                    style.Font.FontSize = Units.Length2.Convert(parentSize * 2f);
                    break;
                case 3119:
                    style.Font.FontSize = Units.Length2.Convert(parentSize + parentSize / 2f);
                    break;
                case 687:
                    style.Font.FontSize = Units.Length2.Convert(parentSize + parentSize * 0f);
                    break;
                case 431:
                    style.Font.FontSize = Units.Length2.Convert(parentSize - parentSize * 0f);
                    break;
                case 3567:
                    style.Font.FontSize = Units.Length2.Convert(parentSize - parentSize * 0f);
                    break;
                case 3375:
                    break;
                }
                style.Font.FontSizeMetricType = LengthUnit.Points;
                style.Font.Weight = FontWeightKind.Bold;
                result.IsSetProperty = false;
                entries[1] = new HashedStyleEntry<FontValueBase>(791474706, new FontWeightValue(FontWeightKind.Bold));
            }
            else if (style.Font.IsDefaultFontWeight)
            {
                style.Font.Weight = FontWeightKind.Bold;
                result.IsSetProperty = false;
                entries[0] = new HashedStyleEntry<FontValueBase>(791474706, new FontWeightValue(FontWeightKind.Bold));
            }
            result.Array = entries;
            return result;
        }
        /// <summary>
        /// Fills a default family with "Courier New" and a default size with 10 points, packing the
        /// entries from slot 0. Returns null when neither the family nor the size is still default.
        /// </summary>
        private static ResourceReference ApplyPreformatted(Layout.LayoutElement element)
        {
            ResourceReference result = new ResourceReference();
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            HashedStyleEntry<FontValueBase>[] entries = new HashedStyleEntry<FontValueBase>[6];
            bool changed = false;
            if (style.Font.IsDefaultFontName)
            {
                style.Font.FontNames = "Courier New";
                entries[0] = new HashedStyleEntry<FontValueBase>(675106854, new FontFamilyValue("Courier New"));
                changed = true;
            }
            if (style.Font.IsDefaultFontSize)
            {
                style.Font.FontSize = Units.Length2.Convert(10f);
                FontSizeValue sizeValue = new FontSizeValue(style.Font.FontSize);
                sizeValue.MetricType = LengthUnit.Points;
                if (changed)
                {
                    entries[1] = new HashedStyleEntry<FontValueBase>(2163680, sizeValue);
                }
                else
                {
                    entries[0] = new HashedStyleEntry<FontValueBase>(2163680, sizeValue);
                }
                changed = true;
            }
            if (changed)
            {
                result.Array = entries;
                return result;
            }
            return null;
        }
        /// <summary>
        /// Sets the size and family only when the element has no own style and each is still
        /// default. It returns nothing, so GetElementProperties gives null for this Id.
        /// </summary>
        private static void ApplyDefaultFont(Layout.LayoutElement element, Units.Length2 fontSize, string fontName)
        {
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            if (!element.IsOwnStyle)
            {
                if (style.Font.IsDefaultFontSize)
                {
                    style.Font.FontSize = fontSize;
                }
                if (style.Font.IsDefaultFontName)
                {
                    style.Font.FontNames = fontName;
                }
            }
        }
        /// <summary>
        /// IsSetProperty ends true only when every slot has a value. Each empty slot also has its
        /// hash reset to 0.
        /// </summary>
        private static void UpdateSetFlag(ResourceReference value)
        {
            bool isSetProperty = true;
            for (int i = 0; i < value.Array.Length; i++)
            {
                if (value.Array[i].PropertyValue == null)
                {
                    value.Array[i].HashName = 0;
                    isSetProperty = false;
                }
            }
            value.IsSetProperty = isSetProperty;
        }
        /// <summary>
        /// Ids not listed here return null, as does the ApplyPreformatted case when nothing
        /// changed. Several Ids share one helper, and fixed sizes are passed in for the heading and
        /// small-text cases.
        /// </summary>
        internal static ResourceReference GetElementProperties(Layout.LayoutElement element)
        {
            switch (element.Id)
            {
            case 57:
                return ApplyBold(element);
            case 627435190:
                return ApplyStrong(element);
            case 15:
            case 1352:
            case 122967:
            case 154805:
            case 2204613:
            case 142298369:
                return ApplyFontStyle(element, Core.BelleTor.PageElements.Html.FontStyleKind.Italic);
            case 1690:
            case 220754:
            case 2315845:
            case 8736864:
                {
                    string fontName = "monospace";
                    return ApplyFontFamily(element, fontName);
                }
            case 34721:
                return ApplyPreformatted(element);
            case 46073:
                {
                    Units.Length2 fontSize = Units.Length2.Convert(13.5);
                    return ApplyFontSize(element, fontSize);
                }
            case 137440:
            case 235744:
            case 681579872:
                {
                    Units.Length2 fontSize2 = Units.Length2.Convert(ResourceReference.FontSizeSmall);
                    return ApplyFontSize(element, fontSize2);
                }
            case 879:
                {
                    Units.Length2 fontSize3 = Units.Length2.Convert(24f);
                    return ApplyHeading(element, fontSize3);
                }
            case 3119:
                {
                    Units.Length2 fontSize4 = Units.Length2.Convert(18f);
                    return ApplyHeading(element, fontSize4);
                }
            case 687:
                {
                    Units.Length2 fontSize5 = Units.Length2.Convert(14.04);
                    return ApplyHeading(element, fontSize5);
                }
            case 3375:
                {
                    Units.Length2 fontSize6 = Units.Length2.Convert(12f);
                    return ApplyHeading(element, fontSize6);
                }
            case 431:
                {
                    Units.Length2 fontSize7 = Units.Length2.Convert(9.96);
                    return ApplyHeading(element, fontSize7);
                }
            case 3567:
                {
                    Units.Length2 fontSize8 = Units.Length2.Convert(8.04);
                    return ApplyHeading(element, fontSize8);
                }
            case 23684646:
                {
                    string fontName = "monospace";
                    return ApplyFontFamily(element, fontName);
                }
            case 423471123:
                {
                    Units.Length2 fontSize9 = Units.Length2.Convert(11f);
                    string fontName2 = "arial";
                    ApplyDefaultFont(element, fontSize9, fontName2);
                    break;
                }
            }
            return null;
        }
        /// <summary>
        /// For an element with its own font size, relative units are resolved and the unit is set
        /// to points. Percent and em use the nearest ancestor with its own size, and ex uses half
        /// of that. The default case resolves the MaxValue and MinValue values against the
        /// immediate parent. Elements without their own size copy the parent's size, except the
        /// listed Ids, which keep their built-in size unless it is a percentage, em or ex value.
        /// </summary>
        internal static void AdjustFontSize(Layout.LayoutElement element)
        {
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            // Without a parent, 12 is used as the parent size.
            Units.Length2 parentFontSize = element.ParentLayoutElement != null ? ((Layout.TextStyle)element.ParentLayoutElement.Styles).Font.FontSize : Units.Length2.Convert(12f);
            float inheritedSize = 0f;
            if (element.OwnFontSize)
            {
                switch (style.Font.FontSizeMetricType)
                {
                // Example: an ancestor size of 16 and a PercentageValue of 150 give 24.
                case LengthUnit.Percent:
                    inheritedSize = GetInheritedFontSize(element);
                    style.Font.FontSize = Units.Length2.Convert(inheritedSize * ((float)Units.Length2.Convert(style.Font.PercentageValue) / 100f));
                    // The size is now absolute and its unit becomes points below, so a second pass
                    // will not scale it again; the own-size flag stays for the descendants to read.
                    break;
                // Example: an ancestor size of 12 and 1.5 em give 18; 2 ex give 12 × 2 / 2 = 12.
                case LengthUnit.Ems:
                    inheritedSize = GetInheritedFontSize(element);
                    style.Font.FontSize = Units.Length2.Convert(inheritedSize * (float)Units.Length2.Convert(style.Font.FontSize));
                    break;
                case LengthUnit.Exs:
                    inheritedSize = GetInheritedFontSize(element);
                    style.Font.FontSize = Units.Length2.Convert(inheritedSize * ((float)Units.Length2.Convert(style.Font.FontSize) / 2f));
                    break;
                default:
                    // MaxValue steps up from the parent (12 → 13.5), and MinValue scales the
                    // parent by 0.74 (12 → 8.88). Any other value is kept as it is.
                    if (Units.Length2.Equal(style.Font.FontSize, Units.Length2.MaxValue))
                    {
                        style.Font.FontSize = GetFontSizeStep((float)Units.Length2.Convert(parentFontSize));
                    }
                    else if (Units.Length2.Equal(style.Font.FontSize, Units.Length2.MinValue))
                    {
                        style.Font.FontSize = Units.Length2.Convert((float)Units.Length2.Convert(parentFontSize) * 0.74f);
                    }
                    break;
                }
                style.Font.FontSizeMetricType = LengthUnit.Points;
                return;
            }
            switch (element.Id)
            {
            case 431:
            case 687:
            case 879:
            case 3119:
            case 3375:
            case 3567:
            case 34721:
            case 46073:
            case 137440:
            case 235744:
            case 681579872:
                if (style.Font.FontPercentage == Layout.ResultCode.Percentage || style.Font.FontSizeMetricType == LengthUnit.Ems || style.Font.FontSizeMetricType == LengthUnit.Exs)
                {
                    style.Font.FontSize = parentFontSize;
                    return;
                }
                break;
            default:
                style.Font.FontSize = parentFontSize;
                break;
            }
        }
        /// <summary>
        /// Resolves a relative line height into an absolute one using the element's font size,
        /// after a default font size of zero is replaced by 12. LevelAdded is true for the duration
        /// of the call and false after it.
        /// </summary>
        internal static void UpdateLineHeight(Layout.LayoutElement element, StyleContext context)
        {
            context.LevelAdded = true;
            Layout.TextStyle style = (Layout.TextStyle)element.Styles;
            if (style.Font.IsDefaultFontSize && Units.Length2.Equal(style.Font.FontSize, Units.Length2.Zero))
            {
                style.Font.FontSize = Units.Length2.Convert(12f);
            }
            Units.Length2? lineHeight = style.LineHeight.LineHeight;
            if (lineHeight != null)
            {
                // For the element's own percentage, the original value is copied into a new
                // HeightProperty before the line height is overwritten. It is then pushed to the
                // context under the element's Id as a one-entry rule, and the stored value becomes
                // a length. Example: 150 with a 12-point font gives 18.
                if (element.OwnLineHeightStyle && style.LineHeight.LineHeightMetricType == Layout.ResultCode.Percentage)
                {
                    lineHeight = new Units.Length2?(Units.Length2.Convert((float)Units.Length2.Convert(lineHeight.Value) / 100f * (float)Units.Length2.Convert(style.Font.FontSize)));
                    HeightProperty heightProperty = new HeightProperty();
                    heightProperty.HeightValue = new LineHeightValue(style.LineHeight.LineHeight.Value);
                    style.LineHeight.LineHeight = new Units.Length2?(lineHeight.Value);
                    style.LineHeight.LineHeightMetricType = Layout.ResultCode.Length;
                    heightProperty.HeightValue.Percentage = true;
                    StyleEntry2 rule = new StyleEntry2(new StyleEntry[]
                    {
                        new StyleEntry(1652275116, heightProperty)
                    });
                    context.PushElement(element.Id, rule);
                }
                else if (style.LineHeight.LineHeightMetricType == Layout.ResultCode.Percentage)
                {
                    lineHeight = new Units.Length2?(Units.Length2.Convert((float)Units.Length2.Convert(lineHeight.Value) / 100f * (float)Units.Length2.Convert(style.Font.FontSize)));
                    style.LineHeight.LineHeight = new Units.Length2?(lineHeight.Value);
                }
                else if (style.LineHeight.LineHeightMetricType == Layout.ResultCode.Length && style.LineHeight.LineHeightLengthType == LengthUnit.Ems)
                {
                    // Em: 1.5 with a 12-point font gives 18. The ex case below uses half the font
                    // size, so 2 with a 12-point font gives 12.
                    lineHeight = new Units.Length2?(Units.Length2.Convert((float)Units.Length2.Convert(lineHeight.Value) * (float)Units.Length2.Convert(style.Font.FontSize)));
                    style.LineHeight.LineHeight = new Units.Length2?(lineHeight.Value);
                }
                else if (style.LineHeight.LineHeightMetricType == Layout.ResultCode.Length && style.LineHeight.LineHeightLengthType == LengthUnit.Exs)
                {
                    lineHeight = new Units.Length2?(Units.Length2.Convert((float)Units.Length2.Convert(lineHeight.Value) * ((float)Units.Length2.Convert(style.Font.FontSize) / 2f)));
                    style.LineHeight.LineHeight = new Units.Length2?(lineHeight.Value);
                }
            }
            context.LevelAdded = false;
        }
        protected StyleResolver()
        {
        }
    }
}
