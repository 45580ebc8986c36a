/*
 * Exception thrown when layout text or a layout condition cannot be parsed.
 */
using System;

namespace BelleTor.LayoutEngine
{
	internal class FormulaException : Exception
	{
		public FormulaException(String message) : base(message){}
	}
}
