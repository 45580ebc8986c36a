/*
 * Read-only record of a barcode value after it has been set: the text, the document element
 * holding the barcode, and a SupplimentValue flag.
 */
using System;

using Graphics.BelleTor;

namespace BelleTor.LayoutEngine.LayoutElements
{
    internal class BarcodeValueSetEventArgs: EventArgs
    {
        private string text;
        private DocumentElement barcode;
        /// <summary>
        /// Settable only through the constructor, which defaults it to false. The barcode elements
        /// here pass false explicitly.
        /// </summary>
        private bool supplimentValue;

        internal BarcodeValueSetEventArgs(string text, DocumentElement barcode, bool supplimentValue = false)
        {
            this.text = text;
            this.barcode = barcode;
            SupplimentValue = supplimentValue;
        }

        public bool SupplimentValue
        {
            get
            {
                return supplimentValue;
            }

            private set
            {
                supplimentValue = value;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
        }

        public DocumentElement Barcode
        {
            get
            {
                return barcode;
            }
        }
    }
}
