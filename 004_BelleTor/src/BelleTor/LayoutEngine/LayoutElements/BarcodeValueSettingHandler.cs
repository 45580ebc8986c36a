/*
 * Declares two event handler signatures for layout elements: one receives barcode value-setting
 * arguments and the other receives a layout context.
 */
using System.Data.Common;
using System.Linq.Expressions;

namespace BelleTor.LayoutEngine.LayoutElements
{
    #region LayoutElements deletages

    #region Tables

    internal delegate void BarcodeValueSettingHandler(object sender, BarcodeValueSettingEventArgs e);
    #endregion

    #region Drawing
    internal delegate void ElementDataHandler(object sender, LayoutContextEventArgs e);
    #endregion
    #endregion
}
