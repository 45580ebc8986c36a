using System;


namespace Graphics.BelleTor
{
	/// <summary>
	/// Represents an exception related to a digital signature.
	/// </summary>
	internal class SignatureException : ColorException
	{

		/// <summary>
		/// Constructs an instance of this class with a message.
		/// </summary>
		public SignatureException( string message )
			: base( message )
		{

		}
		/// <summary>
		/// Keeps the underlying cause reachable through InnerException. Only code in this assembly
		/// can call it.
		/// </summary>
		internal SignatureException( string message, Exception innerException )
			: base( message, innerException )
		{

		}

	}
}
