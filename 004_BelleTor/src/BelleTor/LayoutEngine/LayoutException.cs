using System;
namespace BelleTor.LayoutEngine
{
    /// <summary>
    /// Raised for layout failures.
    /// </summary>
    internal class LayoutException : System.Exception
    {
		/// <summary>
		/// Constructor, calls the constructor with parm of type String.
		/// </summary>
		public LayoutException(string message): base(message)
		{}
	}
}
