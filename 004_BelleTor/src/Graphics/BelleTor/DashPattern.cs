/*
 * Describes how a stroke is drawn as alternating dash and gap lengths, plus a flag for drawing no
 * line at all. Each factory property builds a fresh instance on every access, so comparisons go
 * through the value equality defined here rather than through references. Equals, GetHashCode and
 * the operators all compare the flag and the lengths in order.
 */
using System;

namespace Graphics.BelleTor
{
    /// <summary>
    /// A line dash pattern: lengths of dashes and gaps, alternating, in points. Solid has none;
    /// None draws no line at all.
    /// </summary>
    internal class DashPattern
    {
        private readonly float[] pattern;
        private readonly bool noLine;

        public DashPattern(float[] pattern)
        {
            // A null array becomes an empty one, so Equals and GetHashCode can read Length and
            // index the array without a null check.
            this.pattern = pattern ?? new float[0];
        }

        private DashPattern(float[] pattern, bool noLine) : this(pattern)
        {
            this.noLine = noLine;
        }

        public static DashPattern Solid { get { return new DashPattern(new float[0]); } }
        public static DashPattern Dash { get { return new DashPattern(new float[] { 3f, 3f }); } }
        public static DashPattern Dots { get { return new DashPattern(new float[] { 1f, 1f }); } }
        /// <summary>
        /// None and Solid both hold an empty array and differ only in the flag, which is why Equals
        /// compares the flag first.
        /// </summary>
        public static DashPattern None { get { return new DashPattern(new float[0], true); } }

        internal float[] Pattern
        {
            get { return pattern; }
        }

        internal bool IsNone
        {
            get { return noLine; }
        }

        public override bool Equals(object obj)
        {
            DashPattern other = obj as DashPattern;
            if (other == null || other.noLine != noLine || other.pattern.Length != pattern.Length)
            {
                return false;
            }
            for (int i = 0; i < pattern.Length; i++)
            {
                if (other.pattern[i] != pattern[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            // The seed is 1 for None and 0 otherwise, so None and Solid hash differently even
            // though their arrays match.
            int hash = noLine ? 1 : 0;
            foreach (float length in pattern)
            {
                hash = hash * 31 + length.GetHashCode();
            }
            return hash;
        }

        public static bool operator ==(DashPattern a, DashPattern b)
        {
            // ReferenceEquals avoids calling this operator again; two nulls are equal, and a null
            // on either side against a non-null gives false.
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(DashPattern a, DashPattern b)
        {
            return !(a == b);
        }
    }
}
