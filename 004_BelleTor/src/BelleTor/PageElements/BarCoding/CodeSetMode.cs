/*
 * Lists the code set choices N, C and Custom for a barcode.
 */
namespace BelleTor.PageElements.BarCoding
{
    #region Fim Barcode


    #region Fim Enumerations

    internal enum CodeSetMode
    {
        N,
        C,
        Custom
    }
    #endregion

    #endregion
}
