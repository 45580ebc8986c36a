/*
 * Gives WriteString a byte-array overload that forwards to WriteText.
 */
namespace Core.BelleTor.IO
{
    internal abstract partial class PdfWriter
    {
        /// <summary>
        /// Passes the bytes unchanged to the subclass's WriteText override.
        /// </summary>
        internal void WriteString(byte[] text)
        {
            WriteText(text);
        }
    }
}
