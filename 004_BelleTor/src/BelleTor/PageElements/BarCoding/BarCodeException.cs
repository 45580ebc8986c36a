namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Raised when a barcode element cannot encode or draw its value; the base of the barcode
	/// exceptions that page elements throw.
	/// </summary>
	internal class BarcodeException : System.Exception
	{
		public BarcodeException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Adds nothing to BarcodeException; it only passes the message through.
	/// </summary>
	internal class BarCodeException : BarcodeException
	{
		#region Constructors
		
		public BarCodeException(string message):base(message){
		}
		
		#endregion
	} // End of BarCodeException

} // End of Namespace
