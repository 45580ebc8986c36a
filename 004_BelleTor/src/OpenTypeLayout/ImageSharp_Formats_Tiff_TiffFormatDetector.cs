using System;

namespace OpenTypeLayout
{
    internal interface IGlyphPoint
    {
        short XCoordinate { get; }

        short YCoordinate { get; }

        int Format { get; }
    }

    internal enum GlyphFormat
    {
        Format1 = 1,

        Format2 = 2,

        Format3 = 3,

        Format4 = 4,

        Format5 = 5,

        Format6 = 6,

        Format7 = 7,

        Format8 = 8,

        Format9 = 9
    }

    internal interface ISubTable
    {
        int SubTableSubFormat { get; }

        bool Apply2(TextShaping.LookupContext context);

        bool ApplyBackward2(TextShaping.GlyphRun glyphRun);

        bool IsApplicable(int glyphId);
    }

    internal enum CmapFormat
    {
        Format1 = 1,

        Format2 = 2,

        Format3 = 3,

        Format4 = 4,

        Format5 = 5,

        Format6 = 6,

        Format7 = 7,

        Format8 = 8
    }

    internal enum NameFormat
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3,

        Value4 = 4
    }

    /// <summary>
    /// This is a flags enum; each member is one bit and members combine with bitwise OR.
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

    internal interface ICoverage
    {
        int GetCoverageIndex(int glyphId);
    }

    [Flags]
    internal enum ClassFlags
    {
        Flag1 = 1,

        Flag2 = 2,

        Flag4 = 4,

        Flag8 = 8,

        /// <summary>
        /// Mask14 covers bits 2, 4 and 8 together; Mask224 covers bits 32, 64 and 128; Mask65280
        /// covers the whole high byte.
        /// </summary>
        Mask14 = 14,

        Flag16 = 16,

        Mask224 = 224,

        Mask65280 = 65280
    }

    internal enum ScriptKind
    {
        Kind0 = 0,

        Kind1 = 1,

        Kind2 = 2
    }

    internal interface IClassDef
    {
        int GetClass(int glyphId);
    }
}
