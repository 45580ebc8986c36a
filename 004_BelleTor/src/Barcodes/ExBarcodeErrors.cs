using System;

namespace Barcodes
{
    /// <summary>
    /// This class throws Invalid Barcode Data Format exception, the specified barcode 
    /// data has an invalid format.
    /// </summary>
    class EciFormatException : EncodingException
    {
        /// <summary>
        /// Message given by the caller.
        /// </summary>
        internal EciFormatException(string argMsg)
            : base(argMsg)
        {
        }
        /// <summary>
        /// Default message for a bad data format.
        /// </summary>
        internal EciFormatException()
            : base("Invalid barcode data format.")
        {
        }
    }
    /// <summary>
    /// This class throws Inavlid Barcode Size exception, the specified barcode has 
    /// invalid barcode size.
    /// </summary>
    class BarcodeException : EncodingException
    {
        /// <summary>
        /// Message given by the caller.
        /// </summary>
        internal BarcodeException(string argMsg)
            : base(argMsg)
        {
        }
        internal BarcodeException()
            : base("Invalid barcode size.")
        {
        }
    }
    /// <summary>
    /// This class throws Inavlid Barcode Value Exception, the specified 
    /// barcode has invalid characters in the data to be encoded.
    /// </summary>
    class BarcodeDataException : EncodingException
    {
        /// <summary>
        /// Message given by the caller.
        /// </summary>
        internal BarcodeDataException(string argMsg)
            : base(argMsg)
        {
        }
        /// <summary>
        /// Default message for invalid characters in the data.
        /// </summary>
        internal BarcodeDataException()
            : base("Invalid barcode value.")
        {
        }
    }
}
