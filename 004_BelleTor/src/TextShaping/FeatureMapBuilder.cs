/*
 * Picks candidate script tags for a segment and records requested features and pause points for
 * two tables: slot 0 is GsubTable and slot 1 is GposTable. It then compiles everything into a
 * FeatureMap. The constructor derives the candidate tags and lets each present table select a
 * script. Callers then mix feature calls (AddOptionalFeature, AddRequiredFeature, AddFeatureInfo)
 * with AddGsubPause and AddGposPause, because each feature is stamped with the stage counter
 * current when it is added. CompileMap merges duplicate requests, assigns mask bits, resolves
 * feature indices in the font and expands features into lookup lists split by stage. It then sets
 * Feature_infos to null, so it must be the last call on a builder.
 */
using System.Collections.Generic;
using Fonts;

namespace TextShaping
{
    /// <summary>
    /// Collects requested features and pauses per table and compiles them into a feature map.
    /// AFDKO terms, such as script, language, sub stage are used.
    /// </summary>
    internal class FeatureMapBuilder
    {
        internal const int ByteMaxValue = 0xff;
        private OpenTypeFont outLineData;
        private SegmentProperties props;
        /// <summary>
        /// Each two-element array here uses index 0 for GsubTable and index 1 for GposTable,
        /// matching how CompileMap, AddLookups and GetFeatureLookups choose the table.
        /// </summary>
        private ScriptTag[] chosenScript = new ScriptTag[2];
        private bool[] foundScript = new bool[2];
        private int[] scriptIndex = new int[2];
        private int[] languageIndex = new int[2];
        /// <summary>
        /// Counts the pauses added so far per table; AddFeatureInfo copies it into each new entry,
        /// so features added after the first GSUB pause land in GSUB stage 1.
        /// </summary>
        private int[] currentStage = new int[2];
        private List<CharacterEntry> featureInfos = new List<CharacterEntry>();
        /// <summary>
        /// Pause entries per table, appended in order, so their Index values are 0, 1, 2 and so on
        /// with no gaps.
        /// </summary>
        private List<PauseEntry>[] stages = new List<PauseEntry>[2];
        internal OpenTypeFont OutLineData { get => outLineData; set { outLineData = value; } }
        internal SegmentProperties Props { get => props; set { props = value; } }
        internal ScriptTag[] Chosen_script { get => chosenScript; }
        internal bool[] Found_script { get => foundScript; }
        internal int[] Script_index { get => scriptIndex; }
        internal int[] Language_index { get => languageIndex; }
        internal int[] Current_stage { get => currentStage; }
        internal List<CharacterEntry> Feature_infos { get => featureInfos; set { featureInfos = value; } }
        internal List<PauseEntry>[] Stages { get => stages; }
        internal FeatureMapBuilder(OpenTypeFont a, SegmentProperties b)
        {
            {
                OutLineData = a;
                Props = b;
                // Capacity for candidate script tags; GetAllScriptTags fills at most this many
                // slots and writes back the count, but only the array reaches SelectScript, so
                // unfilled slots stay 0.
                int c = 3;
                uint[] d = new uint[c];
                int e = 0;
                uint[] f = null;
                // An empty language string is non-null but shorter than three characters, so no
                // private-use subtag is found and the tags come from b.Script through
                // GetAllScriptTags.
                GetTagsFromScriptAndLanguage(b.Script, "", ref c, ref d, ref e, ref f);
                Stages[0] = new List<PauseEntry>();
                Stages[1] = new List<PauseEntry>();
                // Found_script stays false and Script_index stays 0 for a table the font lacks;
                // SelectScript writes the chosen tag and script index otherwise.
                if (a.GsubTable != null) { Found_script[0] = a.GsubTable.Scripts.SelectScript(d, ref Chosen_script[0], ref Script_index[0]); }
                if (a.GposTable != null) { Found_script[1] = a.GposTable.Scripts.SelectScript(d, ref Chosen_script[1], ref Script_index[1]); }
                // Both tables later query features with this language index; nothing else in this
                // class changes it.
                Language_index[0] = Language_index[1] = 0xFFFF;
            }
        }
        /// <summary>
        /// Fills d with candidate script tags for script a, honouring private-use subtags in
        /// language string b: "-hbsc" overrides the script tags (lower-cased) and "-hbot" sets the
        /// language tags in f (upper-cased).
        /// </summary>
        private void GetTagsFromScriptAndLanguage(ScriptTag a, string b, ref int c, ref uint[] d, ref int e, ref uint[] f)
        {
            {
                bool g = true;
                if (b == null)
                {
                    // With no language string, any language tags requested through f are cancelled
                    // by setting their count to 0.
                    if (e != 0 && f != null) { e = 0; }
                }
                else
                {
                    var h = b;
                    string i = null;
                    string j = null;
                    if (h.Length > 2)
                    {
                        // A string starting with "x-" is entirely private-use, so it is passed
                        // whole to the subtag parser.
                        if (h[0] == 'x' && h[1] == '-') { j = h; }
                        else
                        {
                            int l = 1;
                            // Looks for a one-character subtag between hyphens; an 'x' singleton
                            // marks where the private-use part starts, and j takes the text from
                            // there.
                            for (; h.Length > 1 && h[l] != 0; l++)
                            {
                                if (h[l - 1] == '-' && h[l + 1] == '-')
                                {
                                    if (h[l] == 'x')
                                    {
                                        j = h.Substring(l);
                                        if (i != null) { break; }
                                        i = h.Substring(l - 1);
                                        break;
                                    }
                                    if (i == null) { i = h.Substring(l - 1); }
                                }
                            }
                            if (i == null) { i = h.Substring(l); }
                        }
                    }
                    // When "-hbsc" supplies a script tag, g turns false, so the derived script
                    // tags below do not overwrite it.
                    g = !ParsePrivateUseSubtag(j, ref c, ref d, "-hbsc", "TOLOWER");
                    ParsePrivateUseSubtag(j, ref e, ref f, "-hbot", "TOUPPER");
                }
                // Script tags are derived only when no private-use override was found and the
                // caller asked for at least one tag.
                if (g && c != 0) { GetAllScriptTags(a, ref c, ref d); }
            }
        }
        /// <summary>
        /// Writes up to b candidate tags into c, new-style tags first, then the old-style tag, and
        /// returns the number written in b.
        /// </summary>
        private static void GetAllScriptTags(ScriptTag a, ref int b, ref uint[] c)
        {
            {
                int d = 0;
                uint e = GetNewScriptTag(a);
                // The first case value equals what GetNewScriptTag returns by default, so scripts
                // without a new-style mapping contribute only their old-style tag.
                switch (e)
                {
                    case 0x44464c54u:
                        break;
                    case 0x6d796d32u:
                        if (b > d) { c[d++] = e; }
                        break;
                    default:
                        // Writes without checking capacity, so b must be at least 1; the caller
                        // ensures this through its c != 0 test. The first entry is the new tag
                        // with bits 0x33 set in its low byte, followed by the plain new tag if
                        // there is room.
                        c[d++] = (e | 0x33u);
                        if (b > d) { c[d++] = e; }
                        break;
                }
                // The old-style tag is added only if room remains and it is not the same default
                // value that GetNewScriptTag falls back to.
                if (b > d)
                {
                    uint f = GetOldScriptTag(a);
                    if (f != 0x44464c54u) { c[d++] = f; }
                }
                // Example: with b = 3 and a script mapped by both functions, the slots hold the
                // variant new tag, the new tag and the old tag, and b becomes 3.
                b = d;
            }
        }
        /// <summary>
        /// Maps a script to its old-style tag; case 0 maps to the same default value
        /// GetNewScriptTag returns for unlisted scripts.
        /// </summary>
        private static uint GetOldScriptTag(ScriptTag a)
        {
            {
                switch (a)
                {
                    case 0: return 1145457748u;
                    case (ScriptTag)1751741025: return 1801547361u;
                    case (ScriptTag)1818324847: return 1818324768u;
                    case (ScriptTag)2036951401: return 2036932640u;
                    case (ScriptTag)1852534639: return 1852534560u;
                    case (ScriptTag)1986095465: return 1986095392u;
                    // Unlisted scripts get their own value with bit 29 set.
                    default: return ((uint)a | 0x20000000);
                }
            }
        }
        /// <summary>
        /// Only the listed scripts have a new-style tag; every other script gets the shared default
        /// value, which GetAllScriptTags treats as "none".
        /// </summary>
        private static uint GetNewScriptTag(ScriptTag a)
        {
            {
                switch (a)
                {
                    case (ScriptTag)1650814567: return 1651402546u;
                    case (ScriptTag)1684371041: return 1684370994u;
                    case (ScriptTag)1735748210: return 1735029298u;
                    case (ScriptTag)1735750261: return 1735750194u;
                    case (ScriptTag)1802396769: return 1802396722u;
                    case (ScriptTag)1835825517: return 1835822386u;
                    case (ScriptTag)1869773153: return 1869773106u;
                    case (ScriptTag)1952542060: return 1953328178u;
                    case (ScriptTag)1952803957: return 1952803890u;
                    case (ScriptTag)1836674418: return 1836674354u;
                    default: return 1145457748u;
                }
            }
        }
        /// <summary>
        /// Looks for subtag d in private-use string a and stores a packed four-byte tag in c[0]
        /// with count b = 1. It returns false and leaves b and c unchanged when a or c is null, b
        /// is 0, the subtag is missing, or no alphanumeric character follows.
        /// </summary>
        private static bool ParsePrivateUseSubtag(string a, ref int b, ref uint[] c, string d, string e)
        {
            {
                if (a == null || b == 0 || c == null) { return false; }
                string f = (a.IndexOf(d) >= 0) ? a.Substring(a.IndexOf(d)) : "";
                if (string.IsNullOrEmpty(f)) { return false; }
                f = f + d.Length;
                var g = new uint[4];
                int h;
                // Reads at most four leading alphanumeric characters; e chooses lower- or
                // upper-casing before each character becomes one byte of the tag.
                for (h = 0; h < 4 && IsAlphanumeric(f[h]); h++)
                {
                    if (e == "TOLOWER") { g[h] = System.Convert.ToUInt32(f[h].ToString().ToLower()); }
                    else if (e == "TOUPPER") { g[h] = System.Convert.ToUInt32(f[h].ToString().ToUpper()); }
                }
                if (h == 0) { return false; }
                // Short tags are right-padded with 0x20 so the packed value always has four bytes.
                for (; h < 4; h++) { g[h] = 0x20u; }
                // Packs the bytes big-endian: g[0] becomes the top byte and g[3] the low byte.
                c[0] = (((g[0] & 0xFF) << 24) | ((g[1] & 0xFF) << 16) | ((g[2] & 0xFF) << 8) | (g[3] & 0xFF));
                // Clearing bit 5 of each byte compares case-insensitively against the default tag
                // value; on a match, XOR 0x20202020 flips the case of all four bytes.
                if ((c[0] & 0xdfdfdfdfu) == 0x44464c54u) { c[0] ^= 0x20202020u; }
                b = 1;
                return true;
            }
        }
        private static bool IsAlphanumeric(char a)
        { return ((a >= 'a' && a <= 'z') || (a >= 'A' && a <= 'Z') || (a >= '0' && a <= '9')); }
        /// <summary>
        /// Sets flag 1 in addition to any flags the caller passes, so the entry's default value
        /// equals its maximum c.
        /// </summary>
        internal void AddOptionalFeature(int a, FeatureFlags b = 0, int c = 1)
        {
            {
                AddFeatureInfo(a, (FeatureFlags)(1) | b, c);
            }
        }
        /// <summary>
        /// Passes a maximum of 0, and CompileMap skips entries whose Max_value is 0 unless a
        /// duplicate entry for the same tag raises it during merging.
        /// </summary>
        internal void AddRequiredFeature(int a)
        {
            {
                AddFeatureInfo(a, (FeatureFlags)(1), 0);
            }
        }
        internal void AddFeatureInfo(int a, FeatureFlags b = 0, int c = 1)
        {
            {
                var d = new CharacterEntry();
                Feature_infos.Add(d);
                d.Tag = a;
                d.Max_value = c;
                d.Flags = b;
                // Entries with flag 1 start at their maximum value; all others default to 0.
                d.Default_value = ((b & (FeatureFlags)1) != 0 ? c : 0);
                // Records the current stage per table, so the order of add and pause calls decides
                // when each feature's lookups run.
                d.Stage[0] = Current_stage[0];
                d.Stage[1] = Current_stage[1];
            }
        }
        internal void AddGsubPause(string a)
        {
            {
                AddPause(0, a);
            }
        }
        internal void AddGposPause(string a)
        {
            {
                AddPause(1, a);
            }
        }
        /// <summary>
        /// Appends a pause at the current stage of table a, then increments that counter, so later
        /// features fall into the next stage.
        /// </summary>
        private void AddPause(int a, string b)
        {
            {
                var c = new PauseEntry();
                Stages[a].Add(c);
                c.Index = Current_stage[a];
                c.Pause_func = b;
                Current_stage[a]++;
            }
        }
        /// <summary>
        /// Compiles the recorded data into a. Every new lookup range it adds to a.Lookups is sorted
        /// and deduplicated, and a.Stages gets one PauseState per stage with its running lookup
        /// count. The final null pauses it appends mean the last stage is also closed.
        /// </summary>
        internal void CompileMap(FeatureMap a)
        {
            {
                int b = 2;
                // CountBits(1) evaluates to 1, so c = 1 is the shift of the shared bit whose mask
                // b = 2 (binary 10) also seeds Global_mask.
                int c = CountBits(1);
                a.Global_mask = b;
                int[] d = new int[2];
                int[] e = new int[2];
                int[] f = new int[2];
                for (int g = 0; g < 2; g++)
                {
                    a.Chosen_script[g] = Chosen_script[g];
                    a.Found_script[g] = Found_script[g];
                    // Per table, d receives a feature index and e a feature tag from
                    // GetFeatureTag. A table without a selected script gets 0xFFFF for both; a
                    // selected script in a missing table leaves both at 0.
                    if (g == 0 && Script_index[g] != 0xFFFF)
                    {
                        if (OutLineData.GsubTable != null) { OutLineData.GsubTable.GetFeatureTag(Script_index[g], Language_index[g], out d[g], out e[g]); }
                    }
                    else if (Script_index[g] != 0xFFFF)
                    {
                        if (OutLineData.GposTable != null) { OutLineData.GposTable.GetFeatureTag(Script_index[g], Language_index[g], out d[g], out e[g]); }
                    }
                    else { d[g] = 0xFFFF; e[g] = 0xFFFF; }
                }
                if (Feature_infos.Count > 0)
                {
                    // The merge below compares only neighbouring entries, so it relies on Sort
                    // placing entries with equal Tag next to each other.
                    Feature_infos.Sort();
                    int h = 0;
                    for (int i = 1; i < Feature_infos.Count; i++)
                    {
                        {
                            // h is the last kept entry; a new tag is compacted to position h + 1,
                            // and an equal tag is merged into entry h.
                            if (Feature_infos[i].Tag != Feature_infos[h].Tag) { Feature_infos[++h] = Feature_infos[i]; }
                            else
                            {
                                {
                                    // An entry with flag 1 overrides the earlier one's maximum and
                                    // default value.
                                    if ((Feature_infos[i].Flags & (FeatureFlags)1) != 0)
                                    {
                                        Feature_infos[h].Flags |= (FeatureFlags)1;
                                        Feature_infos[h].Max_value = Feature_infos[i].Max_value;
                                        Feature_infos[h].Default_value = Feature_infos[i].Default_value;
                                    }
                                    else
                                    {
                                        // An entry without flag 1 clears it on the kept entry and
                                        // keeps the larger maximum, e.g. maxima 1 and 3 merge to
                                        // 3.
                                        if ((Feature_infos[h].Flags & (FeatureFlags)1) != 0) { Feature_infos[h].Flags ^= (FeatureFlags)1; }
                                        Feature_infos[h].Max_value = System.Math.Max(Feature_infos[h].Max_value, Feature_infos[i].Max_value);
                                    }
                                    // Flag 2 survives if any duplicate had it, and each table's
                                    // stage is the earliest requested, so merged features run no
                                    // later than any request asked.
                                    Feature_infos[h].Flags |= Feature_infos[i].Flags & (FeatureFlags)2;
                                    Feature_infos[h].Stage[0] = System.Math.Min(Feature_infos[h].Stage[0], Feature_infos[i].Stage[0]);
                                    Feature_infos[h].Stage[1] = System.Math.Min(Feature_infos[h].Stage[1], Feature_infos[i].Stage[1]);
                                }
                            }
                        }
                    }
                    // Drops the leftover tail after compaction; for tags [A, A, B], h ends at 1
                    // and one entry is removed.
                    Feature_infos.RemoveRange(h + 1, Feature_infos.Count - (h + 1));
                }
                // Per-feature mask bits start just above the shared bit; with c = 1, j starts at
                // 2.
                int j = (c + 1);
                for (int k = 0; k < Feature_infos.Count; k++)
                {
                    {
                        var l = Feature_infos[k];
                        int m;
                        // Flag-1 on/off features (maximum 1) use the shared bit and take no bits
                        // of their own; others take enough bits for Max_value, capped at 8.
                        if ((l.Flags & (FeatureFlags)1) != 0 && l.Max_value == 1) { m = 0; }
                        else { m = System.Math.Min(8, GetBitCount(l.Max_value)); }
                        // Features with maximum 0 and features that would push the allocation past
                        // bit 32 are left out of the map.
                        if (l.Max_value != 0 && j + m <= 32)
                        {
                            bool n = false;
                            int[] o = new int[2];
                            for (int p = 0; p < 2; p++)
                            {
                                // The requested feature whose tag matches the one from
                                // GetFeatureTag sets the stage at which that feature index's
                                // lookups are added; otherwise f stays 0.
                                if (e[p] == l.Tag) { f[p] = l.Stage[p]; }
                                if (p == 0 && Script_index[p] != 0xFFFF)
                                {
                                    if (OutLineData.GsubTable != null) { n |= OutLineData.GsubTable.TryGetFeatureIndex(Script_index[p], Language_index[p], l.Tag, out o[p]); }
                                    else { o[p] = 0xFFFF; }
                                }
                                else if (Script_index[p] != 0xFFFF)
                                {
                                    if (OutLineData.GposTable != null) { n |= OutLineData.GposTable.TryGetFeatureIndex(Script_index[p], Language_index[p], l.Tag, out o[p]); }
                                    else { o[p] = 0xFFFF; }
                                }
                                else { o[p] = 0xFFFF; }
                            }
                            // If neither table had the tag under the chosen script and language,
                            // flag 16 allows searching each table's whole feature list by tag
                            // instead.
                            if (!n && (l.Flags & (FeatureFlags)16) != 0)
                            {
                                for (int q = 0; q < 2; q++)
                                {
                                    if (q == 0)
                                    {
                                        if (OutLineData.GsubTable != null) { n |= OutLineData.GsubTable.TryFindFeature(l.Tag, out o[q]); }
                                        else { o[q] = 0xFFFF; }
                                    }
                                    else if (OutLineData.GposTable != null) { n |= OutLineData.GposTable.TryFindFeature(l.Tag, out o[q]); }
                                    else { o[q] = 0xFFFF; }
                                }
                            }
                            // Only features found in the font, or flagged with 2, become map
                            // entries; flag-2 entries missing from the font are marked as needing
                            // fallback.
                            if (n || (l.Flags & (FeatureFlags)2) != 0)
                            {
                                var r = new ShapingTable();
                                a.Features.Add(r);
                                r.Tag = l.Tag;
                                r.Index[0] = o[0];
                                r.Index[1] = o[1];
                                r.Stage[0] = l.Stage[0];
                                r.Stage[1] = l.Stage[1];
                                // Flags 4 and 8 switch off the Auto_zwnj and Auto_zwj defaults
                                // respectively.
                                r.Auto_zwnj = (l.Flags & (FeatureFlags)4) == 0;
                                r.Auto_zwj = (l.Flags & (FeatureFlags)8) == 0;
                                if ((l.Flags & (FeatureFlags)1) != 0 && l.Max_value == 1)
                                {
                                    r.Shift = c;
                                    r.Mask = b;
                                }
                                else
                                {
                                    r.Shift = j;
                                    // Example: with j = 2 and Max_value 3, m = 2, Mask = 16 - 4 =
                                    // 12 (bits 2 and 3), j becomes 4, and a default of 3 adds (3
                                    // << 2) & 12 = 12 to Global_mask.
                                    r.Mask = (1 << (j + m)) - (1 << j);
                                    j += m;
                                    a.Global_mask |= ((l.Default_value << r.Shift) & r.Mask);
                                }
                                // Keeps only the lowest bit of the feature's range, i.e. the value
                                // 1 shifted into place; for the shared bit this is 2.
                                r.Mask_1_ = (1 << r.Shift) & r.Mask;
                                r.Needs_fallback = !n;
                            }
                        }
                    }
                }
                // After this, any AddFeatureInfo call on this builder would fail, because the list
                // is gone.
                Feature_infos = null;
                // These trailing pauses raise each stage counter by one, so the loop below also
                // visits the last stage and closes it with a null pause function.
                AddGsubPause(null);
                AddGposPause(null);
                for (int s = 0; s < 2; s++)
                {
                    int t = 0;
                    int u = 0;
                    for (int v = 0; v < Current_stage[s]; v++)
                    {
                        {
                            // The feature index from GetFeatureTag adds its lookups with the
                            // shared mask b at stage f[s].
                            if (d[s] != 0xFF && f[s] == v) { AddLookups(a, s, d[s], b); }
                            // Adds every map feature scheduled for stage v in this table, using
                            // its own mask and Auto_zwnj/Auto_zwj settings.
                            for (int w = 0; w < a.Features.Count; w++) { if (a.Features[w].Stage[s] == v) { AddLookups(a, s, a.Features[w].Index[s], a.Features[w].Mask, a.Features[w].Auto_zwnj, a.Features[w].Auto_zwj); } }
                            if (u < a.Lookups[s].Count)
                            {
                                // Sorts only the lookups added in this stage (from u onward), so
                                // earlier stages keep their order and the stage boundaries stay
                                // valid.
                                a.Lookups[s].Sort(u, a.Lookups[s].Count - u, new LookupIndexComparer());
                                int x = u;
                                for (int y = x + 1; y < a.Lookups[s].Count; y++)
                                {
                                    // Duplicate lookup indices merge into one entry: masks are
                                    // ORed, so the lookup applies wherever either feature is
                                    // enabled, and the auto flags are ANDed, so they stay true
                                    // only if every source had them.
                                    if (a.Lookups[s][y].Index != a.Lookups[s][x].Index) { a.Lookups[s][++x] = a.Lookups[s][y]; }
                                    else
                                    {
                                        a.Lookups[s][x].Mask |= a.Lookups[s][y].Mask;
                                        a.Lookups[s][x].Auto_zwnj &= a.Lookups[s][y].Auto_zwnj;
                                        a.Lookups[s][x].Auto_zwj &= a.Lookups[s][y].Auto_zwj;
                                    }
                                }
                                a.Lookups[s].RemoveRange(x + 1, a.Lookups[s].Count - (x + 1));
                            }
                            // u now marks the end of stage v and becomes the Last_lookup that
                            // ApplyTable and GetStageLookups use as the boundary.
                            u = a.Lookups[s].Count;
                            // Pause indices are consecutive from 0, so t advances together with v
                            // and every stage gets a PauseState.
                            if (t < Stages[s].Count && Stages[s][t].Index == v)
                            {
                                var z = new PauseState();
                                a.Stages[s].Add(z);
                                z.Last_lookup = u;
                                z.Pause_func = Stages[s][t].Pause_func;
                                t++;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the position of the highest set bit plus one: 0 gives 0, 1 gives 1, 3 gives 2, 5
        /// gives 3, and any negative value gives 32.
        /// </summary>
        internal static int GetBitCount(int a)
        {
            {
                if (a == 0) { return 0; }
                int b = 0;
                for (int c = 0; c < 32; c++) { if (((1 << c) & a) != 0) { b = c; } }
                return ++b;
            }
        }
        /// <summary>
        /// Adds one LookupEntry per lookup of feature c in table b, with mask d and the given auto
        /// flags.
        /// </summary>
        private void AddLookups(FeatureMap a, int b, int c, int d, bool e = true, bool f = true)
        {
            {
                int h;
                int[] i;
                int g = GetLookupCount(b);
                GetFeatureLookups(b, c, out h, out i);
                for (int j = 0; j < h; j++)
                {
                    {
                        // Lookup indices beyond the table's lookup list are skipped; ApplyTable
                        // relies on this because it indexes LookupTables without a bounds check.
                        if (i[j] < g)
                        {
                            var k = new LookupEntry();
                            a.Lookups[b].Add(k);
                            k.Mask = d;
                            k.Index = (short)i[j];
                            k.Auto_zwnj = e;
                            k.Auto_zwj = f;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns a copy of feature b's lookup indices in table a and their count; a missing table
        /// or an index past the feature list gives 0 and null.
        /// </summary>
        private int GetFeatureLookups(int a, int b, out int c, out int[] d)
        {
            OpenTypeLayout.FeatureRecord e = null;
            if (a == 0)
            {
                if (OutLineData.GsubTable != null && b < OutLineData.GsubTable.Features.FeatureRecords.Length) { e = OutLineData.GsubTable.Features.FeatureRecords[b]; }
            }
            else if (OutLineData.GposTable != null && b < OutLineData.GposTable.Features.FeatureRecords.Length)
            {
                e = OutLineData.GposTable.Features.FeatureRecords[b];
            }
            if (e != null)
            {
                d = new int[e.Feature.LookupListIndex.Length];
                System.Array.Copy(e.Feature.LookupListIndex, 0, d, 0, e.Feature.LookupListIndex.Length);
                c = e.Feature.LookupListIndex.Length;
                return c;
            }
            else
            {
                c = 0;
                d = null;
                return 0;
            }
        }
        /// <summary>
        /// Returns the lookup count of table a, or 0 when the font lacks that table, which makes
        /// AddLookups skip every index.
        /// </summary>
        private int GetLookupCount(int a)
        {
            {
                if (a == 0)
                {
                    if (OutLineData.GsubTable != null) { return OutLineData.GsubTable.Lookups.LookupTables.Length; }
                }
                else if (OutLineData.GposTable != null) { return OutLineData.GposTable.Lookups.LookupTables.Length; }
                return 0;
            }
        }
        /// <summary>
        /// This class calls it only with 1. Tracing a = 1: the first b is 0, the second b is 1, and
        /// since the last constant is odd, bit 0 survives the mask, so 1 % 77 returns 1.
        /// </summary>
        private int CountBits(int a)
        {
            {
                long b = (a >> 1) & 33333333333L;
                b = a - b - (b >> 1 & 33333333333L);
                return (int)((b + (b >> 3) & 30707070707L) % 77);
            }
        }
        /// <summary>
        /// Orders lookup entries by ascending Index; both values are shorts widened to int, so the
        /// subtraction cannot overflow.
        /// </summary>
        private class LookupIndexComparer : System.Collections.Generic.IComparer<LookupEntry>
        {
            public int Compare(LookupEntry a, LookupEntry b)
            {
                {
                    return (a.Index - b.Index);
                }
            }
        }
    }
}
