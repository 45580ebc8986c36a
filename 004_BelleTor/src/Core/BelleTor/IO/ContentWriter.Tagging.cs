using System.Globalization;
using Graphics.BelleTor;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// The tagging state of a page content stream: the structure element that encloses what is
    /// drawn now, the running marked-content id, and the marked-content operators
    /// (/Tag &lt;&lt;/MCID n&gt;&gt; BDC … EMC).
    /// </summary>
    internal partial class ContentWriter
    {
        /// <summary>
        /// The structure element that elements drawn now hang under (a report part, a list, a
        /// table); null at the top level.
        /// </summary>
        internal StructureElement ContainerTag { get; set; }

        /// <summary>
        /// The last marked-content id given out on this content stream; -1 before the first, so a
        /// page's ids start at 0 as the parent tree's array (indexed by id) needs.
        /// </summary>
        internal int McidPageElement { get; set; } = -1;

        /// <summary>
        /// Set when something on the page (an annotation with a struct parent) needs the page's
        /// StructParents entry although the document itself is not tagged.
        /// </summary>
        internal bool IsStructParentsRequired { get; set; }

        /// <summary>
        /// Opens the property list of a tagged marked-content sequence: "/Tag &lt;&lt;".
        /// </summary>
        internal void BeginTaggedContent(StructureTagType tag)
        {
            WriteRaw("/" + tag.ToString() + " <<");
        }

        internal void WriteMarkedContentId(int mcid)
        {
            WriteRaw("/MCID " + mcid.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Closes the property list and begins the sequence: "&gt;&gt; BDC".
        /// </summary>
        internal void EndTaggedContentProperties()
        {
            WriteRaw(">> BDC\n");
        }

        internal void EndTaggedContent()
        {
            WriteRaw("EMC\n");
        }

        internal void BeginArtifact()
        {
            WriteRaw("/Artifact BMC\n");
        }

        // Entries of a marked-content property list, such as the /BBox array BoundingBox writes.

        internal void WriteName(byte[] name)
        {
            WriteRaw("/" + System.Text.Encoding.ASCII.GetString(name));
        }

        internal void WriteArrayOpen()
        {
            WriteRaw("[");
        }

        internal void WriteNumber(float value)
        {
            WriteRaw(Number(value));
        }

        internal void WriteSpace()
        {
            WriteRaw(" ");
        }

        internal void WriteArrayClose()
        {
            WriteRaw("]");
        }
    }
}
