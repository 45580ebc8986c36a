/*
 * Passes the layout context and the built BarcodeWithPlacement to LaidOut handlers. Both are set
 * once at construction and exposed only through getters.
 */
using System;

using BelleTor.PageElements.BarCoding;

namespace BelleTor.LayoutEngine.LayoutElements
{
    internal class DataMatrixLaidOutEventArgs: EventArgs
    {
        private LayoutContext layoutWriter;
        private BarcodeWithPlacement barcode;
        
        internal DataMatrixLaidOutEventArgs(LayoutContext layoutWriter, BarcodeWithPlacement barcode)
        {
            this.layoutWriter = layoutWriter;
            this.barcode = barcode;
        }

        /// <summary>
        /// Named LayoutWriter, but holds the LayoutContext given to Arrange.
        /// </summary>
        public LayoutContext LayoutWriter
        {
            get
            {
                return layoutWriter;
            }
        }

        public BarcodeWithPlacement Barcode
        {
            get
            {
                return barcode;
            }
        }
    }
}
