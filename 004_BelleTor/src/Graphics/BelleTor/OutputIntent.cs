using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
    /// <summary>
    /// One entry of the catalog's /OutputIntents array: the conformance it states and how it is
    /// written.
    /// </summary>
    internal abstract class OutputIntent
    {
        internal abstract PdfConformance Version { get; }

        internal abstract void Write(PdfWriter writer);
    }
}
