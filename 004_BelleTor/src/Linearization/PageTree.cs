using Core.BelleTor.IO;

namespace Linearization
{
    /// <summary>
    /// The linearized writer's resource registry: resources take the numbers after the page tree
    /// objects, and the registry records after each page how many resources the pages so far have
    /// registered, so the resources first used by a page can be told apart.
    /// </summary>
    internal class PageTree : ResourceRegistry
    {
        private readonly int[] pageResourceEnds;

        private int pagesEnded;

        internal PageTree(int startingObjectNumber, int pageCount) : base(startingObjectNumber)
        {
            pageResourceEnds = new int[pageCount];
        }

        /// <summary>
        /// The number of resources registered up to the end of a page (0-based page index).
        /// </summary>
        internal int GetResourceEnd(int pageIndex)
        {
            return pageResourceEnds[pageIndex];
        }

        internal void EndPage()
        {
            if (pagesEnded < pageResourceEnds.Length)
            {
                pageResourceEnds[pagesEnded++] = Count;
            }
        }

        /// <summary>
        /// Runs after the resources are drawn; registries that defer objects write them here.
        /// </summary>
        internal void Draw(PdfWriter writer)
        {
            OnBeforeWrite();
        }
    }

    /// <summary>
    /// The registry used when image optimization is on (a licensed feature; the writer requires
    /// its level before choosing this registry).
    /// </summary>
    internal class OptimizedPageTree : PageTree
    {
        internal OptimizedPageTree(int startingObjectNumber, int pageCount) : base(startingObjectNumber, pageCount)
        {
        }
    }
}
