/*
 * Finds the style rules that apply to an HTML tag, and turns each rule's raw declaration text into
 * an array of parsed entries the first time the rule is used. ComputeSelectorHashes builds a list
 * of hashes for every selector form the tag could match and caches it on the tag. MatchSelectors
 * or MatchRules then looks each hash up in the context's rule tree through GetRules. GetRules
 * calls ResolveElement, which runs ParseDeclarations, ReadProperties and BuildElement in that
 * order. Those steps share the two entry buffers and their counts, which are reset for each rule,
 * so one matcher parses one rule at a time.
 */
using System;
using System.Collections.Generic;

namespace App.Html.Styling
{
    internal class CssRuleMatcher
    {
        private StyleContext context;
        private StyleBlock reader;
        /// <summary>
        /// Scratch buffers reused for every parsed rule. Only the first normalCount or
        /// importantCount slots belong to the current rule; older slots past the count stay in
        /// place.
        /// </summary>
        private StyleEntry[] normalEntries;
        private int normalCount;
        private StyleEntry[] importantEntries;
        private int importantCount;
        /// <summary>
        /// Set from context.TagSelector at the start of each public lookup, so GetRules always sees
        /// the tree the context holds at that moment.
        /// </summary>
        private RuleTreeBase ruleTree;
        internal CssRuleMatcher(StyleContext context, StyleBlock reader)
        {
            // Both buffers start with one slot and are doubled by Grow as entries are added.
            normalEntries = new StyleEntry[1];
            importantEntries = new StyleEntry[1];
            this.context = context;
            this.reader = reader;
        }
        /// <summary>
        /// Looks up the rules stored under one hash and makes sure each has a parsed Element. If
        /// the hash holds a single rule and it stays unresolved, the whole result is null. In a
        /// longer list, unresolved rules are removed. When the tree is a RuleTree, FindRules hands
        /// back the node's own list, so that removal also holds for later lookups. Returns null
        /// when no tree is set or nothing is stored under the hash.
        /// </summary>
        private List<StyleEntry2> GetRules(int hashcode)
        {
            List<StyleEntry2> list;
            if (ruleTree != null)
            {
                List<StyleEntry2> rules = ruleTree.FindRules(hashcode);
                if (rules != null)
                {
                    if (rules.Count == 1)
                    {
                        ResolveElement(rules[0]);
                        if (rules[0].Element == null)
                        {
                            list = null;
                            return list;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < rules.Count; i++)
                        {
                            ResolveElement(rules[i]);
                            if (rules[i].Element == null)
                            {
                                rules.Remove(rules[i]);
                                // Steps back so that the rule which slid into slot i after the
                                // removal is checked too.
                                i--;
                            }
                        }
                    }
                }
                // A list that filtering emptied is still returned, not null; callers iterate it
                // and find nothing.
                list = rules;
            }
            else
            {
                list = null;
            }
            return list;
        }
        /// <summary>
        /// Appends every ordered pair of the original selectors, joined into one string. The count
        /// and last index are read before the loop, so only the original items are combined and the
        /// added ones are never paired again. For ["#a", ".b", "[x]"] it appends "#a.b", "#a[x]",
        /// ".b[x]", ".b#a", "[x]#a", "[x].b", so n originals give n × (n − 1) new items. An empty
        /// or single-item list is left unchanged.
        /// </summary>
        private void AddCombinations(List<string> selectors)
        {
            int count = selectors.Count;
            int last = selectors.Count - 1;
            for (int i = 0; i < count; i++)
            {
                int j = i + 1;
                while (j <= last)
                {
                    selectors.Add(selectors[i] + selectors[j]);
                    j++;
                }
                // The second pass pairs i with every earlier original, which gives the reversed
                // orders that the first pass skipped.
                j = 0;
                while (j != i)
                {
                    selectors.Add(selectors[i] + selectors[j]);
                    j++;
                }
            }
        }
        /// <summary>
        /// The counts are reset so the shared buffers start empty for this rule. The reader must be
        /// loaded with the rule's declaration text before ReadProperties walks it.
        /// </summary>
        private void ParseDeclarations(StyleEntry2 rule)
        {
            normalCount = 0;
            importantCount = 0;
            reader.Load(rule.SelectorElement);
            ReadProperties();
        }
        /// <summary>
        /// Copies the current buffers into a new array of exact size and stores it on the rule, so
        /// the buffers can be reused for the next rule. Without important entries, the array holds
        /// only the normal ones and may be empty. With them, normal entries come first, then
        /// important ones, then one extra entry whose IndexValue is normalCount, marking where the
        /// important part starts. For example, 3 normal and 2 important give length 6: slots 0–2
        /// normal, 3–4 important, and slot 5 holding IndexValue(3).
        /// </summary>
        private void BuildElement(StyleEntry2 rule)
        {
            StyleEntry[] array;
            if (importantCount > 0)
            {
                array = new StyleEntry[normalCount + importantCount + 1];
                Array.Copy(normalEntries, 0, array, 0, normalCount);
                Array.Copy(importantEntries, 0, array, normalCount, importantCount);
                array[array.Length - 1] = new StyleEntry(1210592242, new IndexValue(normalCount));
                rule.Element = array;
                return;
            }
            array = new StyleEntry[normalCount];
            Array.Copy(normalEntries, 0, array, 0, normalCount);
            rule.Element = array;
        }
        /// <summary>
        /// Walks every declaration in the loaded block. A property is kept only when its hash is
        /// supported and a separator follows; otherwise its text is skipped. Each kept property
        /// goes into the important or normal buffer, as IsImportant says. If that buffer already
        /// holds the same hash, the existing value is updated through Apply instead of adding a
        /// second entry, so a repeated property keeps one slot and its last value. After each kept
        /// entry, SyncLineHeight brings the line-height data in that buffer into step.
        /// </summary>
        private void ReadProperties()
        {
            int hash = 0;
            StyleEntry entry = null;
            while (reader.MoveNext())
            {
                hash = reader.ReadPropertyHash();
                if (reader.IsSupportedProperty(hash) && reader.ReadSeparator())
                {
                    if (reader.IsImportant())
                    {
                        entry = StyleEntry.FindByHash(importantEntries, importantCount, hash);
                        if (entry == null)
                        {
                            // Values of this hash are created as ColorAttribute and added only
                            // when IsValidProperty is true. An invalid new value leaves entry
                            // null, so nothing is stored and the sync below is skipped.
                            if (hash == 510035525)
                            {
                                ColorAttribute color = (ColorAttribute)AttributeSource.Create(hash, reader);
                                if (color.IsValidProperty)
                                {
                                    entry = new StyleEntry(hash, color);
                                    AddImportant(entry);
                                }
                            }
                            else
                            {
                                entry = new StyleEntry(hash, AttributeSource.Create(hash, reader));
                                AddImportant(entry);
                            }
                        }
                        else
                        {
                            // Re-reads the declaration into the entry that is already stored.
                            entry.PropertyValue.Apply(reader);
                        }
                        if (entry != null)
                        {
                            SyncLineHeight(true, entry);
                        }
                    }
                    else
                    {
                        entry = StyleEntry.FindByHash(normalEntries, normalCount, hash);
                        if (entry == null)
                        {
                            if (hash == 510035525)
                            {
                                ColorAttribute color2 = (ColorAttribute)AttributeSource.Create(hash, reader);
                                if (color2.IsValidProperty)
                                {
                                    entry = new StyleEntry(hash, color2);
                                    AddNormal(entry);
                                }
                            }
                            else
                            {
                                entry = new StyleEntry(hash, AttributeSource.Create(hash, reader));
                                AddNormal(entry);
                            }
                        }
                        else
                        {
                            entry.PropertyValue.Apply(reader);
                        }
                        if (entry != null)
                        {
                            SyncLineHeight(false, entry);
                        }
                    }
                }
                else
                {
                    reader.SkipProperty();
                }
            }
        }
        /// <summary>
        /// Keeps two entries of one buffer in step: the HeightProperty entry (hash 1652275116,
        /// which HeightProperty.HashName returns) and the ResourceReference entry under hash
        /// 6968946 that holds a line-height slot. Adding or updating either one copies its line
        /// height into the other. The important and normal buffers are handled separately and never
        /// mix.
        /// </summary>
        private void SyncLineHeight(bool important, StyleEntry entry)
        {
            int index = 0;
            int hashName = entry.HashName;
            if (hashName != 6968946)
            {
                // A HeightProperty entry was read. Its value is written into the line-height slot
                // of the 6968946 entry when that entry is already in the buffer; otherwise nothing
                // is done.
                if (hashName == 1652275116)
                {
                    StyleEntry fontEntry = null;
                    if (important)
                    {
                        // Searches only the filled slots, up to the count, so entries left over
                        // from an earlier rule are not found.
                        fontEntry = StyleEntry.FindByHash(importantEntries, importantCount, 6968946);
                    }
                    else
                    {
                        fontEntry = StyleEntry.FindByHash(normalEntries, normalCount, 6968946);
                    }
                    if (fontEntry != null)
                    {
                        index = ((ResourceReference)fontEntry.PropertyValue).IndexOfLineHeight();
                        ((ResourceReference)fontEntry.PropertyValue).SetLineHeight(index, ((HeightProperty)entry.PropertyValue).HeightValue);
                        return;
                    }
                }
            }
            else
            {
                // The 6968946 entry was read. A slot index of -1 means its value carries no line
                // height, so nothing is copied.
                index = ((ResourceReference)entry.PropertyValue).IndexOfLineHeight();
                if (index > -1)
                {
                    StyleEntry heightEntry = null;
                    if (important)
                    {
                        heightEntry = StyleEntry.FindByHash(importantEntries, importantCount, 1652275116);
                    }
                    else
                    {
                        heightEntry = StyleEntry.FindByHash(normalEntries, normalCount, 1652275116);
                    }
                    // No HeightProperty entry exists yet, so one is created from the slot's value
                    // and added to the same buffer as the source entry.
                    if (heightEntry == null)
                    {
                        HeightProperty heightProperty = new HeightProperty();
                        heightProperty.HeightValue = (LineHeightValue)((ResourceReference)entry.PropertyValue).Array[index].PropertyValue;
                        heightEntry = new StyleEntry(1652275116, heightProperty);
                        if (important)
                        {
                            AddImportant(heightEntry);
                            return;
                        }
                        AddNormal(heightEntry);
                        return;
                    }
                    else
                    {
                        ((HeightProperty)heightEntry.PropertyValue).HeightValue = (LineHeightValue)((ResourceReference)entry.PropertyValue).Array[index].PropertyValue;
                    }
                }
            }
        }
        /// <summary>
        /// Appends to the normal buffer, doubling it first when it is full; AddImportant below does
        /// the same for the important buffer.
        /// </summary>
        private void AddNormal(StyleEntry entry)
        {
            if (normalCount == normalEntries.Length)
            {
                this.normalEntries = Grow(normalEntries);
            }
            normalEntries[normalCount] = entry;
            normalCount++;
        }
        private void AddImportant(StyleEntry entry)
        {
            if (importantCount == importantEntries.Length)
            {
                this.importantEntries = Grow(importantEntries);
            }
            importantEntries[importantCount] = entry;
            importantCount++;
        }
        /// <summary>
        /// Returns a copy twice as long; the caller must store it back in its field. Sizes run 1,
        /// 2, 4, 8 and so on.
        /// </summary>
        private StyleEntry[] Grow(StyleEntry[] entries)
        {
            StyleEntry[] destinationArray = new StyleEntry[entries.Length * 2];
            Array.Copy(entries, 0, destinationArray, 0, entries.Length);
            entries = destinationArray;
            return entries;
        }
        /// <summary>
        /// Hashes the characters of text with a fresh accumulator for each call.
        /// </summary>
        private int ComputeHash(string text)
        {
            HashAccumulator accumulator = new HashAccumulator();
            AppendChars(text, accumulator);
            int result = accumulator.GetHash();
            accumulator.Reset();
            return result;
        }
        /// <summary>
        /// Feeds text and then suffix into one accumulator, the same character sequence as text +
        /// suffix. So ComputeHash("p", ".x") hashes the characters of "p.x" without building that
        /// string.
        /// </summary>
        private int ComputeHash(string text, string suffix)
        {
            HashAccumulator accumulator = new HashAccumulator();
            AppendChars(text, accumulator);
            AppendChars(suffix, accumulator);
            int result = accumulator.GetHash();
            accumulator.Reset();
            return result;
        }
        /// <summary>
        /// An empty string appends nothing; a one-character string takes the short path.
        /// </summary>
        private static void AppendChars(string text, HashAccumulator accumulator)
        {
            if (text.Length == 1)
            {
                accumulator.Append(text[0]);
                return;
            }
            for (int i = 0; i < text.Length; i++)
            {
                accumulator.Append(text[i]);
            }
        }
        /// <summary>
        /// Looks up one hash in the current tag-selector tree. Returns null when nothing is stored
        /// there or when the only rule cannot be resolved.
        /// </summary>
        internal List<StyleEntry2> MatchRules(int hashcode)
        {
            ruleTree = context.TagSelector;
            return GetRules(hashcode);
        }
        /// <summary>
        /// Runs every selector hash of the tag through GetRules and gathers the matches into two
        /// parallel lists, so rules[k] came from hashes[k]. A hash that matches several rules is
        /// repeated once per rule. The order follows the order of the tag's hashes.
        /// </summary>
        internal StyleSet MatchSelectors(HtmlElements.HtmlTagBase tag)
        {
            List<StyleEntry2> rules = new List<StyleEntry2>();
            List<int> hashes = new List<int>();
            List<int> selectorHashes = ComputeSelectorHashes(tag);
            ruleTree = context.TagSelector;
            foreach (int hash in selectorHashes)
            {
                List<StyleEntry2> found = GetRules(hash);
                if (found != null)
                {
                    if (found.Count == 1)
                    {
                        rules.Add(found[0]);
                        hashes.Add(hash);
                    }
                    else
                    {
                        foreach (StyleEntry2 rule in found)
                        {
                            rules.Add(rule);
                            hashes.Add(hash);
                        }
                    }
                }
            }
            return new StyleSet(hashes, rules);
        }
        /// <summary>
        /// Parses a rule's declarations only once. It runs when Element is still null and
        /// declaration text is present; after BuildElement, Element is set, so later calls stop at
        /// this check. A null rule is ignored.
        /// </summary>
        internal void ResolveElement(StyleEntry2 rule)
        {
            if (rule != null && rule.Element == null && rule.SelectorElement != null)
            {
                ParseDeclarations(rule);
                BuildElement(rule);
                rule.ClearSelectorElement();
            }
        }
        /// <summary>
        /// Builds the tag's hash list on the first call and stores it on the tag, so later calls
        /// return that same list. Id, class and attribute selector strings are added only when the
        /// context reports styles of that kind. The selector list is then extended with all ordered
        /// pairs. Each selector yields two hashes, tag name plus selector and selector alone, and
        /// the tag's own HashName comes last, so n selectors after combining give 2n + 1 hashes.
        /// </summary>
        internal List<int> ComputeSelectorHashes(HtmlElements.HtmlTagBase tag)
        {
            if (tag.SelectorHashcodes == null)
            {
                List<string> selectors = new List<string>();
                List<int> hashes = new List<int>();
                List<string> attributes = tag.Attributes;
                if (tag.ID != null)
                {
                    if (context.IdStylesPresent)
                    {
                        selectors.Add("#" + tag.ID);
                    }
                    if (attributes == null)
                    {
                        attributes = new List<string>();
                    }
                    // Id and class values are added to the attribute list even when no id or class
                    // styles exist, so attribute selectors can still match them.
                    attributes.Add("id=" + tag.ID);
                }
                if (tag.ClassRule != null && tag.ClassRule.Length > 0)
                {
                    if (attributes == null)
                    {
                        attributes = new List<string>();
                    }
                    string[] classRule = tag.ClassRule;
                    for (int i = 0; i < classRule.Length; i++)
                    {
                        string className = classRule[i];
                        if (context.ClassStylesPresent)
                        {
                            selectors.Add("." + className);
                        }
                        attributes.Add("class=" + className);
                    }
                }
                // Each attribute yields "[a]". When it contains '=', it also yields a quoted form
                // and a bare-name form, so "id=x" gives [id=x], [id="x"] and [id].
                if (attributes != null && context.AttributeStylesPresent)
                {
                    foreach (string attribute in attributes)
                    {
                        selectors.Add("[" + attribute + "]");
                        int index = attribute.IndexOf('=');
                        if (index != -1)
                        {
                            string quoted = attribute.Substring(0, index + 1);
                            quoted = quoted + "\"" + attribute.Substring(index + 1) + "\"";
                            selectors.Add("[" + quoted + "]");
                            selectors.Add("[" + attribute.Substring(0, index) + "]");
                        }
                    }
                }
                // ":first-child" is added only when pseudo-class styles exist and the context
                // reports a level above the current stack level.
                if (this.context.PsedoClassStylesPresent && this.context.HasLevelAbove(this.context.StackList.LevelNumber))
                {
                    selectors.Add(":first-child");
                }
                // Example: a tag "p" with class "x" and only class styles present has selectors
                // [".x"], no pairs to add, and the hashes hash("p.x"), hash(".x") and p's
                // HashName.
                this.AddCombinations(selectors);
                foreach (string selector in selectors)
                {
                    hashes.Add(this.ComputeHash(tag.Name, selector));
                    hashes.Add(this.ComputeHash(selector));
                }
                hashes.Add(tag.HashName);
                tag.SelectorHashcodes = hashes;
            }
            return tag.SelectorHashcodes;
        }
    }
}
