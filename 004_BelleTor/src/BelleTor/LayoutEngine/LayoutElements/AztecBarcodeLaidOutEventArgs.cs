/*
 * Carries the layout context and the built AztecBarcode to LaidOut handlers. Both are fixed at
 * construction and exposed read-only.
 */
using System;

using BelleTor.PageElements.BarCoding;

namespace BelleTor.LayoutEngine.LayoutElements
{
    internal class AztecBarcodeLaidOutEventArgs: EventArgs
    {
        private LayoutContext layoutWriter;
        private AztecBarcode barcode;
        
        internal AztecBarcodeLaidOutEventArgs(LayoutContext layoutWriter, AztecBarcode barcode)
        {
            this.layoutWriter = layoutWriter;
            this.barcode = barcode;
        }

        /// <summary>
        /// Named LayoutWriter, but holds the LayoutContext that Arrange was called with.
        /// </summary>
        public LayoutContext LayoutWriter
        {
            get
            {
                return layoutWriter;
            }
        }

        public AztecBarcode Barcode
        {
            get
            {
                return barcode;
            }
        }
    }
}
