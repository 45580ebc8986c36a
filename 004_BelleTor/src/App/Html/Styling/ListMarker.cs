/*
 * Parses list-style declarations from a StyleBlock into at most three value slots, and lets two
 * declarations be combined. Apply either rebuilds every slot for the shorthand or updates only the
 * slot named by a sub-property. In both cases it goes through SetEntry, which replaces the slot
 * holding the same hash or fills the first empty one. isSet becomes true only once image, position
 * and type are all present, both after Apply and after MergeEntries, so a partial declaration
 * stays unset until it is merged with another. CssValue, HasInheritedEntry and MergeEntries all
 * read the same slot array that Array exposes.
 */
using HtmlElements;

namespace App.Html.Styling
{
    /// <summary>
    /// The CSS list-style shorthand and its list-style-* sub-properties, kept as up to three parts
    /// keyed by their hashes: image, position and type. An empty slot has hash 0.
    /// </summary>
    internal class ListMarker : AttributeSource
    {
        private const int ImageHash = 514326864;
        private const int PositionHash = 389285250;
        private const int TypeHash = 430959576;

        /// <summary>
        /// Slots are matched by hash, not by position; their order is simply the order in which
        /// SetEntry filled them.
        /// </summary>
        private HashedStyleEntry<ListStyleBase>[] entries;
        /// <summary>
        /// True only when all three parts are present; it is recomputed at the end of Apply and in
        /// MergeEntries.
        /// </summary>
        private bool isSet;

        internal ListMarker()
        {
            entries = new HashedStyleEntry<ListStyleBase>[3];
        }

        internal ListMarker(StyleBlock block)
        {
            entries = new HashedStyleEntry<ListStyleBase>[3];
            // Apply starts from the three empty slots created above; for a shorthand block it
            // replaces them with a fresh array anyway.
            Apply(block);
        }

        internal HashedStyleEntry<ListStyleBase>[] Array
        {
            get { return entries; }
            // Replacing the array leaves isSet unchanged until the next Apply or MergeEntries.
            set { entries = value; }
        }

        internal override int HashName
        {
            get { return 6947816; }
        }

        internal override bool IsSetProperty
        {
            get { return isSet; }
            set { isSet = value; }
        }

        /// <summary>
        /// The first part, which carries the Inherited flag of "list-style: inherit".
        /// </summary>
        internal override ValueBase CssValue
        {
            get
            {
                // Returns the first occupied slot in array order, or null when every slot is
                // empty, as after the default constructor.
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

        internal override void Apply(StyleBlock block)
        {
            // The sub-property hash is read up front but consulted only when sub is true; for the
            // shorthand, SetInherited gets 0, meaning every part.
            bool sub = block.IsSubProperty();
            int subHash = block.ReadSubPropertyHash();
            if (!sub)
            {
                // The shorthand resets every part, so no part from an earlier declaration
                // survives; a sub-property keeps the other two slots as they were.
                entries = new HashedStyleEntry<ListStyleBase>[3];
            }
            while (block.HasValue())
            {
                string word = block.ReadToken();
                string lower = word.ToLowerInvariant();
                if (lower == "inherit")
                {
                    // For a sub-property, inherit marks only the named part; for the shorthand it
                    // marks all three. It does not end the loop, so a later word can still
                    // overwrite a part.
                    SetInherited(sub ? subHash : 0);
                }
                else if ((!sub || subHash == ImageHash) && (lower.StartsWith("url(") || (sub && lower == "none")))
                {
                    // Reached for url(...) in the shorthand or in list-style-image, and for none
                    // only in list-style-image; in the shorthand, none falls through to the type
                    // branch and becomes ListMarkerStyle.None.
                    string url = null;
                    if (lower.StartsWith("url(") && word.EndsWith(")"))
                    {
                        // Strips "url(" and ")", then spaces and quotes, keeping the original
                        // case: url("a.png") has length 12, so Substring(4, 7) gives the quoted
                        // a.png, and trimming the quotes leaves a.png. With no closing
                        // parenthesis, or for none, url stays null but the image part is still
                        // set.
                        url = word.Substring(4, word.Length - 5).Trim().Trim('"', '\'');
                    }
                    SetEntry(ImageHash, new ListStyleImageValue(url));
                }
                else if ((!sub || subHash == PositionHash) && (lower == "inside" || lower == "outside"))
                {
                    // Only inside or outside get here; other words drop to the type branch in the
                    // shorthand and are ignored for list-style-position.
                    SetEntry(PositionHash, new ListStylePositionValue(lower == "inside" ? ListStylePositionKind.Inside : ListStylePositionKind.Outside));
                }
                else if (!sub || subHash == TypeHash)
                {
                    ListMarkerStyle type;
                    // Unknown words leave the type slot untouched, so "disc foo" still yields
                    // disc.
                    if (TryParseType(lower, out type))
                    {
                        SetEntry(TypeHash, new ListStyleTypeValue(type));
                    }
                }
                // Stops as soon as the block reports no value after the current one.
                if (!block.MoveToNextValue())
                {
                    break;
                }
            }
            // A shorthand of just "disc" fills only the type slot, so isSet stays false until a
            // merge supplies the other two parts.
            isSet = ContainsEntry(ImageHash) && ContainsEntry(PositionHash) && ContainsEntry(TypeHash);
        }

        private static bool TryParseType(string text, out ListMarkerStyle type)
        {
            switch (text)
            {
                case "disc":
                    type = ListMarkerStyle.Disc;
                    return true;
                case "circle":
                    type = ListMarkerStyle.Circle;
                    return true;
                case "square":
                    type = ListMarkerStyle.Square;
                    return true;
                case "decimal":
                    type = ListMarkerStyle.Decimal;
                    return true;
                case "lower-alpha":
                // The latin and alpha spellings map to the same marker style.
                case "lower-latin":
                    type = ListMarkerStyle.LowerAlpha;
                    return true;
                case "upper-alpha":
                case "upper-latin":
                    type = ListMarkerStyle.UpperAlpha;
                    return true;
                case "lower-roman":
                    type = ListMarkerStyle.LowerRoman;
                    return true;
                case "upper-roman":
                    type = ListMarkerStyle.UpperRoman;
                    return true;
                case "none":
                    type = ListMarkerStyle.None;
                    return true;
                default:
                    // NotSet is only a placeholder for the out parameter; callers check the return
                    // value before using it.
                    type = ListMarkerStyle.NotSet;
                    return false;
            }
        }

        /// <summary>
        /// Marks one part (or, for hash 0, every part) as taken from the parent.
        /// </summary>
        private void SetInherited(int hash)
        {
            // Each inherited part gets a placeholder value (no URL, outside, NotSet) whose only
            // meaningful content is the Inherited flag.
            if (hash == 0 || hash == ImageHash)
            {
                ListStyleBase image = new ListStyleImageValue(null);
                image.Inherited = true;
                SetEntry(ImageHash, image);
            }
            if (hash == 0 || hash == PositionHash)
            {
                ListStyleBase position = new ListStylePositionValue(ListStylePositionKind.Outside);
                position.Inherited = true;
                SetEntry(PositionHash, position);
            }
            if (hash == 0 || hash == TypeHash)
            {
                ListStyleBase type = new ListStyleTypeValue(ListMarkerStyle.NotSet);
                type.Inherited = true;
                SetEntry(TypeHash, type);
            }
        }

        private void SetEntry(int hash, ListStyleBase value)
        {
            // free records the first empty slot, but it is used only when no slot already holds
            // the hash.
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
                // Every slot is taken by some other hash, so the array grows by one and the new
                // part goes at the end.
                HashedStyleEntry<ListStyleBase>[] grown = new HashedStyleEntry<ListStyleBase>[entries.Length + 1];
                System.Array.Copy(entries, grown, entries.Length);
                free = entries.Length;
                entries = grown;
            }
            entries[free] = new HashedStyleEntry<ListStyleBase>(hash, value);
        }

        private bool ContainsEntry(int hash)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                // The non-zero check keeps empty slots from matching a lookup for hash 0.
                if (entries[i].HashName != 0 && entries[i].HashName == hash)
                {
                    return true;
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
        /// Adds the parts of second that first lacks into first, which is returned.
        /// </summary>
        internal ListMarker MergeEntries(ListMarker first, ListMarker second)
        {
            // first is changed in place and this instance is not read; a part already in first
            // wins over the same part in second.
            foreach (HashedStyleEntry<ListStyleBase> entry in second.Array)
            {
                if (entry.HashName != 0 && !first.ContainsEntry(entry.HashName))
                {
                    first.SetEntry(entry.HashName, entry.PropertyValue);
                }
            }
            first.isSet = first.ContainsEntry(ImageHash) && first.ContainsEntry(PositionHash) && first.ContainsEntry(TypeHash);
            return first;
        }
    }
}
