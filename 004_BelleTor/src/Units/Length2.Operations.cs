/*
 * Gives the operators and implicit conversions of Length2 named forms; each member is a single
 * delegation, so a named call and the matching operator or conversion always give the same result.
 */
namespace Units
{
    /// <summary>
    /// The operators of Length2 under the names its callers use: the named static forms
    /// (Add, Subtract, Negate, GreaterThan …).
    /// </summary>
    internal partial struct Length2
    {
        /// <summary>
        /// The arithmetic forms: Multiply and Divide scale a length by an int rather than combining
        /// two lengths.
        /// </summary>
        internal static Length2 Negate(Length2 x) { return -x; }

        internal static Length2 Add(Length2 x, Length2 y) { return x + y; }
        internal static Length2 Subtract(Length2 x, Length2 y) { return x - y; }
        internal static Length2 Multiply(Length2 x, int y) { return x * y; }
        internal static Length2 Divide(Length2 x, int y) { return x / y; }

        internal static bool Equal(Length2 x, Length2 y) { return x == y; }
        internal static bool NotEqual(Length2 x, Length2 y) { return x != y; }
        internal static bool GreaterThan(Length2 x, Length2 y) { return x > y; }
        internal static bool LessThan(Length2 x, Length2 y) { return x < y; }
        internal static bool GreaterThanOrEqual(Length2 x, Length2 y) { return x >= y; }
        internal static bool LessThanOrEqual(Length2 x, Length2 y) { return x <= y; }

        /// <summary>
        /// These rely on the implicit conversions of Length2: Convert(float) and Convert(double)
        /// build a Length2, while Convert(Length2), the static ToPoints and the instance ToPoints
        /// all yield a float.
        /// </summary>
        internal static Length2 Convert(float x) { return x; }
        internal static Length2 Convert(double x) { return x; }
        internal static float Convert(Length2 x) { return x; }
        internal static Length2 FromSingle(float x) { return x; }
        internal static Length2 FromDouble(double x) { return x; }
        internal static float ToPoints(Length2 x) { return x; }
        /// <summary>
        /// The double comes from an implicit conversion, either a direct one or one through float.
        /// </summary>
        internal static double ToDouble(Length2 x) { return x; }
        internal float ToPoints() { return this; }
    }
}
