using Graphics.BelleTor;
using BelleTor.PageElements;
using BelleTor.PageElements.BarCoding;
using Core.BelleTor.IO;

namespace BarcodeExceptions
{
	/// <summary>
	/// Invalid barcode data format.
	/// </summary>
	internal class InvalidBarcodeDataFormatException: BelleTor.PageElements.BarCoding.BarcodeException 
	{
	
		/// <summary>
		/// Represents the 
		/// <see cref="BelleTor.PageElements.BarCoding.BarcodeException">BarcodeException</see>
		/// exception.
		/// </summary>
		public InvalidBarcodeDataFormatException(string message) : base(message)
		{
		}

		/// <summary>
		/// Represents the 
		/// <see cref="BelleTor.PageElements.BarCoding.BarcodeException">BarcodeException</see>
		/// exception.
		/// </summary>
		public InvalidBarcodeDataFormatException() : base("Invalid barcode data format.")
		{

		}
	}
}

namespace BarcodeExceptions
{
	/// <summary>
	/// Invalid barcode size.
	/// </summary>
	internal class InvalidBarcodeSizeException: BelleTor.PageElements.BarCoding.BarcodeException 
	{

		/// <summary>
		/// Represents the 
		/// <see cref="BelleTor.PageElements.BarCoding.BarcodeException">BarcodeException</see>
		/// exception.
		/// </summary>
		public InvalidBarcodeSizeException(string message) : base(message)
		{
		}

		/// <summary>
		/// Represents the 
		/// <see cref="BelleTor.PageElements.BarCoding.BarcodeException">BarcodeException</see>
		/// exception.
		/// </summary>
		public InvalidBarcodeSizeException() : base("Invalid barcode size.")
		{

		}
	}
}
