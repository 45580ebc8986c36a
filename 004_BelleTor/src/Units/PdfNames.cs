/*
 * Holds the byte form of the PDF names used in cross-reference streams and trailers. Each is
 * encoded once when the class initializes and is then shared by all callers.
 */
namespace Units
{
    /// <summary>
    /// PDF names the incremental-update writer puts in cross-reference streams and trailers, as the
    /// bytes WriteName takes.
    /// </summary>
    internal static class PdfNames
    {
        /// <summary>
        /// Each array holds only the name's characters, with no leading slash.
        /// </summary>
        internal static readonly byte[] Type = Name("Type");
        internal static readonly byte[] XRef = Name("XRef");
        internal static readonly byte[] Index = Name("Index");
        internal static readonly byte[] DecodeParms = Name("DecodeParms");
        internal static readonly byte[] Columns = Name("Columns");
        internal static readonly byte[] Predictor = Name("Predictor");
        internal static readonly byte[] Filter = Name("Filter");
        internal static readonly byte[] FlateDecode = Name("FlateDecode");
        internal static readonly byte[] Length = Name("Length");
        internal static readonly byte[] Size = Name("Size");
        internal static readonly byte[] Prev = Name("Prev");
        internal static readonly byte[] Root = Name("Root");
        internal static readonly byte[] Info = Name("Info");
        internal static readonly byte[] Encrypt = Name("Encrypt");
        internal static readonly byte[] ID = Name("ID");

        /// <summary>
        /// Encodes as ASCII. Every name here is plain ASCII letters, so each char maps to one byte;
        /// for example, "XRef" gives four bytes.
        /// </summary>
        private static byte[] Name(string name)
        {
            return System.Text.Encoding.ASCII.GetBytes(name);
        }
    }
}
