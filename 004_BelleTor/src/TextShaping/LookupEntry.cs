/*
 * Holds the compiled feature map and applies it. FeatureMapBuilder.CompileMap fills Features, one
 * lookup list per table (0 substitution, 1 positioning) and per-table PauseState entries whose
 * Last_lookup values cut those lists into stages. ApplySubstitution and ApplyPositioning walk the
 * stages in order: they run each lookup of a stage over the buffer held in ShapeContext, then call
 * the shaper's phase for that stage's pause. Several queries find a feature by Tag with
 * BinarySearch. ShapeContext bundles the plan, glyph buffer and font that lookups need.
 */
using Fonts;
using System.Collections.Generic;

namespace TextShaping
{
    internal class LookupEntry
    {
        private short index;
        /// <summary>
        /// Both auto flags default to true, matching the defaults of FeatureMapBuilder.AddLookups.
        /// </summary>
        private bool autoZwnj = true;
        private bool autoZwj = true;
        private int mask;
        internal short Index { get => index; set { index = value; } }
        internal bool Auto_zwnj { get => autoZwnj; set { autoZwnj = value; } }
        internal bool Auto_zwj { get => autoZwj; set { autoZwj = value; } }
        internal int Mask { get => mask; set { mask = value; } }
    }
    internal class FeatureMap
    {
        private List<ShapingTable> features = new List<ShapingTable>();
        private List<LookupEntry>[] lookups = new List<LookupEntry>[] { new List<LookupEntry>(), new List<LookupEntry>() };
        private List<PauseState>[] stages = new List<PauseState>[] { new List<PauseState>(), new List<PauseState>() };
        private ScriptTag[] chosenScript = new ScriptTag[2];
        private bool[] foundScript = new bool[2];
        internal ScriptTag[] Chosen_script { get => chosenScript; }
        internal bool[] Found_script { get => foundScript; }
        internal List<ShapingTable> Features { get => features; }
        internal List<LookupEntry>[] Lookups { get => lookups; }
        internal List<PauseState>[] Stages { get => stages; }
        /// <summary>
        /// Starts at 2, the same shared bit CompileMap writes before ORing in the feature defaults.
        /// </summary>
        private int globalMask = 2;
        internal int Global_mask { get => globalMask; set { globalMask = value; } }
        /// <summary>
        /// Stage b spans from the previous stage's Last_lookup to its own, or to the end of the
        /// list past the last stage. Example: Last_lookup values [3, 5] and b = 1 give start 3 and
        /// count 2. int.MaxValue, as GetFeatureStage returns for unknown tags, gives an empty
        /// range.
        /// </summary>
        internal void GetStageLookups(int a, int b, out List<LookupEntry> c, out int d, out int e)
        {
            if (b == 0x7fffffff) { c = null; d = (e = 0); }
            else
            {
                int f = b != 0 ? Stages[a][b - 1].Last_lookup : 0;
                int g = b < Stages[a].Count ? Stages[a][b].Last_lookup : Lookups[a].Count;
                if (g == f) { c = null; d = (e = 0); }
                else
                {
                    c = Lookups[a];
                    d = f;
                    e = g - f;
                }
            }
        }
        internal int GetFeatureStage(int a, int b)
        {
            // BinarySearch relies on Features being ordered the way ShapingTable compares by Tag;
            // unknown tags give int.MaxValue.
            var c = Features.BinarySearch(new ShapingTable { Tag = b });
            return c < 0 ? 0x7fffffff : Features[c].Stage[a];
        }
        internal void ApplyPositioning(ShapeContext a) { ApplyTable(a, 1); }
        internal int GetFeatureMask(uint a, ref int b)
        {
            var c = Features.BinarySearch(new ShapingTable { Tag = (int)a });
            // b receives the shift only when the tag is found; otherwise b keeps its value and the
            // mask is 0.
            if (c >= 0) { var d = Features[c]; b = d.Shift; return d.Mask; }
            return 0;
        }
        internal uint GetFeatureIndex(int a, uint b)
        {
            var c = Features.BinarySearch(new ShapingTable { Tag = (int)b });
            if (c >= 0) { var d = Features[c]; if (d == null) { return 0xFFFF; } return (uint)d.Index[a]; }
            return 0xFFFF;
        }
        internal void ApplySubstitution(ShapeContext a) { ApplyTable(a, 0); }
        private void ApplyTable(ShapeContext a, int b)
        {
            // c is not reset per stage because Last_lookup values are cumulative, so each stage
            // resumes where the previous one stopped.
            int c = 0;
            var d = new LookupContext(a);
            for (int e = 0; e < Stages[b].Count; e++)
            {
                var f = Stages[b][e];
                for (; c < f.Last_lookup; c++)
                {
                    var g = Lookups[b][c];
                    d.SetInputFlags(b);
                    d.SetLookupIndex(g.Index);
                    d.SetMaskValue(g.Mask);
                    d.SetAllowSkipping(g.Auto_zwj);
                    d.SetAllowMarks(g.Auto_zwnj);
                    // g.Index needs no bounds check here because AddLookups stored only indices
                    // below the table's lookup count.
                    if (b == 0) { ApplyLookup(d, a.OutlineData.GsubTable.Lookups.LookupTables[g.Index], 0); }
                    else { ApplyLookup(d, a.OutlineData.GposTable.Lookups.LookupTables[g.Index], 1); }
                }
                // The pause function runs after its stage's lookups; the last stage has a null
                // function from CompileMap and is skipped.
                if (f.Pause_func != null) { a.Buffer.BeginInput(); a.Plan.Shaper.ApplyPhase(a, f.Pause_func); }
            }
        }
        internal static void ApplyLookup(LookupContext a, OpenTypeLayout.LookupTable b, int c)
        {
            var d = a.Shape_context.Buffer;
            a.SetMaxDepth(b.GetEffectiveMarkFilter());
            bool e = false;
            // A per-lookup property picks the direction, checked with a different method for each
            // table: forward copies glyphs into an output, backward edits in place from the last
            // glyph.
            if (c == 0) { e = b.IsExtensionLookup(); }
            else { e = b.IsReverseLookup(); }
            if (!e)
            {
                d.BeginInput();
                d.Idx = 0;
                // Buffers are swapped only when at least one glyph matched; otherwise the copied
                // output is discarded.
                if (ApplyForward(a, b.SubTables, b)) { d.SwapBuffers(); }
            }
            else
            {
                d.BeginOutput();
                d.Idx = d.Len - 1;
                ApplyBackward(a, b.SubTables, b);
            }
        }
        private static bool ApplyForward(LookupContext a, OpenTypeLayout.ISubTable[] b, OpenTypeLayout.LookupTable c)
        {
            bool d = false;
            var e = a.Shape_context.Buffer;
            while (e.Idx < e.Len)
            {
                var f = e.PeekGlyph(0);
                // In the match branch Idx is not advanced here, so the loop relies on the applied
                // subtable moving Idx; unmatched glyphs advance through CopyAndAdvance.
                if (c.usedGlyphs.Contains(f.CodePoint) && (f.Mask & a.MaskValue) != 0 && a.MatchesGlyph(f, a.MaxDepth) && MatchesAnySubtable(a, b, e))
                { d = true; }
                else { e.CopyAndAdvance(); }
            }
            return d;
        }
        private static bool ApplyBackward(LookupContext a, OpenTypeLayout.ISubTable[] b, OpenTypeLayout.LookupTable c)
        {
            bool d = false;
            var e = a.Shape_context.Buffer;
            // Idx decreases after every glyph, whether or not it matched, until it goes below 0.
            do
            {
                var f = e.PeekGlyph(0);
                if (c.usedGlyphs.Contains(f.CodePoint) && (f.Mask & a.MaskValue) != 0 && a.MatchesGlyph(f, a.MaxDepth) &&
                    MatchesAnySubtable(a, b, e)) { d = true; }
            } while (--e.Idx >= 0);
            return d;
        }
        internal bool NeedsFallback(int a)
        {
            var b = Features.BinarySearch(new ShapingTable { Tag = a });
            return (b >= 0) && Features[b].Needs_fallback;
        }
        internal static bool MatchesAnySubtable(LookupContext a, OpenTypeLayout.ISubTable[] b, GlyphBuffer c)
        {
            // Only the first subtable that both covers the current code point and applies is used;
            // later subtables are not tried for that glyph.
            for (int d = 0; d < b.Length; d++) { if (b[d].IsApplicable(c.PeekGlyph(0).CodePoint) && b[d].Apply2(a)) { return true; } }
            return false;
        }
        internal int GetFeatureFirstBit(int a)
        {
            var b = Features.BinarySearch(new ShapingTable { Tag = a });
            // Returns the lowest bit of the feature's mask range, i.e. where a value of 1 sits;
            // unknown tags give 0.
            if (b >= 0) { return Features[b].Mask_1_; }
            return 0;
        }
    }
    internal class ShapeContext
    {
        private bool fallbackPositioning;
        private TextDirection targetDirection;
        private ShapePlan plan;
        private GlyphBuffer buffer;
        private OpenTypeFont outlineData;
        internal ShapeContext(ShapePlan a, GlyphBuffer b, OpenTypeFont c) { Plan = a; Buffer = b; OutlineData = c; }
        internal bool Fallback_positioning { get => fallbackPositioning; }
        internal TextDirection Target_direction { get => targetDirection; set { targetDirection = value; } }
        internal ShapePlan Plan { get => plan; set { plan = value; } }
        internal GlyphBuffer Buffer { get => buffer; set { buffer = value; } }
        internal OpenTypeFont OutlineData { get => outlineData; set { outlineData = value; } }
    }
    internal class ShapeOptions
    {
        internal const int MaxSlotIndex = 7;
        internal bool Do_fallback { get => doFallback; set { doFallback = value; } }
        /// <summary>
        /// Eight slots, so MaxSlotIndex 7 is the highest valid index.
        /// </summary>
        internal uint[] FeatureSlots = new uint[8];
        private bool doFallback = true;
    }
}
