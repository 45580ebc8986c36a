using System;

namespace Core.BelleTor.Text
{
	/// <summary>
	/// A font file that cannot be found or read.
	/// </summary>
	internal class WebFontException : Exception {
		public WebFontException (string message):base(message) {

		}
	}
}
