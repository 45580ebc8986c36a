/*
 * Resolves style property values for the element being laid out from a stack of style frames.
 * Important declarations are searched before normal ones, and ancestor frames are the fallback for
 * inherited values. StyleStack keeps a singly linked list of StyleFrame nodes; each node is
 * stamped with the current LevelNumber when pushed and removed by PopLevel. Each frame's
 * Data.Element array, like the element's own array given to the constructor, is split into a
 * normal and an important part by a trailing slot with hash 1210592242. Resolve sends most hashes
 * to first-match searches, and a fixed set of composite hashes to passes that merge partial
 * entries into two-slot buffers and fold them into the shared resolved field before inherited
 * parts are dropped. A second StyleStack, set as ColGroupStackList, supplies per-column values,
 * and three small ValueBase holders wrap single table-related values.
 */
using System;
using System.Linq;

using Layout;
using Units;

namespace App.Html.Styling
{
    // Summary:
    //     Class that manages a list of StyleFrame class objects.
    //
    internal class StyleStack
    {
        /// <summary>
        /// Head of the list. Each frame links to the frame pushed before it through Previous, and
        /// every search starts here and walks down, so the most recently pushed frames are seen
        /// first.
        /// </summary>
        private StyleFrame top;
        /// <summary>
        /// Scratch reference used only inside Push; nothing else in the class reads it.
        /// </summary>
        private StyleFrame newFrame;
        /// <summary>
        /// Stamped on each pushed frame and used as the floor for current-element searches. A
        /// search that stops at the first frame with Level below this value sees only frames pushed
        /// at this level or above.
        /// </summary>
        private int levelNumber;
        /// <summary>
        /// The current element's own declarations. When the last slot has hash 1210592242, its
        /// IndexValue index splits the array: entries before the index are normal, entries
        /// from the index up to that last slot are important.
        /// </summary>
        private StyleEntry[] elementValues;
        /// <summary>
        /// Two-slot work buffer filled by the important Collect methods. Slot 0 holds the running
        /// merge and slot 1 only the newest match, so importantCount never passes 1. Each collect
        /// overwrites whatever an earlier pass left here.
        /// </summary>
        private StyleEntry[] importantEntries = new StyleEntry[2];
        /// <summary>
        /// Normal-part counterpart of importantEntries. It is filled the same way by the normal
        /// Collect methods, and normalCount likewise stays at 0 or 1.
        /// </summary>
        private StyleEntry[] normalEntries = new StyleEntry[2];
        /// <summary>
        /// Accumulator for composite results. Resolve and ResolveWithInheritance reset it to null,
        /// a composite path seeds it with a new StyleEntry, and ApplyToResult then replaces its
        /// PropertyValue one merge step at a time.
        /// </summary>
        private StyleEntry resolved;
        /// <summary>
        /// Set to 0 at the start of every important collect, and to 1 once a match is stored;
        /// readers test it only as "any match found".
        /// </summary>
        private int importantCount;
        private int normalCount;
        /// <summary>
        /// The column methods read colGroupStack.Top without a null check, so this must be set
        /// through ColGroupStackList before GetWidth or ResolveWithInheritance is called.
        /// </summary>
        private StyleStack colGroupStack;
        /// <summary>
        /// Set from outside and read only by IsInheritedByDefault, where it decides the answer for
        /// hash 1617181893.
        /// </summary>
        private bool needInheritance;
        // Summary:
        //     Class Constructor.
        //
        // Parameters:
        //   eleValueArray:
        //     An array of class StyleEntry objects.
        internal StyleStack(StyleEntry[] eleValueArray)
        {
            // Keeps the caller's array by reference, so the own-declaration searches always see
            // its current contents. A null array is allowed; those searches then find nothing.
            elementValues = eleValueArray;
        }

        /// <summary>
        /// Callers set this before Push, ResolveOwnStyle, Resolve and ApplyOwnFlags, because each
        /// of them reads it as the current level.
        /// </summary>
        internal int LevelNumber
        {
            get
            {
                return levelNumber;
            }
            set
            {
                levelNumber = value;
            }
        }

        // Summary:
        //     Read the top item from the internal list.
        //
        // Returns:
        //     A StyleFrame object.
        internal StyleFrame Top
        {
            get
            {
                return top;
            }
        }

        /// <summary>
        /// The stack that the column searches walk. Its frames carry ColumnIndex values that are
        /// set by the three-argument Push.
        /// </summary>
        internal StyleStack ColGroupStackList
        {
            get
            {
                return colGroupStack;
            }
            set
            {
                colGroupStack = value;
            }
        }

        /// <summary>
        /// Write-only switch that IsInheritedByDefault consults for hash 1617181893.
        /// </summary>
        internal bool NeedInheritance
        {
            set
            {
                needInheritance = value;
            }
        }

        // Summary:
        //     This method adds an item to the internal list, using the hash value of the
        //     name and a Style Declaration object as input parameters.
        //
        // Parameters:
        //   hashName:
        //     The hash value of a Style Sheet Property name.
        //
        //   styleDeclarationValue:
        //     The information that is read from the style declaration of the style rule.
        internal void Push(int hashName, StyleEntry2 styleDeclarationValue)
        {
            // Both branches give the same shape: the new frame takes the current levelNumber and
            // links to the old top, which is null on the first push. Example: pushes at levels 0,
            // 1 and 1 leave top→(1)→(1)→(0).
            if (top == null)
            {
                top = new StyleFrame();
                top.Data = styleDeclarationValue;
                top.Level = levelNumber;
                top.HashName = hashName;
                top.Previous = null;
            }
            else
            {
                newFrame = new StyleFrame();
                newFrame.Data = styleDeclarationValue;
                newFrame.Level = levelNumber;
                newFrame.HashName = hashName;
                newFrame.Previous = top;
                top = newFrame;
            }
        }

        // Summary:
        //     This method adds an item to the internal list, using the hash value of the
        //     name, a Style Declaration object and a column index as input parameters.
        //
        // Parameters:
        //   hashName:
        //     The hash value of a Style Sheet Property name.
        //
        //   styleDeclarationValue:
        //     The information that is read from the style declaration of the style rule.
        //
        //   columnIndex:
        //     The index of the column the item belongs to.
        internal void Push(int hashName, StyleEntry2 styleDeclarationValue, int columnIndex)
        {
            // Same as the two-argument Push, but also records the column index that GetColumnIndex
            // and the column searches compare against.
            if (top == null)
            {
                top = new StyleFrame();
                top.Data = styleDeclarationValue;
                top.Level = levelNumber;
                top.HashName = hashName;
                top.ColumnIndex = columnIndex;
                top.Previous = null;
            }
            else
            {
                newFrame = new StyleFrame();
                newFrame.Data = styleDeclarationValue;
                newFrame.Level = levelNumber;
                newFrame.HashName = hashName;
                newFrame.ColumnIndex = columnIndex;
                newFrame.Previous = top;
                top = newFrame;
            }
        }

        // Summary:
        //     Checks whether an item of the specified level exists in the internal
        //     link list.
        //
        // Parameters:
        //   level:
        //     The level to look for.
        //
        // Returns:
        //     True means an item of the level exists in the link and false means it does not.
        private bool HasLevel(int level)
        {
            // Unlike the resolve searches, this counts frames with null Data and never stops at a
            // lower level.
            for (StyleFrame frame = top; frame != null; frame = frame.Previous)
            {
                if (frame.Level == level)
                {
                    return true;
                }
            }
            return false;
        }

        // Summary:
        //     This method checks if the element owns style data at the current level of
        //     the internal list.
        //
        // Parameters:
        //   ele:
        //     The LayoutElement object for the current xhtml element being processed.
        //
        // Returns:
        //     True means the element owns style data and false means it does not.
        internal bool ResolveOwnStyle(LayoutElement ele)
        {
            // The check only runs when the top frame's HashName equals ele.Id. Any frame at
            // exactly levelNumber with non-null Data, found anywhere below, then marks the element
            // as owning style. ele.IsOwnStyle is written on every path.
            StyleFrame frame = top;
            if (frame != null && frame.HashName == ele.Id)
            {
                while (frame != null)
                {
                    if (frame.Level == levelNumber && frame.Data != null)
                    {
                        ele.IsOwnStyle = true;
                        return true;
                    }
                    frame = frame.Previous;
                }
            }
            ele.IsOwnStyle = false;
            return false;
        }

        /// <summary>
        /// Sets one of the element's own-style flags for three hashes; any other hash leaves the
        /// element untouched. The important part is checked first, and the normal part only when
        /// that finds nothing.
        /// </summary>
        internal void ApplyOwnFlags(int hashName, LayoutElement ele)
        {
            bool flag = false;
            switch (hashName)
            {
                case 1652275116:
                    // Hash 1652275116 uses the Value checks, which accept any matching entry not
                    // flagged inherited.
                    flag = HasOwnImportantValue(hashName);
                    if (!flag)
                    {
                        flag = HasOwnNormalValue(hashName);
                    }
                    ele.OwnLineHeightStyle = flag;
                    break;
                case 6968946:
                case 1617181893:
                    {
                        // These two hashes use the Setting checks, which also require a specific
                        // sub-entry inside the matched value.
                        flag = HasOwnImportantSetting(hashName);
                        if (!flag)
                        {
                            flag = HasOwnNormalSetting(hashName);
                        }
                        // Hash 6968946 sets OwnFontSize. Hash 1617181893 casts the element to
                        // TableElement2, so it must be one.
                        if (hashName != 6968946)
                        {
                            if (hashName == 1617181893)
                            {
                                ((TableElement2)ele).OwnBackGroundStyle = flag;
                            }
                        }
                        else
                        {
                            ele.OwnFontSize = flag;
                        }
                        break;
                    }
            }
        }

        // Summary:
        //     Retrieves the first StyleFrame container of the internal list that belongs
        //     to the specified level.
        //
        // Parameters:
        //   level:
        //     A value that represents the position of the value in the style rule container.
        //
        // Returns:
        //     The StyleFrame container of the specified level, or null if there is none.
        internal StyleFrame FindNode(int level)
        {
            // Returns the topmost frame at exactly the given level, or null. It does not skip
            // null-Data frames and does not stop at lower levels.
            for (StyleFrame frame = top; frame != null; frame = frame.Previous)
            {
                if (frame.Level == level)
                {
                    return frame;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes frames of one level. It does nothing when no frame carries that level.
        /// </summary>
        internal void PopLevel(int level)
        {
            StyleFrame frame = null;
            if (HasLevel(level))
            {
                // When top has the level, frames are dropped from the top while their Level
                // matches. Example: levels 2, 2, 1 from the top with level 2 leave top at the
                // level-1 frame. Level-2 frames further down, below that level-1 frame, stay
                // linked.
                if (top.Level == level)
                {
                    while (top != null && top.Level == level)
                    {
                        top = top.Previous;
                    }
                }
                else
                {
                    // Otherwise top keeps its place, and its Previous is pointed at the first
                    // frame below the run of level frames that starts at the topmost one. Example:
                    // top(3)→2→2→1 with level 2 gives top(3)→1. Any frames between top and that
                    // run are unlinked as well.
                    frame = FindNode(level);
                    frame = frame.Previous;
                    while (frame != null && frame.Level == level)
                    {
                        frame = frame.Previous;
                    }
                    top.Previous = frame;
                }
            }
        }

        // Summary:
        //     This method returns a value based on the hash value name provided as a parameter
        //     and the current stored value.
        //
        // Parameters:
        //   name:
        //     The hash value of a Style Sheet Property name.
        //
        //   ele:
        //     A LayoutElement representing the element in the HTML document
        //     being processed.
        //
        // Returns:
        //     An object representing a value.
        internal StyleEntry Resolve(int name, LayoutElement ele)
        {
            // Cleared so that a composite pass never folds into a result left over from an earlier
            // call.
            resolved = null;
            // The seven hashes listed in IsCompositeProperty take the merging path; all others
            // take the first-match path.
            if (IsCompositeProperty(name))
            {
                return ResolveComposite(name, ele);
            }
            return ResolveSimple(name, ele);
        }

        /// <summary>
        /// Builds a new ColumnWidth that carries only the WidthValue of the column's entry. The
        /// entry's PropertyValue must be a ColumnWidth. The result is null when no entry is found
        /// or the found entry is flagged inherited.
        /// </summary>
        internal ColumnWidth GetWidth(int hashName, int columnIndex)
        {
            StyleEntry entry = FindColumnEntry(hashName, columnIndex);
            if (entry != null)
            {
                ColumnWidth width = new ColumnWidth();
                width.WidthValue = ((ColumnWidth)entry.PropertyValue).WidthValue;
                return width;
            }

            return null;
        }

        /// <summary>
        /// Column counterpart of the composite cascade. It merges important and normal entries for
        /// the mapped column from colGroupStack instead of from this stack.
        /// </summary>
        internal StyleEntry ResolveWithInheritance(int hashName, int columnIndex)
        {
            bool flag = false;
            flag = false;
            bool value = true;
            resolved = null;
            flag = CollectColumnImportantEntries(hashName, columnIndex);
            // A complete important entry (IsSetProperty on the last merged match) is returned
            // as-is.
            if (importantCount > 0 && flag)
            {
                return importantEntries[0];
            }
            flag = CollectColumnNormalEntries(hashName, columnIndex);
            // A partial important merge seeds resolved before the normal entries are considered.
            if (importantCount > 0)
            {
                resolved = new StyleEntry(importantEntries[0].HashName, importantEntries[0].PropertyValue);
            }
            if (normalCount > 0)
            {
                // A complete normal entry is returned as-is, even when a partial important merge
                // was collected.
                if (flag)
                {
                    return normalEntries[0];
                }
                if (resolved == null)
                {
                    resolved = new StyleEntry(normalEntries[0].HashName, normalEntries[0].PropertyValue);
                }
                // The normal merge is folded in with ResolveInherited, then the important merge on
                // top with ExcludeOverridden or MergeEntries.
                ApplyToResult(normalEntries[0], value);
                if (importantCount > 0)
                {
                    ApplyToResult(importantEntries[0], !value);
                }
            }
            if (resolved != null)
            {
                // Drops any sub-entries still flagged inherited before the merged value is handed
                // back.
                ClearInheritedParts();
            }
            return resolved;
        }

        /// <summary>
        /// First-match cascade: the important part of frames at or above levelNumber, then the
        /// element's own important part, then the normal part of those frames, then the element's
        /// own normal part. Inherited values are then sought in lower frames.
        /// </summary>
        private StyleEntry ResolveSimple(int hashName, LayoutElement ele)
        {
            StyleEntry entry;
            StyleFrame frame = top;
            int num = 0;
            // On a hit, frame is advanced past the matching frame. On a miss, it rests on the
            // first frame with data below levelNumber, or null.
            entry = FindImportantEntry(hashName, levelNumber, ref frame);
            if (entry == null)
            {
                // The important search moved frame, so the normal search must restart from top.
                frame = top;
                entry = FindOwnImportantEntry(hashName);
                if (entry == null)
                {
                    entry = FindNormalEntry(hashName, levelNumber, ref frame);
                    if (entry == null)
                    {
                        entry = FindOwnNormalEntry(hashName);
                        // When no normal entry exists anywhere and the hash is inherited by
                        // default, or the own entry is flagged inherited, the search resumes from
                        // where FindNormalEntry stopped. That is the first frame below the current
                        // level.
                        if ((entry == null && IsInheritedByDefault(hashName, ele.Id)) || (entry != null && entry.PropertyValue.CssValue.Inherited))
                        {
                            entry = FindInheritedEntry(hashName, frame);
                        }
                    }
                    else if (entry.PropertyValue != null && entry.PropertyValue.CssValue != null && entry.PropertyValue.CssValue.Inherited)
                    {
                        // A normal hit flagged inherited triggers a new search from just past it
                        // with level 0, so ancestor frames count. If that also fails or is
                        // flagged, the own normal entry is used.
                        entry = FindNormalEntry(hashName, num, ref frame);
                        if (entry == null || entry.PropertyValue.CssValue.Inherited)
                        {
                            entry = FindOwnNormalEntry(hashName);
                        }
                    }
                }
            }
            else if (entry != null && entry.PropertyValue.CssValue != null && entry.PropertyValue.CssValue.Inherited)
            {
                // An important hit flagged inherited is kept aside while lower frames are searched
                // with level 0, first important parts and then normal ones.
                StyleEntry firstEntry = entry;
                entry = FindImportantEntryFrom(hashName, num, ref frame);
                if (entry == null)
                {
                    entry = FindOwnImportantEntry(hashName);
                    if (entry == null)
                    {
                        entry = FindNormalEntry(hashName, num, ref frame);
                        if (entry == null)
                        {
                            entry = FindOwnNormalEntry(hashName);
                        }
                    }
                }
                // For hash 633671921 the first important hit is what gets returned, whatever the
                // lower search found.
                if (hashName == 633671921)
                {
                    entry = firstEntry;
                }
            }
            // A result still flagged inherited becomes null, except for hash 633671921, so the
            // caller sees it as unset.
            if (entry != null && entry.PropertyValue != null && entry.PropertyValue.CssValue != null && entry.PropertyValue.CssValue.Inherited && hashName != 633671921)
            {
                return null;
            }
            return entry;
        }

        /// <summary>
        /// Searches only the important part of each frame, from the IndexValue index to the
        /// end, and stops at the first frame with data below the level. On a match, frame is
        /// advanced past the hit so that a later call resumes beyond it.
        /// </summary>
        private StyleEntry FindImportantEntry(int hashName, int level, ref StyleFrame frame)
        {
            while (frame != null)
            {
                if (frame.Data != null)
                {
                    // Frames with null Data are passed over before this level check, so they never
                    // end the walk.
                    if (frame.Level < level)
                    {
                        break;
                    }
                    StyleEntry[] element = frame.Data.Element;
                    _ = element.Length;
                    // A frame whose last slot is not the split slot has no important part and is
                    // skipped.
                    if (element.Length != 0 && element[element.Length - 1].HashName == 1210592242)
                    {
                        // The scan runs up to element.Length, so it includes the split slot
                        // itself.
                        for (int i = ((IndexValue)element[element.Length - 1].PropertyValue).Index; i < element.Length; i++)
                        {
                            if (element[i].HashName == hashName)
                            {
                                frame = frame.Previous;
                                return element[i];
                            }
                        }
                    }
                }
                frame = frame.Previous;
            }
            return null;
        }

        /// <summary>
        /// Differs from FindImportantEntry in that frames without the split slot are scanned too,
        /// from num. Because num is not reset per frame, such a frame starts at the index left by
        /// the last split frame, or at 0 when there was none.
        /// </summary>
        private StyleEntry FindImportantEntryFrom(int hashName, int level, ref StyleFrame frame)
        {
            int num = 0;
            while (frame != null)
            {
                if (frame.Data != null)
                {
                    if (frame.Level < level)
                    {
                        break;
                    }
                    StyleEntry[] element = frame.Data.Element;
                    if (element.Length != 0)
                    {
                        if (element[element.Length - 1].HashName == 1210592242)
                        {
                            num = ((IndexValue)element[element.Length - 1].PropertyValue).Index;
                        }
                        for (int i = num; i < element.Length; i++)
                        {
                            if (element[i].HashName == hashName)
                            {
                                frame = frame.Previous;
                                return element[i];
                            }
                        }
                    }
                }
                frame = frame.Previous;
            }
            return null;
        }

        private StyleEntry FindOwnImportantEntry(int hashName)
        {
            // Requires at least two slots, with the split slot last. The scan stops before that
            // slot. Example: length 5 and Index 3 check slot 3 only.
            if (elementValues != null && elementValues.Length > 1 && elementValues[elementValues.Length - 1] != null && elementValues[elementValues.Length - 1].HashName == 1210592242)
            {
                for (int i = ((IndexValue)elementValues[elementValues.Length - 1].PropertyValue).Index; i < elementValues.Length - 1; i++)
                {
                    if (elementValues[i].HashName == hashName)
                    {
                        return elementValues[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The normal part is [0, Index) when the split slot is present, and the whole array
        /// otherwise. Example: length 5 and Index 3 check slots 0 to 2.
        /// </summary>
        private StyleEntry FindNormalEntry(int hashName, int level, ref StyleFrame frame)
        {
            int num = 0;
            while (frame != null)
            {
                if (frame.Data != null)
                {
                    if (frame.Level < level)
                    {
                        break;
                    }
                    StyleEntry[] element = frame.Data.Element;
                    num = element.Length;
                    if (element.Length != 0)
                    {
                        if (element[element.Length - 1].HashName == 1210592242)
                        {
                            num = ((IndexValue)element[element.Length - 1].PropertyValue).Index;
                        }
                        for (int i = 0; i < num; i++)
                        {
                            if (element[i].HashName == hashName)
                            {
                                frame = frame.Previous;
                                return element[i];
                            }
                        }
                    }
                }
                frame = frame.Previous;
            }
            return null;
        }

        /// <summary>
        /// A null array returns null and null slots are skipped. With no split slot, every slot
        /// counts as normal.
        /// </summary>
        private StyleEntry FindOwnNormalEntry(int hashName)
        {
            int num = 0;
            if (elementValues != null)
            {
                num = elementValues.Length;
                if (elementValues.Length != 0 && elementValues[elementValues.Length - 1] != null && elementValues[elementValues.Length - 1].HashName == 1210592242)
                {
                    num = ((IndexValue)elementValues[elementValues.Length - 1].PropertyValue).Index;
                }
                for (int i = 0; i < num; i++)
                {
                    if (elementValues[i] != null && elementValues[i].HashName == hashName)
                    {
                        return elementValues[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// importantFrame is a copy, so the normal search below starts from the same frame the
        /// important search did. Level 0 lets the walk reach every frame down to the bottom,
        /// stopping only at a frame with data and a negative Level.
        /// </summary>
        private StyleEntry FindInheritedEntry(int hashName, StyleFrame frame)
        {
            StyleEntry entry;
            StyleFrame importantFrame = frame;
            int num = 0;
            entry = FindImportantEntry(hashName, num, ref importantFrame);
            if (entry == null)
            {
                entry = FindNormalEntry(hashName, num, ref frame);
                // Skips normal hits flagged inherited by resuming just past each one, until it
                // finds an unflagged hit or runs out.
                while (entry != null && entry.PropertyValue.CssValue != null && entry.PropertyValue.CssValue.Inherited)
                {
                    entry = FindNormalEntry(hashName, num, ref frame);
                }
                if (entry == null)
                {
                    entry = FindOwnNormalEntry(hashName);
                }
            }
            return entry;
        }

        /// <summary>
        /// Composite cascade. Each source merges partial entries until one is complete
        /// (IsSetProperty). If that merge still has inherited parts, lower sources are folded in
        /// with ApplyToResult, and ClearInheritedParts trims the result.
        /// </summary>
        private StyleEntry ResolveComposite(int hashName, LayoutElement ele)
        {
            // Both counters start at zero, so any count tested below comes from this call's
            // collects.
            importantCount = (normalCount = 0);
            StyleEntry entry = null;
            StyleFrame frame = top;
            bool flag = false;
            bool flag2 = true;
            // Collects important entries from top down to levelNumber. flag reports whether the
            // last merged match was complete, and frame ends just past it or at the stopping
            // frame.
            flag = CollectImportantEntries(hashName, levelNumber, ref frame);
            if (importantCount > 0)
            {
                resolved = new StyleEntry(importantEntries[0].HashName, importantEntries[0].PropertyValue);
                // The important merge is complete. It is returned directly when it has no
                // inherited parts; otherwise the own important entry is folded in, then ancestor
                // important entries from where frame stopped.
                if (flag)
                {
                    if (!HasInherited(importantEntries[0]))
                    {
                        return importantEntries[0];
                    }
                    entry = FindOwnImportantEntry(hashName);
                    if (entry != null)
                    {
                        ApplyToResult(entry, flag2);
                        // A complete own important entry with no inherited parts replaces
                        // everything collected so far.
                        flag = entry.PropertyValue.IsSetProperty;
                        if (flag && !HasInherited(entry))
                        {
                            return entry;
                        }
                    }
                    flag = CollectImportantEntries(hashName, 0, ref frame);
                    if (importantCount > 0)
                    {
                        ApplyToResult(importantEntries[0], flag2);
                    }
                    ClearInheritedParts();
                    return resolved;
                }
                // The important merge is only partial, so the fuller fold in
                // ResolveCompositeWithImportant builds the result.
                resolved = ResolveCompositeWithImportant(hashName, ele.Id);
                if (resolved != null)
                {
                    ClearInheritedParts();
                }
                return resolved;
            }
            // No important entry at the current level, so the cascade moves on to the element's
            // own important part.
            resolved = ResolveCompositeFromOwnImportant(hashName, ele.Id);
            if (resolved != null)
            {
                ClearInheritedParts();
            }
            return resolved;
        }

        /// <summary>
        /// Folds sources into resolved in a fixed order: ancestor important, own important,
        /// current-level normal, own normal, then ancestor normal. Each Collect call overwrites the
        /// shared buffers, so each merge is applied right after its collect.
        /// </summary>
        private StyleEntry ResolveCompositeWithImportant(int hashName, int elementId)
        {
            StyleFrame frame = top;
            bool flag = true;
            // startFrame holds top so that the last normal pass can walk the whole stack again.
            StyleFrame startFrame = frame;
            _ = CollectImportantEntries(hashName, 0, ref frame);
            if (importantCount > 0)
            {
                ApplyToResult(importantEntries[0], flag);
            }
            StyleEntry entry = FindOwnImportantEntry(hashName);
            if (entry != null)
            {
                ApplyToResult(entry, flag);
                ApplyToResult(entry, !flag);
            }
            frame = top;
            // Normal entries from top down to the current level only.
            _ = CollectNormalEntries(hashName, levelNumber, ref frame);
            if (normalCount > 0)
            {
                ApplyToResult(normalEntries[0], !flag);
            }
            entry = FindOwnNormalEntry(hashName);
                if (entry != null)
                {
                    ApplyToResult(entry, !flag);
                }
            // This pass walks from top with level 0, so it sees the current-level frames again
            // along with the ancestors.
            _ = CollectNormalEntries(hashName, 0, ref startFrame);
            if (normalCount > 0)
            {
                ApplyToResult(normalEntries[0], flag);
                // Hashes inherited by default also fold the ancestor important and normal merges
                // with the false variant.
                if (IsInheritedByDefault(hashName, elementId))
                {
                    if (importantCount > 0)
                    {
                        ApplyToResult(importantEntries[0], !flag);
                    }
                    ApplyToResult(normalEntries[0], !flag);
                }
            }
            return resolved;
        }

        /// <summary>
        /// Starts from the element's own important entry. Without one, it hands over to
        /// ResolveCompositeFromNormal.
        /// </summary>
        private StyleEntry ResolveCompositeFromOwnImportant(int hashName, int elementId)
        {
            StyleFrame frame = top;
            bool flag = false;
            StyleEntry entry = FindOwnImportantEntry(hashName);
            if (entry != null)
            {
                resolved = new StyleEntry(entry.HashName, entry.PropertyValue);
                flag = entry.PropertyValue.IsSetProperty;
                // A complete own entry is returned as-is when it has no inherited parts. Otherwise
                // ancestor important entries are folded in, and null is returned when they are
                // complete yet still inherited, or when none exist.
                if (flag)
                {
                    if (!HasInherited(entry))
                    {
                        return entry;
                    }
                    flag = CollectImportantEntries(hashName, 0, ref frame);
                    if (importantCount > 0)
                    {
                        ApplyToResult(importantEntries[0], value: true);
                        if (flag && HasInherited(importantEntries[0]))
                        {
                            return null;
                        }
                        return resolved;
                    }
                    return null;
                }
                // A partial own entry gets ancestor important entries, then current-level normal
                // entries, folded in.
                flag = CollectImportantEntries(hashName, 0, ref frame);
                if (importantCount > 0)
                {
                    ApplyToResult(importantEntries[0], value: true);
                }
                frame = top;
                flag = CollectNormalEntries(hashName, levelNumber, ref frame);
                if (normalCount > 0)
                {
                    ApplyToResult(normalEntries[0], value: true);
                    ApplyToResult(normalEntries[0], value: false);
                    // A complete current-level normal merge without inherited parts ends the fold
                    // here.
                    if (flag && !HasInherited(normalEntries[0]))
                    {
                        return resolved;
                    }
                }
                entry = FindOwnNormalEntry(hashName);
                if (entry != null)
                {
                    ApplyToResult(entry, value: false);
                }
                // Only hashes inherited by default pull in ancestor normal entries, continuing
                // from where frame stopped.
                if (IsInheritedByDefault(hashName, elementId))
                {
                    if (importantCount > 0)
                    {
                        ApplyToResult(importantEntries[0], value: false);
                    }
                    flag = CollectNormalEntries(hashName, 0, ref frame);
                    if (normalCount > 0)
                    {
                        ApplyToResult(normalEntries[0], value: false);
                    }
                }
                return resolved;
            }
            return ResolveCompositeFromNormal(hashName, elementId);
        }

        /// <summary>
        /// Starts from current-level normal entries. Without any, it hands over to
        /// ResolveCompositeFromOwnNormal.
        /// </summary>
        private StyleEntry ResolveCompositeFromNormal(int hashName, int elementId)
        {
            StyleFrame frame = top;
            bool flag = false;
            StyleEntry entry = null;
            flag = CollectNormalEntries(hashName, levelNumber, ref frame);
            if (normalCount > 0)
            {
                resolved = new StyleEntry(normalEntries[0].HashName, normalEntries[0].PropertyValue);
                // A complete normal merge without inherited parts is returned directly.
                if (flag && !HasInherited(normalEntries[0]))
                {
                    return normalEntries[0];
                }
                // A partial merge for a hash not inherited by default is also returned as-is,
                // without ancestor folding.
                if (!IsInheritedByDefault(normalEntries[0].HashName, elementId))
                {
                    return normalEntries[0];
                }
                // savedFrame is where the current-level search stopped, so the important and
                // normal ancestor searches both start there.
                StyleFrame savedFrame = frame;
                flag = CollectImportantEntries(hashName, 0, ref frame);
                if (importantCount > 0)
                {
                    ApplyToResult(importantEntries[0], value: true);
                    if (IsInheritedByDefault(hashName, elementId))
                    {
                        ApplyToResult(importantEntries[0], value: false);
                    }
                }
                frame = savedFrame;
                if (frame != null)
                {
                    // Hash 148235845 searches only down to one level below the current one; others
                    // walk to level 0. Example: with levelNumber 3, frames at level 2 and above
                    // are searched and the first level-1 frame with data stops the walk.
                    flag = ((hashName == 148235845) ? CollectNormalEntries(hashName, levelNumber - 1, ref frame) : CollectNormalEntries(hashName, 0, ref frame));
                }
                if (normalCount > 0)
                {
                    ApplyToResult(normalEntries[0], value: true);
                    if (IsInheritedByDefault(hashName, elementId))
                    {
                        ApplyToResult(normalEntries[0], value: false);
                    }
                }
                // The element's own normal entry is folded in last, with both variants.
                entry = FindOwnNormalEntry(hashName);
                if (entry != null)
                {
                    ApplyToResult(entry, value: true);
                    ApplyToResult(entry, value: false);
                }
                return resolved;
            }
            return ResolveCompositeFromOwnNormal(hashName, elementId);
        }

        /// <summary>
        /// Last resort: the element's own normal entry plus, for hashes inherited by default,
        /// ancestor entries. With neither, it returns resolved, which is still null.
        /// </summary>
        private StyleEntry ResolveCompositeFromOwnNormal(int hashName, int elementId)
        {
            StyleFrame frame = top;
            StyleEntry entry = null;
            entry = FindOwnNormalEntry(hashName);
            if (entry != null)
            {
                // The seed takes hashName rather than the entry's hash, so ApplyToResult later
                // dispatches on the requested property.
                resolved = new StyleEntry(hashName, entry.PropertyValue);
                if (entry.PropertyValue.IsSetProperty && !HasInherited(entry))
                {
                    return entry;
                }
                // A partial own entry gets ancestor important and normal merges folded in, each
                // searched from top at level 0.
                _ = CollectImportantEntries(hashName, 0, ref frame);
                if (importantCount > 0)
                {
                    ApplyToResult(importantEntries[0], value: true);
                }
                frame = top;
                _ = CollectNormalEntries(hashName, 0, ref frame);
                if (normalCount > 0)
                {
                    ApplyToResult(normalEntries[0], value: true);
                }
            }
            // For hashes inherited by default, ancestor merges apply even when there is no own
            // entry. The first one found then becomes the seed.
            if (IsInheritedByDefault(hashName, elementId))
            {
                frame = top;
                _ = CollectImportantEntries(hashName, 0, ref frame);
                if (importantCount > 0)
                {
                    if (resolved == null)
                    {
                        resolved = new StyleEntry(importantEntries[0].HashName, importantEntries[0].PropertyValue);
                    }
                    else
                    {
                        ApplyToResult(importantEntries[0], value: false);
                    }
                }
                frame = top;
                _ = CollectNormalEntries(hashName, 0, ref frame);
                if (normalCount > 0)
                {
                    if (resolved == null)
                    {
                        resolved = new StyleEntry(normalEntries[0].HashName, normalEntries[0].PropertyValue);
                        // With no own or important value, the ancestor normal merge is returned
                        // unmodified.
                        return resolved;
                    }
                    ApplyToResult(normalEntries[0], value: true);
                    ApplyToResult(normalEntries[0], value: false);
                }
            }
            return resolved;
        }

        /// <summary>
        /// Column form of the first-match search: important part first, then normal part. A result
        /// flagged inherited yields null.
        /// </summary>
        private StyleEntry FindColumnEntry(int hashName, int columnIndex)
        {
            StyleEntry entry = FindColumnImportantEntry(hashName, columnIndex);
            if (entry == null)
            {
                entry = FindColumnNormalEntry(hashName, columnIndex);
            }
            if (entry != null && entry.PropertyValue.CssValue != null && entry.PropertyValue.CssValue.Inherited)
            {
                return null;
            }
            return entry;
        }

        /// <summary>
        /// Merges normal entries of the column that GetColumnIndex maps to, walking colGroupStack
        /// from its top. The walk stops at the first frame with data and a negative Level.
        /// </summary>
        private bool CollectColumnNormalEntries(int hashName, int columnIndex)
        {
            normalCount = 0;
            bool result = false;
            int num = 0;
            int num2 = GetColumnIndex(columnIndex);
            StyleFrame previous = colGroupStack.Top;
            while (previous != null)
            {
                if (previous.Data != null)
                {
                    if (previous.Level < 0)
                    {
                        break;
                    }
                    // For hash 148235845, only frames at the same level as colGroupStack's top
                    // frame are used.
                    if (previous.ColumnIndex == num2 && (hashName != 148235845 || previous.Level == colGroupStack.Top.Level))
                    {
                        StyleEntry[] element = previous.Data.Element;
                        num = element.Length;
                        if (element.Length != 0)
                        {
                            if (element[element.Length - 1].HashName == 1210592242)
                            {
                                num = ((IndexValue)element[element.Length - 1].PropertyValue).Index;
                            }
                            for (int i = 0; i < num; i++)
                            {
                                if (element[i].HashName != hashName)
                                {
                                    continue;
                                }
                                // Buffer trace: the first match fills slot 0 and sets the count to
                                // 1. A later match lands in slot 1 and is merged into slot 0, and
                                // the count stays 1.
                                normalEntries[normalCount] = element[i];
                                if (normalCount > 0)
                                {
                                    normalEntries[normalCount - 1] = CombineEntries(normalEntries[normalCount - 1], normalEntries[normalCount]);
                                }
                                else
                                {
                                    normalCount++;
                                }
                                // A complete match ends the collect with true; partial matches
                                // keep the walk going.
                                result = element[i].PropertyValue.IsSetProperty;
                                if (result)
                                {
                                    previous = previous.Previous;
                                    return result;
                                }
                            }
                        }
                    }
                }
                previous = previous.Previous;
                if (result)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Important counterpart of CollectColumnNormalEntries. For hash 148235845 it matches
        /// frames by HashName equal to the top frame's, instead of by level.
        /// </summary>
        private bool CollectColumnImportantEntries(int hashName, int columnIndex)
        {
            importantCount = 0;
            bool result = false;
            int num = GetColumnIndex(columnIndex);
            StyleFrame previous = colGroupStack.Top;
            while (previous != null)
            {
                if (previous.Data != null)
                {
                    if (previous.Level < 0)
                    {
                        break;
                    }
                    if (previous.ColumnIndex == num && (hashName != 148235845 || previous.HashName == colGroupStack.Top.HashName))
                    {
                        StyleEntry[] element = previous.Data.Element;
                        if (element.Length != 0 && element[element.Length - 1].HashName == 1210592242)
                        {
                            for (int i = ((IndexValue)element[element.Length - 1].PropertyValue).Index; i < element.Length; i++)
                            {
                                if (element[i].HashName != hashName)
                                {
                                    continue;
                                }
                                importantEntries[importantCount] = element[i];
                                if (importantCount > 0)
                                {
                                    importantEntries[importantCount - 1] = CombineEntries(importantEntries[importantCount - 1], importantEntries[importantCount]);
                                }
                                else
                                {
                                    importantCount++;
                                }
                                result = element[i].PropertyValue.IsSetProperty;
                                if (result)
                                {
                                    previous = previous.Previous;
                                    return result;
                                }
                            }
                        }
                    }
                }
                previous = previous.Previous;
                if (result)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first important match in the mapped column, without merging and without the
        /// 148235845 restriction.
        /// </summary>
        private StyleEntry FindColumnImportantEntry(int hashName, int columnIndex)
        {
            int num = GetColumnIndex(columnIndex);
            for (StyleFrame frame = colGroupStack.Top; frame != null; frame = frame.Previous)
            {
                if (frame.Data != null)
                {
                    if (frame.Level < 0)
                    {
                        break;
                    }
                    if (frame.ColumnIndex == num)
                    {
                        StyleEntry[] element = frame.Data.Element;
                        if (element.Length != 0 && element[element.Length - 1].HashName == 1210592242)
                        {
                            for (int i = ((IndexValue)element[element.Length - 1].PropertyValue).Index; i < element.Length; i++)
                            {
                                if (element[i].HashName == hashName)
                                {
                                    frame = frame.Previous;
                                    return element[i];
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first normal match in the mapped column, using the same split-slot rule as
        /// FindNormalEntry.
        /// </summary>
        private StyleEntry FindColumnNormalEntry(int hashName, int columnIndex)
        {
            int num = 0;
            int num2 = GetColumnIndex(columnIndex);
            for (StyleFrame frame = colGroupStack.Top; frame != null; frame = frame.Previous)
            {
                if (frame.Data != null)
                {
                    if (frame.Level < 0)
                    {
                        break;
                    }
                    if (frame.ColumnIndex == num2)
                    {
                        StyleEntry[] element = frame.Data.Element;
                        num = element.Length;
                        if (element.Length != 0)
                        {
                            if (element[element.Length - 1].HashName == 1210592242)
                            {
                                num = ((IndexValue)element[element.Length - 1].PropertyValue).Index;
                            }
                            for (int i = 0; i < num; i++)
                            {
                                if (element[i].HashName == hashName)
                                {
                                    frame = frame.Previous;
                                    return element[i];
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a requested column to the column whose frames should serve it, walking
        /// colGroupStack from the top. Example: for column 3 with frames at columns 5 and then 2,
        /// num becomes 5 and then 2 is returned. With only a frame at column 2, the answer is -1.
        /// An exact match returns the column itself, and a walk that decides nothing returns 0.
        /// </summary>
        private int GetColumnIndex(int columnIndex)
        {
            StyleFrame frame = colGroupStack.Top;
            int num = columnIndex;
            while (frame != null)
            {
                if (frame.Data != null)
                {
                    // Each frame above the requested column overwrites num, so num ends as the
                    // last such column met before the deciding frame.
                    if (frame.ColumnIndex > columnIndex)
                    {
                        num = frame.ColumnIndex;
                    }
                    else
                    {
                        if (frame.ColumnIndex == columnIndex)
                        {
                            return columnIndex;
                        }
                        // Frames with a negative ColumnIndex fail both tests and are passed over.
                        if (frame.ColumnIndex >= 0 && frame.ColumnIndex < columnIndex)
                        {
                            if (num > columnIndex)
                            {
                                return frame.ColumnIndex;
                            }
                            return -1;
                        }
                    }
                }
                frame = frame.Previous;
            }
            return 0;
        }

        /// <summary>
        /// Needs resolved to be non-null, with a PropertyValue of the type its hash implies.
        /// Sub-entries flagged inherited get HashName 0, which the loops here treat as an empty
        /// slot. Hashes outside these five are left unchanged.
        /// </summary>
        private void ClearInheritedParts()
        {
            switch (resolved.HashName)
            {
                case 6968946:
                    {
                        ResourceReference fontValue = (ResourceReference)resolved.PropertyValue;
                        HashedStyleEntry<FontValueBase>[] array4 = fontValue.Array;
                        for (int k = 0; k < array4.Length; k++)
                        {
                            if (array4[k].HashName != 0 && array4[k].PropertyValue.Inherited)
                            {
                                array4[k].HashName = 0;
                            }
                        }
                        resolved.PropertyValue = fontValue;
                        break;
                    }
                case 148235845:
                    {
                        BorderDeclaration borderValue = (BorderDeclaration)resolved.PropertyValue;
                        HashedStyleEntry<BorderValueBase>[] arrayValues = borderValue.ArrayValues;
                        for (int j = 0; j < arrayValues.Length; j++)
                        {
                            if (arrayValues[j].HashName != 0 && arrayValues[j].PropertyValue.Inherited)
                            {
                                arrayValues[j].HashName = 0;
                            }
                        }
                        resolved.PropertyValue = borderValue;
                        break;
                    }
                case 254664735:
                    {
                        MarginArrayRule marginValue = (MarginArrayRule)resolved.PropertyValue;
                        HashedStyleEntry<LengthWithAuto>[] array2 = marginValue.Array;
                        for (int n = 0; n < array2.Length; n++)
                        {
                            if (array2[n].HashName != 0 && array2[n].PropertyValue.Inherited)
                            {
                                array2[n].HashName = 0;
                            }
                        }
                        resolved.PropertyValue = marginValue;
                        break;
                    }
                case 265770411:
                    {
                        PaddingArrayRule paddingValue = (PaddingArrayRule)resolved.PropertyValue;
                        HashedStyleEntry<MetricLength>[] array3 = paddingValue.Array;
                        for (int l = 0; l < array3.Length; l++)
                        {
                            if (array3[l].HashName != 0 && array3[l].PropertyValue.Inherited)
                            {
                                array3[l].HashName = 0;
                            }
                        }
                        resolved.PropertyValue = paddingValue;
                        break;
                    }
                case 1617181893:
                    {
                        BackgroundRule backgroundValue = (BackgroundRule)resolved.PropertyValue;
                        HashedStyleEntry<BackgroundValueBase>[] backgroundArray = backgroundValue.BackgroundArray;
                        for (int num = 0; num < backgroundArray.Length; num++)
                        {
                            if (backgroundArray[num].HashName != 0 && backgroundArray[num].PropertyValue.Inherited)
                            {
                                backgroundArray[num].HashName = 0;
                            }
                        }
                        resolved.PropertyValue = backgroundValue;
                        break;
                    }
            }
        }

        /// <summary>
        /// Dispatches on the incoming entry's hash but casts resolved's value to that same type, so
        /// resolved must hold the same property. true merges through ResolveInherited; false goes
        /// through ExcludeOverridden, or MergeEntries for margin and padding. Other hashes change
        /// nothing.
        /// </summary>
        private void ApplyToResult(StyleEntry entry, bool value)
        {
            switch (entry.HashName)
            {
                case 6968946:
                    {
                        ResourceReference fontValue = (ResourceReference)resolved.PropertyValue;
                        resolved.PropertyValue = (value ? fontValue.ResolveInherited((ResourceReference)entry.PropertyValue) : fontValue.ExcludeOverridden((ResourceReference)entry.PropertyValue));
                        break;
                    }
                case 148235845:
                    {
                        BorderDeclaration borderValue = (BorderDeclaration)resolved.PropertyValue;
                        resolved.PropertyValue = (value ? borderValue.ResolveInherited((BorderDeclaration)entry.PropertyValue) : borderValue.ExcludeOverridden((BorderDeclaration)entry.PropertyValue));
                        break;
                    }
                case 254664735:
                    {
                        MarginArrayRule marginValue = (MarginArrayRule)resolved.PropertyValue;
                        resolved.PropertyValue = (value ? marginValue.ResolveInherited((MarginArrayRule)entry.PropertyValue) : marginValue.MergeEntries((MarginArrayRule)entry.PropertyValue));
                        break;
                    }
                case 265770411:
                    {
                        PaddingArrayRule paddingValue = (PaddingArrayRule)resolved.PropertyValue;
                        resolved.PropertyValue = (value ? paddingValue.ResolveInherited((PaddingArrayRule)entry.PropertyValue) : paddingValue.MergeEntries((PaddingArrayRule)entry.PropertyValue));
                        break;
                    }
                case 1617181893:
                    {
                        BackgroundRule backgroundValue = (BackgroundRule)resolved.PropertyValue;
                        resolved.PropertyValue = (value ? backgroundValue.ResolveInherited((BackgroundRule)entry.PropertyValue) : backgroundValue.ExcludeOverridden((BackgroundRule)entry.PropertyValue));
                        break;
                    }
            }
        }

        /// <summary>
        /// Reports whether a composite value still has sub-entries flagged inherited. Hashes
        /// without a case report false, so the callers treat their values as whole.
        /// </summary>
        private bool HasInherited(StyleEntry entry)
        {
            switch (entry.HashName)
            {
                case 6947816:
                    return ((ListMarker)entry.PropertyValue).HasInheritedEntry();
                case 6968946:
                    return ((ResourceReference)entry.PropertyValue).HasInheritedEntry();
                case 148235845:
                    return ((BorderDeclaration)entry.PropertyValue).HasInheritedEntry();
                case 254664735:
                    return ((MarginArrayRule)entry.PropertyValue).HasInheritedEntry();
                case 265770411:
                    return ((PaddingArrayRule)entry.PropertyValue).HasInheritedEntry();
                case 1617181893:
                    return ((BackgroundRule)entry.PropertyValue).HasInheritedEntry();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Walks down from frame to the given level, merging every important match into
        /// importantEntries[0]. It returns true as soon as a match is complete, with frame left
        /// just past that frame. Otherwise it returns false, with frame at the stopping frame or
        /// null.
        /// </summary>
        private bool CollectImportantEntries(int hashName, int level, ref StyleFrame frame)
        {
            importantCount = 0;
            bool result = false;
            while (frame != null)
            {
                if (frame.Data != null)
                {
                    if (frame.Level < level)
                    {
                        break;
                    }
                    StyleEntry[] element = frame.Data.Element;
                    if (element.Length != 0 && element[element.Length - 1].HashName == 1210592242)
                    {
                        for (int i = ((IndexValue)element[element.Length - 1].PropertyValue).Index; i < element.Length; i++)
                        {
                            // Entries with a null PropertyValue are ignored, so they neither merge
                            // nor end the collect.
                            if (element[i].HashName == hashName && element[i].PropertyValue != null)
                            {
                                importantEntries[importantCount] = element[i];
                                if (importantCount > 0)
                                {
                                    importantEntries[importantCount - 1] = CombineEntries(importantEntries[importantCount - 1], importantEntries[importantCount]);
                                }
                                else
                                {
                                    importantCount++;
                                }
                                result = element[i].PropertyValue.IsSetProperty;
                                if (result)
                                {
                                    frame = frame.Previous;
                                    return result;
                                }
                            }
                        }
                    }
                }
                frame = frame.Previous;
                if (result)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Normal-part counterpart of CollectImportantEntries. Its range is [0, Index), or the
        /// whole array when the split slot is absent, and it has the same merge and frame-advance
        /// rules.
        /// </summary>
        private bool CollectNormalEntries(int hashName, int level, ref StyleFrame frame)
        {
            normalCount = 0;
            bool result = false;
            int num = 0;
            while (frame != null)
            {
                if (frame.Data != null)
                {
                    if (frame.Level < level)
                    {
                        break;
                    }
                    StyleEntry[] displayValueArr = frame.Data.Element;
                    num = displayValueArr.Length;
                    if (displayValueArr.Length != 0)
                    {
                        if (displayValueArr[displayValueArr.Length - 1].HashName == 1210592242)
                        {
                            num = ((IndexValue)displayValueArr[displayValueArr.Length - 1].PropertyValue).Index;
                        }
                        for (int i = 0; i < num; i++)
                        {
                            if (displayValueArr[i].HashName == hashName && displayValueArr[i].PropertyValue != null)
                            {
                                normalEntries[normalCount] = displayValueArr[i];
                                if (normalCount > 0)
                                {
                                    normalEntries[normalCount - 1] = CombineEntries(normalEntries[normalCount - 1], normalEntries[normalCount]);
                                }
                                else
                                {
                                    normalCount++;
                                }
                                result = displayValueArr[i].PropertyValue.IsSetProperty;
                                if (result)
                                {
                                    frame = frame.Previous;
                                    return result;
                                }
                            }
                        }
                    }
                }
                frame = frame.Previous;
                if (result)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a fresh StyleEntry with the first entry's hash. Its value comes from a new
        /// instance's merge of the two values, first then second. Hashes without a case get a null
        /// PropertyValue.
        /// </summary>
        private StyleEntry CombineEntries(StyleEntry first, StyleEntry second)
        {
            StyleEntry combined = new StyleEntry(first.HashName, null);
            switch (first.HashName)
            {
                case 6947816:
                    {
                        ListMarker marker = new ListMarker();
                        combined.PropertyValue = marker.MergeEntries((ListMarker)first.PropertyValue, (ListMarker)second.PropertyValue);
                        break;
                    }
                case 6968946:
                    {
                        ResourceReference fontValue = new ResourceReference();
                        combined.PropertyValue = fontValue.MergeEntries((ResourceReference)first.PropertyValue, (ResourceReference)second.PropertyValue);
                        break;
                    }
                case 148235845:
                    {
                        BorderDeclaration borderValue = new BorderDeclaration();
                        combined.PropertyValue = borderValue.MergeEntries((BorderDeclaration)first.PropertyValue, (BorderDeclaration)second.PropertyValue);
                        break;
                    }
                case 254664735:
                    {
                        MarginArrayRule marginValue = new MarginArrayRule();
                        combined.PropertyValue = marginValue.CombineEntries((MarginArrayRule)first.PropertyValue, (MarginArrayRule)second.PropertyValue);
                        break;
                    }
                case 265770411:
                    {
                        PaddingArrayRule paddingValue = new PaddingArrayRule();
                        combined.PropertyValue = paddingValue.CombineEntries((PaddingArrayRule)first.PropertyValue, (PaddingArrayRule)second.PropertyValue);
                        break;
                    }
                case 1617181893:
                    {
                        BackgroundRule backgroundValue = new BackgroundRule();
                        combined.PropertyValue = backgroundValue.MergeEntries((BackgroundRule)first.PropertyValue, (BackgroundRule)second.PropertyValue);
                        break;
                    }
            }
            return combined;
        }

        /// <summary>
        /// True when frames at or above levelNumber hold an important entry for the hash that is
        /// not flagged inherited.
        /// </summary>
        private bool HasOwnImportantValue(int hashName)
        {
            StyleEntry[] array;
            StyleFrame frame = top;
            while (frame != null)
            {
                // The level stop applies only to frames with data, so null-Data frames never end
                // the walk.
                if (frame.Data != null && frame.Level < levelNumber)
                {
                    break;
                }
                if (frame.Data != null)
                {
                    array = frame.Data.Element;
                    if (array.Length != 0 && array[array.Length - 1].HashName == 1210592242)
                    {
                        for (int i = ((IndexValue)array[array.Length - 1].PropertyValue).Index; i < array.Length; i++)
                        {
                            if (array[i].HashName == hashName && !array[i].PropertyValue.CssValue.Inherited)
                            {
                                return true;
                            }
                        }
                    }
                }
                frame = frame.Previous;
            }
            return false;
        }

        /// <summary>
        /// Normal-part counterpart of HasOwnImportantValue.
        /// </summary>
        private bool HasOwnNormalValue(int hashName)
        {
            StyleEntry[] array;
            StyleFrame frame = top;
            int num = 0;
            while (frame != null)
            {
                if (frame.Data != null && frame.Level < levelNumber)
                {
                    break;
                }
                if (frame.Data != null)
                {
                    array = frame.Data.Element;
                    num = array.Length;
                    if (array.Length != 0)
                    {
                        if (array[array.Length - 1].HashName == 1210592242)
                        {
                            num = ((IndexValue)array[array.Length - 1].PropertyValue).Index;
                        }
                        for (int i = 0; i < num; i++)
                        {
                            if (array[i].HashName == hashName && !array[i].PropertyValue.CssValue.Inherited)
                            {
                                return true;
                            }
                        }
                    }
                }
                frame = frame.Previous;
            }
            return false;
        }

        /// <summary>
        /// Answers true only when a matched important value holds the sub-entry tested for its hash
        /// and that sub-entry is not inherited. For 6968946 the sub-entry is 2163680; for
        /// 1617181893 it is 137106767.
        /// </summary>
        private bool HasOwnImportantSetting(int hashName)
        {
            StyleEntry[] array;
            StyleFrame frame = top;
            bool flag = false;
            while (frame != null)
            {
                if (frame.Data != null && frame.Level < levelNumber)
                {
                    break;
                }
                if (frame.Data != null)
                {
                    array = frame.Data.Element;
                    if (array.Length != 0 && array[array.Length - 1].HashName == 1210592242)
                    {
                        for (int i = ((IndexValue)array[array.Length - 1].PropertyValue).Index; i < array.Length; i++)
                        {
                            if (array[i].HashName == hashName)
                            {
                                flag = array[i].PropertyValue.IsSetProperty;
                                switch (hashName)
                                {
                                    case 6968946:
                                        if (((ResourceReference)array[i].PropertyValue).ContainsEntry(2163680, ((ResourceReference)array[i].PropertyValue).Array) && !((ResourceReference)array[i].PropertyValue).IsInherited(2163680))
                                        {
                                            return true;
                                        }
                                        break;
                                    case 1617181893:
                                        if (((BackgroundRule)array[i].PropertyValue).ContainsEntry(137106767, ((BackgroundRule)array[i].PropertyValue).BackgroundArray) && !((BackgroundRule)array[i].PropertyValue).IsInherited(137106767))
                                        {
                                            return true;
                                        }
                                        break;
                                }
                                // A complete match that lacked the sub-entry ends the search with
                                // false; a partial one lets the search continue lower down.
                                if (flag)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                frame = frame.Previous;
            }
            return false;
        }

        /// <summary>
        /// Normal-part counterpart of HasOwnImportantSetting, with the same sub-entry tests and the
        /// same stop on a complete match.
        /// </summary>
        private bool HasOwnNormalSetting(int hashName)
        {
            StyleEntry[] array;
            StyleFrame frame = top;
            int num = 0;
            bool flag = false;
            while (frame != null)
            {
                if (frame.Data != null && frame.Level < levelNumber)
                {
                    break;
                }
                if (frame.Data != null)
                {
                    array = frame.Data.Element;
                    num = array.Length;
                    if (array.Length != 0)
                    {
                        if (array[array.Length - 1].HashName == 1210592242)
                        {
                            num = ((IndexValue)array[array.Length - 1].PropertyValue).Index;
                        }
                        for (int i = 0; i < num; i++)
                        {
                            if (array[i].HashName == hashName)
                            {
                                flag = array[i].PropertyValue.IsSetProperty;
                                switch (hashName)
                                {
                                    case 6968946:
                                        if (((ResourceReference)array[i].PropertyValue).ContainsEntry(2163680, ((ResourceReference)array[i].PropertyValue).Array) && !((ResourceReference)array[i].PropertyValue).IsInherited(2163680))
                                        {
                                            return true;
                                        }
                                        break;
                                    case 1617181893:
                                        if (((BackgroundRule)array[i].PropertyValue).ContainsEntry(137106767, ((BackgroundRule)array[i].PropertyValue).BackgroundArray) && !((BackgroundRule)array[i].PropertyValue).IsInherited(137106767))
                                        {
                                            return true;
                                        }
                                        break;
                                }
                                if (flag)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                frame = frame.Previous;
            }
            return false;
        }

        /// <summary>
        /// Table of hashes whose values fall back to ancestors when unset. Some answers depend on
        /// the element id, and one depends on needInheritance.
        /// </summary>
        private bool IsInheritedByDefault(int hashName, int elementId)
        {
            switch (hashName)
            {
                case 510035525:
                    // Element id 1 is the single exception for hash 510035525.
                    if (elementId == 1)
                    {
                        return false;
                    }
                    return true;
                case 1982903832:
                    switch (elementId)
                    {
                        case 144937050:
                        case 445520207:
                            return false;
                        default:
                            return true;
                    }
                case 6968946:
                case 40160150:
                case 189525969:
                case 587060291:
                case 633671921:
                case 758075048:
                case 1652275116:
                case 1844443081:
                case 1982853278:
                case 2098498396:
                    return true;
                case 1617181893:
                    // Hash 1617181893 follows the NeedInheritance switch rather than a fixed
                    // answer.
                    if (needInheritance)
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The seven hashes that Resolve sends through ResolveComposite.
        /// </summary>
        private bool IsCompositeProperty(int hashName)
        {
            switch (hashName)
            {
                case 6947816:
                case 6968946:
                case 8714757:
                case 148235845:
                case 254664735:
                case 265770411:
                case 1617181893:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Wraps a BorderCollapseKind so it can be passed where a ValueBase is expected. The value is
    /// fixed at construction.
    /// </summary>
    internal class CollapseHolder : ValueBase
    {
        private BorderCollapseKind collapseValue;
        internal CollapseHolder(BorderCollapseKind value)
        {
            collapseValue = value;
        }

        internal BorderCollapseKind CollapseValue
        {
            get
            {
                return collapseValue;
            }
        }
    }

    /// <summary>
    /// Holds a horizontal and a vertical Length2 as one ValueBase. Both are fixed at construction.
    /// </summary>
    internal class LengthPair : ValueBase
    {
        private Length2 horizontalLength;
        private Length2 verticalLength;
        internal LengthPair(Length2 horizontal, Length2 vertical)
        {
            horizontalLength = horizontal;
            verticalLength = vertical;
        }

        internal Length2 HorizontalLength
        {
            get
            {
                return horizontalLength;
            }
        }

        internal Length2 VerticalLength
        {
            get
            {
                return verticalLength;
            }
        }
    }

    /// <summary>
    /// Wraps a BoxSide as a ValueBase. The value is fixed at construction.
    /// </summary>
    internal class CaptionHolder : ValueBase
    {
        private BoxSide captionValue;
        internal CaptionHolder(BoxSide value)
        {
            captionValue = value;
        }

        internal BoxSide CaptionValue
        {
            get
            {
                return captionValue;
            }
        }
    }
}
