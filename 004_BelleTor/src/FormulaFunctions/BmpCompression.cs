/*
 * Two-valued switch; No is zero, so it is the default value.
 */
namespace FormulaFunctions
{
    internal enum BmpCompression
    {
        Yes = 1,

        No = 0
    }
}
