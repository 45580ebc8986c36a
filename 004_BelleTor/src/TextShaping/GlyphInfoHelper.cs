/*
 * Static helpers that read and write bit fields packed into GlyphInfo, plus a few checks on which
 * font tables exist. UnicodeProps holds a category in bits 0-4, flags in bits 5-7 and, for some
 * categories, a value from bit 8 upward. LigProps holds an id in bits 5-7, a base flag in bit 4
 * and a component in bits 0-3. GlyphPros is loaded per glyph from GdefTable by LoadGdefProps,
 * which also resets LigProps and Syllable, and its individual bits are tested by the HasGlyphFlag
 * methods.
 */
using OpenTypeLayout;
using Fonts;
using System;

namespace TextShaping
{
    internal class GlyphInfoHelper
    {
        /// <summary>
        /// Equals the LigProps bit that SetLigatureProps sets and IsLigatureBase tests.
        /// </summary>
        private const int LigatureBaseFlag = 16;
        internal static bool ApplyLookup(OpenTypeFont a, int b, int[] c, int d, int e)
        {
            {
                // Lookup indices past the end are rejected, but GsubTable itself is dereferenced
                // unchecked, so callers need a font with that table.
                if (b >= a.GsubTable.Lookups.LookupTables.Length) { return false; }
                var f = new GlyphRun(c, d, e);
                return a.GsubTable.Lookups.LookupTables[b].ApplyToGlyphs(f);
            }
        }
        internal static int GetGlyphProps(GlyphInfo a)
        {
            {
                return a.GlyphPros;
            }
        }
        internal static bool IsModifierMark(GlyphInfo a)
        {
            {
                // Requires bit 5 set and bit 6 clear in UnicodeProps (mask 96 must equal 32), and
                // glyph flag 32 clear.
                return (a.UnicodeProps & (UnicodeProps)96) == (UnicodeProps)32 && !HasGlyphFlag32(a);
            }
        }
        internal static bool IsType1WithFlag512(GlyphInfo a)
        {
            {
                return IsType1(a) && (a.UnicodeProps & (UnicodeProps)512) != 0;
            }
        }
        internal static bool IsType1WithFlag256(GlyphInfo a)
        {
            {
                return IsType1(a) && (a.UnicodeProps & (UnicodeProps)256) != 0;
            }
        }
        internal static void SetLigatureId(GlyphInfo a, int b)
        {
            {
                SetLigatureIdAndComponent(a, b, 0);
            }
        }
        internal static void SetContinuationFlag(GlyphInfo a)
        {
            {
                a.UnicodeProps |= (UnicodeProps)128;
            }
        }
        private static bool IsType1(GlyphInfo a)
        {
            {
                // Compares only the low five category bits, so flag bits in UnicodeProps do not
                // affect the result.
                return GetUnicodeType(a) == (GeneralCategory)1;
            }
        }
        internal static bool HasGposFeatures(OpenTypeFont a)
        {
            {
                return a.GposTable != null && a.GposTable.HasVersionInfo();
            }
        }
        internal static bool IsNeverApplicable()
        {
            {
                return false;
            }
        }
        internal static bool HasGlyphFlag8(GlyphInfo a)
        {
            {
                return (a.GlyphPros & 8) != 0;
            }
        }
        internal static bool HasKernTable(OpenTypeFont a)
        {
            {
                return a.KernTable != null;
            }
        }
        internal static bool HasGlyphFlag4(GlyphInfo a)
        {
            {
                return (a.GlyphPros & 4) != 0;
            }
        }
        internal static bool HasKerning(OpenTypeFont a)
        {
            {
                return a.KernTable != null;
            }
        }
        internal static bool HasGlyphFlag2(GlyphInfo a)
        {
            {
                return (a.GlyphPros & 2) != 0;
            }
        }
        internal static bool KernTableHasPairs(OpenTypeFont a)
        {
            {
                // Calls into KernTable without a null check; HasKernTable or HasKerning should be
                // tested first.
                return a.KernTable.HasVerticalKerning();
            }
        }
        internal static void ApplyPositioning(OpenTypeFont a, GlyphBuffer b)
        {
            {
                // Fonts without GposTable make this call and FinishPositioning do nothing.
                if (a.GposTable != null) { a.GposTable.ResetAttachmentClasses(b); }
            }
        }
        internal static void FinishPositioning(OpenTypeFont a)
        {
            {
                if (a.GposTable != null) { a.GposTable.Finish(); }
            }
        }
        internal static bool IsNeverEnabled()
        {
            {
                return false;
            }
        }
        internal static GeneralCategory GetUnicodeType(GlyphInfo a)
        {
            {
                return (GeneralCategory)(a.UnicodeProps & (UnicodeProps)31);
            }
        }
        internal static bool HasGlyphFlag64(GlyphInfo a)
        {
            {
                return (a.GlyphPros & 64) != 0;
            }
        }
        internal static void ClearGlyphFlags(GlyphInfo a)
        {
            {
                // -97 is the complement of 96, so this clears GlyphPros bits 5 and 6 (values 32
                // and 64) and keeps all others.
                a.GlyphPros &= (short)-97;
            }
        }
        internal static int GetExtraProps(GlyphInfo a)
        {
            {
                if (!IsMarkCategory(a)) { return 0; }
                // Returns the bits from 8 upward that SetSyllableValue stores; non-mark categories
                // always give 0.
                return (int)a.UnicodeProps >> 8;
            }
        }
        internal static bool IsMarkWithoutFlag(GlyphInfo a)
        {
            {
                return HasGlyphFlag32(a) && !HasGlyphFlag64(a);
            }
        }
        internal static int FindSyllableEnd(GlyphBuffer a, int b)
        {
            {
                GlyphInfo[] c = a.Info;
                int d = a.Len;
                // Example: with Syllable values [3, 3, 5] and b = 0, the loop steps to 1 and then
                // 2 and returns 2. When b is past the end, the sentinel ends the loop after one
                // step and b + 1 is returned.
                int e = b < a.Len ? c[b].Syllable : 0x7fffffff;
                int f;
                do
                {
                    f = b + 1;
                    b = f;
                } while (f < d && e == c[b].Syllable);
                return b;
            }
        }
        internal static bool HasGlyphFlag32(GlyphInfo a)
        {
            {
                return (a.GlyphPros & 32) != 0;
            }
        }
        internal static void ClearGdefProps(ShapeContext a)
        {
            {
                LoadGdefProps(a);
            }
        }
        private static void LoadGdefProps(ShapeContext a)
        {
            {
                // Without GdefTable, no glyph's properties, ligature fields or syllable are
                // touched.
                if (a.OutlineData.GdefTable == null) { return; }
                {
                    GlyphBuffer b = a.Buffer;
                    int c = b.Len;
                    int d;
                    for (d = 0; d < c; d++)
                    {
                        SetGlyphProps(b.Info[d], a.OutlineData.GdefTable.GetGlyphProps(b.Info[d].CodePoint));
                        {
                            // Each glyph starts shaping with no ligature id or component and
                            // syllable 0.
                            ClearLigatureProps(b.Info[d]);
                            b.Info[d].Syllable = 0;
                        }
                    }
                }
            }
        }
        internal static void SetLigatureProps(GlyphInfo a, int b, int c)
        {
            {
                // Example: id 2 and component 3 give (2 << 5) | 16 | 3 = 83; the byte cast keeps
                // only three id bits, and the component keeps four.
                a.LigProps = (byte)((b << 5) | 16 | (c & 15));
            }
        }
        internal static int GetLigatureId(GlyphInfo a)
        {
            {
                return (a.LigProps >> 5);
            }
        }
        internal static int GetNextSerial(GlyphBuffer a)
        {
            {
                // Takes the low three bits of next_serial, the same width as the id field stored
                // in LigProps bits 5-7.
                int b = (a.next_serial & 7);
                if (b == 0) { b = GetNextSerial(a); }
                return b;
            }
        }
        internal static int GetLigatureComponent(GlyphInfo a)
        {
            {
                // Entries with the base flag report component 0; others return the low four bits.
                if (IsLigatureBase(a)) { return 0; }
                return (a.LigProps & 15);
            }
        }
        internal static int GetLigatureComponentOrOne(GlyphInfo a)
        {
            {
                // The stored low nibble is returned only when GlyphPros bit 4 and the base flag
                // are both set; every other glyph counts as one component.
                if (((a.GlyphPros & 4) != 0) && IsLigatureBase(a)) { return (a.LigProps & 15); }
                return 1;
            }
        }
        internal static void SetLigatureIdAndComponent(GlyphInfo a, int b, int c)
        {
            {
                // Unlike SetLigatureProps, this leaves bit 4 clear, so IsLigatureBase is false
                // afterwards; SetLigatureId stores component 0.
                a.LigProps = (byte)((b << 5) | (c & 15));
            }
        }
        internal static void SetUnicodeType(GlyphInfo a, GeneralCategory b)
        {
            {
                // Replaces the category and keeps only bits 5-7; any value stored from bit 8
                // upward by SetSyllableValue is cleared.
                a.UnicodeProps = (UnicodeProps)((int)b | (int)(a.UnicodeProps & (UnicodeProps)224));
            }
        }
        private static bool IsLigatureBase(GlyphInfo a)
        {
            {
                return (a.LigProps & 16) != 0;
            }
        }
        private static void ClearLigatureProps(GlyphInfo a)
        {
            {
                a.LigProps = 0;
            }
        }
        internal static void SetGlyphProps(GlyphInfo a, short b)
        {
            {
                a.GlyphPros = b;
            }
        }
        internal static bool HasGdefClasses(OpenTypeFont a)
        {
            {
                return a.GdefTable != null && a.GdefTable.HasGlyphClassDef();
            }
        }
        internal static bool IsUnicodeMarkNotLigated(GlyphInfo a)
        {
            {
                return (a.UnicodeProps & (UnicodeProps)32) != 0 && !HasGlyphFlag32(a);
            }
        }
        internal static bool HasGlyphFlag16(ref GlyphInfo a)
        {
            return (a.GlyphPros & 16) != 0;
        }
        internal static void SetSyllableValue(GlyphInfo a, int b)
        {
            {
                if (!IsMarkCategory(a)) { return; }
                // Keeps the low byte (category and flags) and stores b from bit 8 upward; non-mark
                // categories are left unchanged.
                a.UnicodeProps = (UnicodeProps)((b << 8) | (int)(a.UnicodeProps & (UnicodeProps)255));
            }
        }
        internal static bool IsMarkCategory(GlyphInfo a)
        {
            {
                // 7168 has bits 10, 11 and 12 set, so only categories 10 to 12 pass; for example,
                // category 11 gives 2048 & 7168, which is non-zero.
                return (1 << ((int)a.UnicodeProps & 31) & 7168) != 0;
            }
        }
        internal static void ClearContinuationFlag(GlyphInfo a)
        {
            {
                // -129 is the complement of 128, so this clears exactly the bit that
                // SetContinuationFlag sets.
                a.UnicodeProps &= (UnicodeProps)(-129);
            }
        }
    }
}
