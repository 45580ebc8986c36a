using System;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// A value exceeds what the PDF format can hold (for example a byte offset above ten digits).
    /// </summary>
    internal class OutOfRangeException : Exception
    {
        internal OutOfRangeException(string message) : base(message)
        {
        }
    }
}
