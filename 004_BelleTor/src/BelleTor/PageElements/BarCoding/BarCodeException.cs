namespace BelleTor.PageElements.BarCoding
{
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
