/*
 * Parses CSS background declarations into parts, each a HashedStyleEntry pairing a fixed hash key
 * with a BackgroundValueBase, and combines rules when styles cascade. Apply reads a StyleBlock: a
 * sub-property declaration replaces or adds one part, while the shorthand discards all parts and
 * sorts each word into image, repeat, attachment, position or colour. All parts share one array
 * that SetEntry fills at the first free slot, so slot order follows arrival, not kind. Apply and
 * the combining methods set isSet from IsComplete. ResolveInherited, ExcludeOverridden and
 * MergeEntries fill inherited or missing parts from a parent or another rule.
 */
using System;
using System.Collections.Generic;
using Units;

namespace App.Html.Styling
{
    /// <summary>
    /// The CSS background shorthand and its background-* sub-properties, kept as up to five parts
    /// keyed by their hashes: colour, image, repeat, attachment and position. An empty slot has
    /// hash 0.
    /// </summary>
    internal class BackgroundRule : AttributeSource
    {
        /// <summary>
        /// Keys that tell the parts apart in the entries array; a sub-property hash that matches
        /// none of them leaves value null in Apply, so nothing is stored.
        /// </summary>
        private const int ColorHash = 510035525;
        private const int ImageHash = 137106767;
        private const int RepeatHash = 19010090;
        private const int AttachmentHash = 808234079;
        private const int PositionHash = 440052479;

        /// <summary>
        /// Free slots are default entries with HashName 0; SetEntry grows the array by one when
        /// none is free, so its length can exceed five.
        /// </summary>
        private HashedStyleEntry<BackgroundValueBase>[] entries;
        /// <summary>
        /// Whether all five part hashes are present, as last worked out by IsComplete, unless set
        /// through IsSetProperty.
        /// </summary>
        private bool isSet;

        internal BackgroundRule()
        {
            // Starts with five free slots; ExcludeOverridden fills such a rule through SetEntry.
            entries = new HashedStyleEntry<BackgroundValueBase>[5];
        }

        internal BackgroundRule(StyleBlock block)
        {
            entries = new HashedStyleEntry<BackgroundValueBase>[5];
            Apply(block);
        }

        /// <summary>
        /// Returns the live array, not a copy, so ResolveInherited and MergeEntries read and change
        /// other rules' parts through it.
        /// </summary>
        internal HashedStyleEntry<BackgroundValueBase>[] BackgroundArray
        {
            get { return entries; }
            set { entries = value; }
        }

        internal override int HashName
        {
            get { return 1617181893; }
        }

        internal override bool IsSetProperty
        {
            get { return isSet; }
            set { isSet = value; }
        }

        /// <summary>
        /// The first part, which carries the Inherited flag of "background: inherit".
        /// </summary>
        internal override ValueBase CssValue
        {
            get
            {
                // Scans in slot order, so if background-image was declared before any colour, the
                // image part is returned; null when every slot is free.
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
            // A sub-property changes only its own part and keeps the others; the shorthand path
            // below throws all existing parts away.
            if (block.IsSubProperty())
            {
                int hash = block.ReadSubPropertyHash();
                List<string> words = ReadWords(block);
                BackgroundValueBase value = null;
                switch (hash)
                {
                    case ColorHash:
                        // Colour, image, repeat and attachment use only the first word; an empty
                        // declaration gives no value and leaves the parts as they were.
                        value = words.Count > 0 ? new BackgroundColorValue(words[0]) : null;
                        break;
                    case ImageHash:
                        value = words.Count > 0 ? new BackgroundImageValue(ReadUrl(words[0])) : null;
                        break;
                    case RepeatHash:
                        // A word that is not a repeat keyword gives null, so the part is left
                        // unchanged.
                        value = words.Count > 0 ? ParseRepeat(words[0]) : null;
                        break;
                    case AttachmentHash:
                        value = words.Count > 0 ? ParseAttachment(words[0]) : null;
                        break;
                    case PositionHash:
                        // Position gets every word, as it may need two.
                        value = ParsePosition(block, words);
                        break;
                }
                if (value != null)
                {
                    // The flag is set only when the whole value is that one word; by then repeat
                    // has become Repeat, attachment Scroll and position LeftTop 0% 0%, while
                    // colour keeps the text inherit.
                    if (words.Count == 1 && string.Compare(words[0], "inherit", true) == 0)
                    {
                        value.Inherited = true;
                    }
                    SetEntry(hash, value);
                }
                // Recomputed after each declaration, even one that stored nothing, so five
                // separate sub-properties together make the rule complete.
                isSet = IsComplete();
                return;
            }
            ApplyShorthand(block, ReadWords(block));
        }

        /// <summary>
        /// Colour, image, repeat, attachment and position in any order, or inherit. Only the parts
        /// given are kept; a missing colour draws nothing, as transparent does.
        /// </summary>
        private void ApplyShorthand(StyleBlock block, List<string> words)
        {
            // Resets every part: background: red after background-image drops the image.
            entries = new HashedStyleEntry<BackgroundValueBase>[5];
            if (words.Count == 1 && string.Compare(words[0], "inherit", true) == 0)
            {
                // Each part gets a placeholder marked inherited, which ResolveInherited later
                // swaps for the parent's part.
                BackgroundValueBase[] inherited = new BackgroundValueBase[]
                {
                    new BackgroundColorValue("inherit"), new BackgroundImageValue("none"), new BackgroundRepeatValue(BackgroundRepeatKind.Repeat),
                    new BackgroundAttachmentValue(BackgroundAttachmentKind.Scroll), new BackgroundPositionValue(BackgroundPositionKind.LeftTop, Length2.Zero, LengthUnit.Percent, Length2.Zero, LengthUnit.Percent)
                };
                int[] hashes = new int[] { ColorHash, ImageHash, RepeatHash, AttachmentHash, PositionHash };
                for (int i = 0; i < inherited.Length; i++)
                {
                    inherited[i].Inherited = true;
                    // Slot i is paired with hashes[i], so the two arrays must stay in the same
                    // order.
                    entries[i] = new HashedStyleEntry<BackgroundValueBase>(hashes[i], inherited[i]);
                }
                isSet = true;
                return;
            }
            List<string> position = new List<string>();
            foreach (string word in words)
            {
                // Tests use the lowercased word, but colour and image keep the original word so
                // its case survives.
                string lower = word.ToLowerInvariant();
                BackgroundValueBase part;
                // A word goes to the first kind that accepts it, and anything left except
                // transparent becomes the colour; a later word of the same kind replaces the
                // earlier one. Example: blue no-repeat left top gives colour blue, repeat NoRepeat
                // and position words left and top.
                if (lower.StartsWith("url(") || lower == "none")
                {
                    SetEntry(ImageHash, new BackgroundImageValue(ReadUrl(word)));
                }
                else if ((part = ParseRepeat(lower)) != null)
                {
                    SetEntry(RepeatHash, part);
                }
                else if ((part = ParseAttachment(lower)) != null)
                {
                    SetEntry(AttachmentHash, part);
                }
                else if (IsPositionWord(lower))
                {
                    // Position words are gathered and parsed together after the loop, since each
                    // one's meaning depends on its pair.
                    position.Add(lower);
                }
                else if (lower != "transparent")
                {
                    SetEntry(ColorHash, new BackgroundColorValue(word));
                }
            }
            // With no position words this is null and no position part is stored.
            BackgroundValueBase place = ParsePosition(block, position);
            if (place != null)
            {
                SetEntry(PositionHash, place);
            }
            isSet = IsComplete();
        }

        /// <summary>
        /// The values of the declaration; a colour function comes back as "#rrggbb".
        /// </summary>
        private static List<string> ReadWords(StyleBlock block)
        {
            List<string> words = new List<string>();
            while (block.HasValue())
            {
                string word = block.IsColorFunction() ? block.ReadColorFunction() : block.ReadToken();
                // A null token is dropped but reading goes on to the next value.
                if (word != null)
                {
                    words.Add(word);
                }
                // Stops when there is no further value to move to.
                if (!block.MoveToNextValue())
                {
                    break;
                }
            }
            return words;
        }

        private static string ReadUrl(string text)
        {
            string value = text.Trim();
            // Removes url( and ), then whitespace and any surrounding quote characters: url(
            // 'a.png' ) gives a.png. Text without url(...) comes back only trimmed, which is how
            // none passes through.
            if (value.StartsWith("url(", StringComparison.OrdinalIgnoreCase) && value.EndsWith(")"))
            {
                value = value.Substring(4, value.Length - 5).Trim().Trim('"', '\'');
            }
            return value;
        }

        private static BackgroundValueBase ParseRepeat(string text)
        {
            // Lowercases again because Apply passes the raw first word; inherit maps to the
            // initial value Repeat.
            switch (text.ToLowerInvariant())
            {
                case "repeat":
                case "inherit":
                    return new BackgroundRepeatValue(BackgroundRepeatKind.Repeat);
                case "repeat-x":
                    return new BackgroundRepeatValue(BackgroundRepeatKind.RepeatX);
                case "repeat-y":
                    return new BackgroundRepeatValue(BackgroundRepeatKind.RepeatY);
                case "no-repeat":
                    return new BackgroundRepeatValue(BackgroundRepeatKind.NoRepeat);
                default:
                    return null;
            }
        }

        private static BackgroundValueBase ParseAttachment(string text)
        {
            // inherit maps to the initial value Scroll.
            switch (text.ToLowerInvariant())
            {
                case "scroll":
                case "inherit":
                    return new BackgroundAttachmentValue(BackgroundAttachmentKind.Scroll);
                case "fixed":
                    return new BackgroundAttachmentValue(BackgroundAttachmentKind.Fixed);
                default:
                    return null;
            }
        }

        private static bool IsPositionWord(string text)
        {
            switch (text)
            {
                case "left":
                case "center":
                case "right":
                case "top":
                case "bottom":
                    return true;
                default:
                    // Anything starting like a number (digit, '.', '-' or '+') counts as a length
                    // or percentage; its unit is checked only later, in ParsePosition. Empty text
                    // is not a position word.
                    return text.Length > 0 && (char.IsDigit(text[0]) || text[0] == '.' || text[0] == '-' || text[0] == '+');
            }
        }

        /// <summary>
        /// One or two position words. Two keywords give one of the nine places; with a length or
        /// percentage the place is Specified, keywords standing for 0%, 50% or 100%. A single value
        /// is the horizontal one, the vertical one being center.
        /// </summary>
        private static BackgroundValueBase ParsePosition(StyleBlock block, List<string> words)
        {
            if (words.Count == 0)
            {
                return null;
            }
            if (words.Count == 1 && string.Compare(words[0], "inherit", true) == 0)
            {
                // inherit gives the initial position 0% 0%; Apply marks it inherited.
                return new BackgroundPositionValue(BackgroundPositionKind.LeftTop, Length2.Zero, LengthUnit.Percent, Length2.Zero, LengthUnit.Percent);
            }
            string first = words[0].ToLowerInvariant();
            // A lone value pairs with center: right becomes RightCenter, and 20px becomes 20px
            // across and 50% down.
            string second = words.Count > 1 ? words[1].ToLowerInvariant() : "center";
            // A vertical keyword first, or a horizontal one second, is read the other way round.
            if (first == "top" || first == "bottom" || second == "left" || second == "right")
            {
                string swap = first;
                first = second;
                second = swap;
            }
            // After the swap, bottom left gives column 0 and row 2, that is LeftBottom; any text
            // that is not a keyword of that axis gives -1.
            int column = KeywordIndex(first, "left", "right");
            int row = KeywordIndex(second, "top", "bottom");
            if (column >= 0 && row >= 0)
            {
                // Indexed [column, row]: the first index runs left, center, right; the second top,
                // center, bottom.
                BackgroundPositionKind[,] places = new BackgroundPositionKind[,]
                {
                    { BackgroundPositionKind.LeftTop, BackgroundPositionKind.LeftCenter, BackgroundPositionKind.LeftBottom },
                    { BackgroundPositionKind.CenterTop, BackgroundPositionKind.CenterCenter, BackgroundPositionKind.CenterBottom },
                    { BackgroundPositionKind.RightTop, BackgroundPositionKind.RightCenter, BackgroundPositionKind.RightBottom }
                };
                // Keyword places carry zero lengths with unit Auto; only a Specified position uses
                // its lengths.
                return new BackgroundPositionValue(places[column, row], Length2.Zero, LengthUnit.Auto, Length2.Zero, LengthUnit.Auto);
            }
            LengthUnit xUnit;
            LengthUnit yUnit;
            // Each axis is read on its own, so left 30% gives x 0% from the keyword and y 30% from
            // the length.
            Length2 x = PositionLength(block, first, column, out xUnit);
            Length2 y = PositionLength(block, second, row, out yUnit);
            return new BackgroundPositionValue(BackgroundPositionKind.Specified, x, xUnit, y, yUnit);
        }

        /// <summary>
        /// 0, 1 or 2 for the low keyword, center and the high keyword; -1 for a length.
        /// </summary>
        private static int KeywordIndex(string text, string low, string high)
        {
            if (text == low)
            {
                return 0;
            }
            if (text == "center")
            {
                return 1;
            }
            if (text == high)
            {
                return 2;
            }
            return -1;
        }

        private static Length2 PositionLength(StyleBlock block, string text, int keyword, out LengthUnit unit)
        {
            // The keyword index becomes a percentage: 0, 1 and 2 give 0%, 50% and 100%.
            if (keyword >= 0)
            {
                unit = LengthUnit.Percent;
                return Length2.FromSingle(keyword * 50f);
            }
            LengthValue2 length = block.ParseLength(text);
            // A bare number is reported as Pixel; otherwise the unit is that of the text, while
            // the value returned comes from Layout.UnitResolver.GetValueInPoints.
            unit = length.PropertyUnit == LengthUnit.Number ? LengthUnit.Pixel : length.PropertyUnit;
            return Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length));
        }
        #endregion

        #region Parts
        private void SetEntry(int hash, BackgroundValueBase value)
        {
            // Notes the first free slot while looking for a part with the same hash, so a replaced
            // part keeps its slot and a new one fills the earliest gap.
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
            // No free slot: the array grows by one, the existing parts are copied, and the new
            // part goes at the end.
            if (free < 0)
            {
                HashedStyleEntry<BackgroundValueBase>[] grown = new HashedStyleEntry<BackgroundValueBase>[entries.Length + 1];
                System.Array.Copy(entries, grown, entries.Length);
                free = entries.Length;
                entries = grown;
            }
            entries[free] = new HashedStyleEntry<BackgroundValueBase>(hash, value);
        }

        private bool IsComplete()
        {
            // Order does not matter here; each hash only has to appear somewhere in the array.
            int[] hashes = new int[] { ColorHash, ImageHash, RepeatHash, AttachmentHash, PositionHash };
            foreach (int hash in hashes)
            {
                if (!ContainsEntry(hash, entries))
                {
                    return false;
                }
            }
            return true;
        }

        internal bool ContainsEntry(int hash, HashedStyleEntry<BackgroundValueBase>[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                // The nonzero check stops a hash of 0 from matching free slots.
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
                // A part that is present with a null value counts as not inherited.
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
                // Free slots are skipped; any occupied slot marked inherited makes this true.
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
        internal BackgroundRule ResolveInherited(BackgroundRule parent)
        {
            HashedStyleEntry<BackgroundValueBase>[] parentValues = parent.BackgroundArray;
            for (int i = 0; i < entries.Length; i++)
            {
                // Only occupied, inherited parts are looked up; parts given explicitly are kept.
                if (entries[i].HashName == 0 || !entries[i].PropertyValue.Inherited)
                {
                    continue;
                }
                for (int j = 0; j < parentValues.Length; j++)
                {
                    if (parentValues[j].HashName == entries[i].HashName)
                    {
                        // If the parent's part is inherited too, or the parent has no part with
                        // that hash, the placeholder stays and keeps its flag. The rule is changed
                        // in place and returned.
                        if (!parentValues[j].PropertyValue.Inherited)
                        {
                            entries[i].PropertyValue = parentValues[j].PropertyValue;
                        }
                        break;
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// A new rule with this one's parts, packed at the front, and the parts of other whose
        /// hashes this one lacks.
        /// </summary>
        internal BackgroundRule ExcludeOverridden(BackgroundRule other)
        {
            // Built as a new rule, so neither input's array is changed; its isSet is worked out
            // afresh.
            BackgroundRule result = new BackgroundRule();
            foreach (HashedStyleEntry<BackgroundValueBase> entry in entries)
            {
                if (entry.HashName != 0)
                {
                    result.SetEntry(entry.HashName, entry.PropertyValue);
                }
            }
            // Example: this rule has colour and image, other has colour and repeat; the result
            // holds this colour, this image and other's repeat.
            foreach (HashedStyleEntry<BackgroundValueBase> entry in other.BackgroundArray)
            {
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
        internal BackgroundRule MergeEntries(BackgroundRule first, BackgroundRule second)
        {
            // Changes first in place and recomputes its isSet; parts that first already has are
            // never replaced.
            foreach (HashedStyleEntry<BackgroundValueBase> entry in second.BackgroundArray)
            {
                if (entry.HashName != 0 && !first.ContainsEntry(entry.HashName, first.BackgroundArray))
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
