/*
 * OpenType layout contracts and codes: glyph points, GPOS and GSUB lookup types, subtables applied
 * through a lookup context or backward over a glyph run, GDEF glyph classes, lookup and class
 * flags, class definitions and coverage tables.
 */
using System;

namespace OpenTypeLayout
{
    /// <summary>
    /// Coordinates are 16-bit signed values, ranging from -32768 to 32767.
    /// </summary>
    internal interface IGlyphPoint
    {
        short XCoordinate { get; }

        short YCoordinate { get; }

        int Format { get; }
    }

    /// <summary>
    /// GPOS lookup type (1-9), named as LookupTable.CreateGposSubTable uses it.
    /// </summary>
    internal enum GposLookupType
    {
        Simple = 1,

        Cursive = 2,

        MarkToBase = 3,

        MarkToLigature = 4,

        MarkToCombining = 5,

        ContextPositioning = 6,

        ChainContext = 7,

        Extension = 8,

        ReverseChainingContext = 9
    }

    /// <summary>
    /// Besides testing one glyph id with IsApplicable, a subtable applies either through a
    /// LookupContext or backward over a whole GlyphRun, and each call reports a bool.
    /// </summary>
    internal interface ISubTable
    {
        int SubTableSubFormat { get; }

        bool Apply2(TextShaping.LookupContext context);

        bool ApplyBackward2(TextShaping.GlyphRun glyphRun);

        bool IsApplicable(int glyphId);
    }

    /// <summary>
    /// GSUB lookup type (1-8), named as LookupTable.CreateGsubSubTable uses it.
    /// </summary>
    internal enum GsubLookupType
    {
        Simple = 1,

        MarkToBase = 2,

        Cursive = 3,

        MarkToLigature = 4,

        ContextPositioning = 5,

        ChainContentPosition = 6,

        Extension = 7,

        MarkToMark = 8
    }

    /// <summary>
    /// GDEF glyph class.
    /// </summary>
    internal enum GlyphClass
    {
        Value0 = 0,

        Base = 1,

        Ligature = 2,

        Mark = 3,

        Value4 = 4
    }

    /// <summary>
    /// Eight single bits filling the low byte, 1 through 128; all of them together make 255.
    /// </summary>
    [Flags]
    internal enum LookupFlags
    {
        Flag1 = 1,

        Flag2 = 2,

        Flag4 = 4,

        Flag8 = 8,

        Flag16 = 16,

        Flag32 = 32,

        Flag64 = 64,

        Flag128 = 128
    }

    /// <summary>
    /// A class definition table (ClassFormat1Table, ClassFormat2Table).
    /// </summary>
    internal interface IClassDefinition
    {
        int GetClass(int glyphId);
    }

    /// <summary>
    /// The masks overlap the single flags: Mask14 = 2 | 4 | 8, so it covers AddAtEnd; Mask224 = 32
    /// | 64 | 128; Mask65280 is 0xFF00, the whole high byte of a 16-bit value.
    /// </summary>
    [Flags]
    internal enum ClassFlags
    {
        Flag1 = 1,

        Flag2 = 2,

        Flag4 = 4,

        AddAtEnd = 8,

        Mask14 = 14,

        Flag16 = 16,

        Mask224 = 224,

        Mask65280 = 65280
    }

    /// <summary>
    /// None is zero and so the default.
    /// </summary>
    internal enum ScriptKind
    {
        None = 0,

        Blocked = 1,

        Allowed = 2
    }

    /// <summary>
    /// A coverage table (CoverageFormat1, CoverageFormat2).
    /// </summary>
    internal interface ICoverageTable
    {
        int GetCoverageIndex(int glyphId);
    }
}
