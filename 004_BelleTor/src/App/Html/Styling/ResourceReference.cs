/*
 * Parses font declarations from a StyleBlock into up to six value slots, and combines them with a
 * parent's or another declaration's slots. Apply sends a sub-property's raw text through ParsePart
 * into one slot. ApplyShorthand splits the whole shorthand into variant, style, weight, size, line
 * height and family, then rewrites the slot array with the present parts packed from slot 0. Sizes
 * and line heights are converted to points through StyleBlock.ParseLength and Layout.UnitResolver,
 * with the written unit kept alongside. isSet means all six hashes are present; ResolveInherited,
 * ExcludeOverridden and MergeEntries fill missing or inherited parts from another instance.
 */
using System;
using System.Collections.Generic;
using Core.BelleTor.PageElements.Html;
using Units;

namespace App.Html.Styling
{
    /// <summary>
    /// The CSS font shorthand and its font-* sub-properties, kept as up to six parts keyed by
    /// their hashes: variant, style, weight, size, line height and family, in that slot order for
    /// the shorthand. An empty slot has hash 0. The static sizes are the CSS absolute font-size
    /// keywords in points (medium is 12pt).
    /// </summary>
    internal class ResourceReference : AttributeSource
    {
        private const int VariantHash = 20835613;
        private const int StyleHash = 144877216;
        private const int WeightHash = 791474706;
        private const int SizeHash = 2163680;
        private const int LineHeightHash = 1652275116;
        private const int FamilyHash = 675106854;

        /// <summary>
        /// xx-small, which no element default uses.
        /// </summary>
        private const float FontSizeXxSmall = 6.75f;

        /// <summary>
        /// Occupied slots have a non-zero hash. After the shorthand they are packed from slot 0, so
        /// a part's index depends on which earlier parts were present.
        /// </summary>
        private HashedStyleEntry<FontValueBase>[] entries;
        private bool isSet;

        internal ResourceReference()
        {
            entries = new HashedStyleEntry<FontValueBase>[6];
        }

        internal ResourceReference(StyleBlock block)
        {
            entries = new HashedStyleEntry<FontValueBase>[6];
            Apply(block);
        }

        #region Sizes
        /// <summary>
        /// Absolute font-size keywords in points, used by ParseSize; medium is also the value
        /// stored for an inherited size.
        /// </summary>
        internal static float FontSizeXSmall
        {
            get { return 7.5f; }
        }

        internal static float FontSizeSmall
        {
            get { return 10f; }
        }

        internal static float FontSizeMedium
        {
            get { return 12f; }
        }

        internal static float FontSizeLarge
        {
            get { return 13.5f; }
        }

        internal static float FontSizeXLarge
        {
            get { return 18f; }
        }

        internal static float FontSizeXxLarge
        {
            get { return 24f; }
        }
        #endregion

        internal HashedStyleEntry<FontValueBase>[] Array
        {
            get { return entries; }
            // Replacing the array leaves isSet unchanged until the next parse or merge recomputes
            // it.
            set { entries = value; }
        }

        internal override int HashName
        {
            get { return 6968946; }
        }

        internal override bool IsSetProperty
        {
            get { return isSet; }
            set { isSet = value; }
        }

        /// <summary>
        /// The first part, which carries the Inherited flag of "font: inherit".
        /// </summary>
        internal override ValueBase CssValue
        {
            get
            {
                // Returns the first occupied slot in array order, or null when every slot is
                // empty.
                for (int i = 0; i < entries.Length; i++)
                {
                    if (entries[i].HashName != 0)
                    {
                        return entries[i].PropertyValue;
                    }
                }
                return null;
            }
        }

        #region Parsing
        internal override void Apply(StyleBlock block)
        {
            // A sub-property updates one slot, leaves the others, then recomputes completeness.
            if (block.IsSubProperty())
            {
                int hash = block.ReadSubPropertyHash();
                string text = block.ReadRawValue();
                // Null for text that is no value of the part, and for any hash ParsePart has no
                // case for, such as LineHeightHash; nothing is stored in that case.
                FontValueBase value = ParsePart(block, hash, text);
                if (value != null)
                {
                    SetEntry(hash, value);
                }
                isSet = IsComplete();
                return;
            }
            ApplyShorthand(block, block.ReadRawValue());
        }

        /// <summary>
        /// [style || variant || weight] size[/line-height] family, or inherit. The parts not
        /// given take their initial values, as the shorthand resets them.
        /// </summary>
        private void ApplyShorthand(StyleBlock block, string text)
        {
            // Each shorthand parse starts from an empty array, so no earlier part survives it.
            entries = new HashedStyleEntry<FontValueBase>[6];
            text = text.Trim();
            // Case-insensitive comparison; inherit counts only as the whole value.
            if (string.Compare(text, "inherit", true) == 0)
            {
                FontValueBase[] inherited = new FontValueBase[]
                {
                    new FontVariantValue(FontVariantKind.Normal), new FontStyleValue(FontStyleKind.Normal), new FontWeightValue(FontWeightKind.Normal),
                    new FontSizeValue(Length2.FromSingle(FontSizeMedium)), NormalLineHeight(), new FontFamilyValue(null)
                };
                // Same order as the inherited array above, so slot i pairs hash i with value i,
                // and the slots end up in the documented order.
                int[] hashes = new int[] { VariantHash, StyleHash, WeightHash, SizeHash, LineHeightHash, FamilyHash };
                for (int i = 0; i < hashes.Length; i++)
                {
                    inherited[i].Inherited = true;
                    entries[i] = new HashedStyleEntry<FontValueBase>(hashes[i], inherited[i]);
                }
                // All six slots are filled here, so completeness is set directly without calling
                // IsComplete.
                isSet = true;
                return;
            }
            // Each default stands until a word replaces it: style, variant, weight and line height
            // start as normal, while size and family start null and stay out of the slots if never
            // found.
            FontValueBase variant = new FontVariantValue(FontVariantKind.Normal);
            FontValueBase style = new FontStyleValue(FontStyleKind.Normal);
            FontValueBase weight = new FontWeightValue(FontWeightKind.Normal);
            FontValueBase size = null;
            FontValueBase lineHeight = NormalLineHeight();
            FontValueBase family = null;
            // position walks the text once. Each pass takes one whitespace-delimited word and
            // skips the whitespace after it, so text[position] is the first character of the next
            // word.
            int position = 0;
            while (position < text.Length)
            {
                int start = position;
                while (position < text.Length && !char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
                string word = text.Substring(start, position - start);
                while (position < text.Length && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
                string lower = word.ToLowerInvariant();
                // Until a size is found, words may be style, variant or weight in any order; once
                // size is set, the next word starts the family.
                if (size == null)
                {
                    FontValueBase part;
                    if (lower == "normal")
                    {
                        // normal is valid for style, variant and weight, and each already defaults
                        // to normal, so the word is simply skipped.
                        continue;
                    }
                    // ParsePart would map inherit to a normal style, so inherit is excluded here
                    // and falls through to the size check.
                    if ((part = ParsePart(block, StyleHash, lower)) != null && lower != "inherit")
                    {
                        style = part;
                        continue;
                    }
                    if (lower == "small-caps")
                    {
                        variant = new FontVariantValue(FontVariantKind.SmallCaps);
                        continue;
                    }
                    if (IsWeight(lower))
                    {
                        weight = ParsePart(block, WeightHash, lower);
                        continue;
                    }
                    string sizeText = lower;
                    string heightText = null;
                    // Three spellings reach the line height. In "12px/1.5" the split happens
                    // inside the word. "12px/ 1.5" leaves heightText empty and reads the next
                    // word. "12px / 1.5" and "12px /1.5" are caught by the else branch, which sees
                    // the '/' starting the next word.
                    int slash = lower.IndexOf('/');
                    if (slash >= 0)
                    {
                        sizeText = lower.Substring(0, slash);
                        heightText = lower.Substring(slash + 1);
                        if (heightText.Length == 0 && position < text.Length)
                        {
                            int heightStart = position;
                            while (position < text.Length && !char.IsWhiteSpace(text[position]))
                            {
                                position++;
                            }
                            heightText = text.Substring(heightStart, position - heightStart);
                        }
                    }
                    else if (position < text.Length && text[position] == '/')
                    {
                        // Skips the slash and any spaces after it, then takes the following word
                        // as the line height.
                        position++;
                        while (position < text.Length && char.IsWhiteSpace(text[position]))
                        {
                            position++;
                        }
                        int heightStart = position;
                        while (position < text.Length && !char.IsWhiteSpace(text[position]))
                        {
                            position++;
                        }
                        heightText = text.Substring(heightStart, position - heightStart);
                    }
                    // ParseSize returns null for any word that is not a size keyword and does not
                    // start with a digit, '.' or '+'.
                    size = ParseSize(block, sizeText);
                    if (size == null)
                    {
                        // No size: what is left is taken as the family.
                        family = new FontFamilyValue(text.Substring(start).Trim());
                        break;
                    }
                    if (heightText != null)
                    {
                        // A heightText that does not start with a digit, '.' or '+' becomes the
                        // normal line height.
                        lineHeight = ParseLineHeight(block, heightText.Trim());
                    }
                    while (position < text.Length && char.IsWhiteSpace(text[position]))
                    {
                        position++;
                    }
                    continue;
                }
                // Everything from the first word after the size, with its original case and inner
                // spaces, forms one family value. For example, "italic bold 12px/1.5 Times New
                // Roman, serif" gives italic, bold, 12px, a line height of the number 1.5, and the
                // family "Times New Roman, serif", filling all six slots.
                family = new FontFamilyValue(text.Substring(start).Trim());
                break;
            }
            // Present parts are packed from slot 0 in a fixed order, so a missing size moves line
            // height into slot 3; this is why IndexOfLineHeight searches by hash.
            int count = 0;
            entries[count++] = new HashedStyleEntry<FontValueBase>(VariantHash, variant);
            entries[count++] = new HashedStyleEntry<FontValueBase>(StyleHash, style);
            entries[count++] = new HashedStyleEntry<FontValueBase>(WeightHash, weight);
            if (size != null)
            {
                entries[count++] = new HashedStyleEntry<FontValueBase>(SizeHash, size);
            }
            entries[count++] = new HashedStyleEntry<FontValueBase>(LineHeightHash, lineHeight);
            // A family is stored only when its FontNames holds at least one name.
            if (family != null && ((FontFamilyValue)family).FontNames.Length > 0)
            {
                entries[count++] = new HashedStyleEntry<FontValueBase>(FamilyHash, family);
            }
            // Without a size or a family this stays false.
            isSet = IsComplete();
        }

        /// <summary>
        /// One font part from its text; null when the text is no value of that part.
        /// </summary>
        private FontValueBase ParsePart(StyleBlock block, int hash, string text)
        {
            // Matching uses a trimmed lower-case copy; the family case below uses the trimmed
            // original text instead.
            string lower = text.Trim().ToLowerInvariant();
            // inherit yields the part's default value, and the Inherited flag is set after the
            // switch.
            bool inherit = lower == "inherit";
            FontValueBase value = null;
            switch (hash)
            {
                case StyleHash:
                    // oblique is stored as italic.
                    if (lower == "italic" || lower == "oblique")
                    {
                        value = new FontStyleValue(FontStyleKind.Italic);
                    }
                    else if (lower == "normal" || inherit)
                    {
                        value = new FontStyleValue(FontStyleKind.Normal);
                    }
                    break;
                case VariantHash:
                    if (lower == "small-caps")
                    {
                        value = new FontVariantValue(FontVariantKind.SmallCaps);
                    }
                    else if (lower == "normal" || inherit)
                    {
                        value = new FontVariantValue(FontVariantKind.Normal);
                    }
                    break;
                case WeightHash:
                    if (IsWeight(lower))
                    {
                        value = new FontWeightValue(ParseWeight(lower));
                    }
                    else if (inherit)
                    {
                        value = new FontWeightValue(FontWeightKind.Normal);
                    }
                    break;
                case SizeHash:
                    // An inherited size is stored as medium, 12pt.
                    value = inherit ? new FontSizeValue(Length2.FromSingle(FontSizeMedium)) : ParseSize(block, lower);
                    break;
                case FamilyHash:
                    // The family keeps the trimmed original text; inherit gives a family built
                    // from null.
                    value = new FontFamilyValue(inherit ? null : text.Trim());
                    break;
            }
            if (value != null && inherit)
            {
                value.Inherited = true;
            }
            return value;
        }

        private static bool IsWeight(string text)
        {
            switch (text)
            {
                case "bold":
                case "bolder":
                case "lighter":
                case "100":
                case "200":
                case "300":
                case "400":
                case "500":
                case "600":
                case "700":
                case "800":
                case "900":
                    return true;
                default:
                    return false;
            }
        }

        private static FontWeightKind ParseWeight(string text)
        {
            switch (text)
            {
                case "bold":
                    return FontWeightKind.Bold;
                case "bolder":
                    return FontWeightKind.Bolder;
                case "lighter":
                    return FontWeightKind.Lighter;
                case "normal":
                    return FontWeightKind.Normal;
                default:
                    // Called after IsWeight, only 100 to 900 reach this branch, so int.Parse gets
                    // one of those numbers and the result is cast to FontWeightKind.
                    return (FontWeightKind)int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A size keyword, larger or smaller (120% and 83%), or a length; null for anything else.
        /// </summary>
        private FontSizeValue ParseSize(StyleBlock block, string text)
        {
            float points;
            switch (text)
            {
                case "xx-small":
                    points = FontSizeXxSmall;
                    break;
                case "x-small":
                    points = FontSizeXSmall;
                    break;
                case "small":
                    points = FontSizeSmall;
                    break;
                case "medium":
                    points = FontSizeMedium;
                    break;
                case "large":
                    points = FontSizeLarge;
                    break;
                case "x-large":
                    points = FontSizeXLarge;
                    break;
                case "xx-large":
                    points = FontSizeXxLarge;
                    break;
                case "larger":
                    // larger and smaller are stored as relative sizes of 120 and 83.33 percent.
                    return PercentSize(120f);
                case "smaller":
                    return PercentSize(83.33f);
                default:
                    // Rejects empty text and words such as family names or a leading '-', so the
                    // shorthand treats them as the start of the family.
                    if (text.Length == 0 || !(char.IsDigit(text[0]) || text[0] == '.' || text[0] == '+'))
                    {
                        return null;
                    }
                    LengthValue2 length = block.ParseLength(text);
                    if (length.PropertyUnit == LengthUnit.Percent)
                    {
                        // Percent lengths stay relative; for example, 150% becomes
                        // PercentSize(150).
                        return PercentSize(length.PropertyValue);
                    }
                    FontSizeValue sized = new FontSizeValue(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                    // The size is stored in points while MetricType records the written unit; a
                    // bare number such as 12 is recorded as pixels.
                    sized.MetricType = length.PropertyUnit == LengthUnit.Number ? LengthUnit.Pixel : length.PropertyUnit;
                    return sized;
            }
            FontSizeValue keyword = new FontSizeValue(Length2.FromSingle(points));
            keyword.MetricType = LengthUnit.Points;
            return keyword;
        }

        private static FontSizeValue PercentSize(float percent)
        {
            // The length stays zero; the Percentage flag and PercentageValue carry the size
            // instead.
            FontSizeValue value = new FontSizeValue(Length2.Zero);
            value.Percentage = true;
            value.PercentageValue = Length2.FromSingle(percent);
            value.MetricType = LengthUnit.Percent;
            return value;
        }

        /// <summary>
        /// The line height after the slash, read as the line-height property reads it.
        /// </summary>
        private static LineHeightValue ParseLineHeight(StyleBlock block, string text)
        {
            // Only numeric text is parsed; anything else, including normal, gives the normal line
            // height.
            if (text.Length > 0 && (char.IsDigit(text[0]) || text[0] == '.' || text[0] == '+'))
            {
                LengthValue2 length = block.ParseLength(text);
                LineHeightValue height;
                if (length.PropertyUnit == LengthUnit.Number)
                {
                    // A unitless multiplier such as 1.5 is kept as a number with the Number flag
                    // set, not converted to points.
                    height = new LineHeightValue(Length2.Convert(length.PropertyValue));
                    height.Number = true;
                    return height;
                }
                // Lengths and percentages are converted to points, with the Percentage flag and
                // Length recording the written unit.
                height = new LineHeightValue(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                height.Percentage = length.PropertyUnit == LengthUnit.Percent;
                height.Length = length.PropertyUnit;
                return height;
            }
            return NormalLineHeight();
        }

        private static LineHeightValue NormalLineHeight()
        {
            // Value 1, marked with the Normal flag.
            LineHeightValue height = new LineHeightValue(Length2.Convert(1f));
            height.Normal = true;
            return height;
        }
        #endregion

        #region Parts
        /// <summary>
        /// Slot of the line height part, or -1.
        /// </summary>
        internal int IndexOfLineHeight()
        {
            // The slot is found by hash because ApplyShorthand packs the parts and a sub-property
            // fills the first free slot.
            for (int i = 0; i < entries.Length; i++)
            {
                if (entries[i].HashName == LineHeightHash)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Puts a line height into the slot at index, or into a free slot when index is -1.
        /// </summary>
        internal void SetLineHeight(int index, LineHeightValue value)
        {
            if (index < 0)
            {
                SetEntry(LineHeightHash, value);
                return;
            }
            // Overwrites the slot at index, whatever hash it held before; index must lie inside
            // the array.
            entries[index].HashName = LineHeightHash;
            entries[index].PropertyValue = value;
        }

        private void SetEntry(int hash, FontValueBase value)
        {
            // Same slot rule as in ApplyShorthand's callers: replace the slot holding the hash,
            // else fill the first empty slot, else grow the array by one.
            int free = -1;
            for (int i = 0; i < entries.Length; i++)
            {
                if (entries[i].HashName == hash)
                {
                    entries[i].PropertyValue = value;
                    return;
                }
                if (entries[i].HashName == 0 && free < 0)
                {
                    free = i;
                }
            }
            if (free < 0)
            {
                HashedStyleEntry<FontValueBase>[] grown = new HashedStyleEntry<FontValueBase>[entries.Length + 1];
                System.Array.Copy(entries, grown, entries.Length);
                free = entries.Length;
                entries = grown;
            }
            entries[free] = new HashedStyleEntry<FontValueBase>(hash, value);
        }

        private bool IsComplete()
        {
            // All six hashes must be present; a single missing part, such as the size or family of
            // a short shorthand, keeps isSet false.
            int[] hashes = new int[] { VariantHash, StyleHash, WeightHash, SizeHash, LineHeightHash, FamilyHash };
            foreach (int hash in hashes)
            {
                if (!ContainsEntry(hash, entries))
                {
                    return false;
                }
            }
            return true;
        }

        internal bool ContainsEntry(int hash, HashedStyleEntry<FontValueBase>[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                // The non-zero check keeps empty slots from matching a lookup for hash 0.
                if (list[i].HashName != 0 && list[i].HashName == hash)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the part with the hash is there and marked inherited.
        /// </summary>
        internal bool IsInherited(int hash)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                // Stops at the first slot with the hash; an absent part or a null value counts as
                // not inherited.
                if (entries[i].HashName == hash && entries[i].PropertyValue != null)
                {
                    return entries[i].PropertyValue.Inherited;
                }
            }
            return false;
        }

        internal bool HasInheritedEntry()
        {
            for (int i = 0; i < entries.Length; i++)
            {
                // Empty slots are skipped; an occupied slot is expected to hold a value.
                if (entries[i].HashName != 0 && entries[i].PropertyValue.Inherited)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces each inherited part with the parent's part of the same hash, unless that one is
        /// inherited too.
        /// </summary>
        internal ResourceReference ResolveInherited(ResourceReference parent)
        {
            HashedStyleEntry<FontValueBase>[] parentValues = parent.Array;
            for (int i = 0; i < entries.Length; i++)
            {
                // Only occupied, inherited slots are resolved; every other slot keeps this
                // declaration's own value.
                if (entries[i].HashName == 0 || !entries[i].PropertyValue.Inherited)
                {
                    continue;
                }
                for (int j = 0; j < parentValues.Length; j++)
                {
                    if (parentValues[j].HashName == entries[i].HashName)
                    {
                        // If the parent's part is itself inherited, as when the parent also said
                        // font: inherit, or is missing altogether, the slot stays inherited.
                        if (!parentValues[j].PropertyValue.Inherited)
                        {
                            entries[i].PropertyValue = parentValues[j].PropertyValue;
                        }
                        break;
                    }
                }
            }
            // This instance is changed in place and returned.
            return this;
        }

        /// <summary>
        /// A new reference with this one's parts, packed at the front, and the parts of other whose
        /// hashes this one lacks.
        /// </summary>
        internal ResourceReference ExcludeOverridden(ResourceReference other)
        {
            // Neither this instance nor other is modified; result starts with six empty slots.
            ResourceReference result = new ResourceReference();
            foreach (HashedStyleEntry<FontValueBase> entry in entries)
            {
                if (entry.HashName != 0)
                {
                    result.SetEntry(entry.HashName, entry.PropertyValue);
                }
            }
            foreach (HashedStyleEntry<FontValueBase> entry in other.Array)
            {
                // Membership is tested against this instance's slots, so any part this declaration
                // has wins over the same part in other.
                if (entry.HashName != 0 && !ContainsEntry(entry.HashName, entries))
                {
                    result.SetEntry(entry.HashName, entry.PropertyValue);
                }
            }
            result.isSet = result.IsComplete();
            return result;
        }

        /// <summary>
        /// Adds the parts of second that first lacks into first, which is returned.
        /// </summary>
        internal ResourceReference MergeEntries(ResourceReference first, ResourceReference second)
        {
            // first is changed in place and this instance is not read; a part already in first
            // wins over the same part in second.
            foreach (HashedStyleEntry<FontValueBase> entry in second.Array)
            {
                if (entry.HashName != 0 && !first.ContainsEntry(entry.HashName, first.Array))
                {
                    first.SetEntry(entry.HashName, entry.PropertyValue);
                }
            }
            first.isSet = first.IsComplete();
            return first;
        }
        #endregion
    }
}
