/*
 * Two-valued kind; Value0 is zero and so the default.
 */
namespace Imaging.Ico.Options
{
    internal enum IcoKind
    {
        Value0 = 0,

        Value1 = 1
    }
}
