using Core.BelleTor.Merger;

namespace Core.BelleTor.IO
{
    internal abstract partial class PdfWriter
    {
        /// <summary>
        /// The object number of the output page that copies the source page page, or -1 when no
        /// output page copies it. Merged structure references use it to find their page.
        /// </summary>
        internal int GetObjectIndex(ConditionalPdfPage page)
        {
            for (int i = 0; i < Document.Pages.Count; i++)
            {
                if (Document.Pages[i].PdfPage == page)
                {
                    return GetPageObject(i + 1);
                }
            }
            return -1;
        }
    }
}
