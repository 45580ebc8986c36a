using Core.BelleTor.IO;
using PdfMerging;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// The transparency group (/Group) of an imported page, carried over to the page it is
    /// drawn on.
    /// </summary>
    internal class PageGroup
    {
        private static readonly byte[] GroupName = System.Text.Encoding.ASCII.GetBytes("Group");

        private readonly PdfDictionary dictionary;

        internal PageGroup(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        /// <summary>
        /// Writes the /Group entry of a page dictionary.
        /// </summary>
        internal void Draw(PdfWriter writer)
        {
            writer.WriteName(GroupName);
            dictionary.WriteTo(writer);
        }
    }
}
