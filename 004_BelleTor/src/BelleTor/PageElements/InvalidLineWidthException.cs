using System;

namespace BelleTor.PageElements
{
    /// <summary>
    /// Thrown when a page element is given values it can't be laid out or added with: a form
    /// field whose name another field already has, a plot area without size.
    /// </summary>
    internal class InvalidLineWidthException : Exception
    {
        internal InvalidLineWidthException(string message)
            : base(message)
        {
        }
    }
}
