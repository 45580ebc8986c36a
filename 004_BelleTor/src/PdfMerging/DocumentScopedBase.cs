/*
 * Holds a fixed reference to the merge document a subclass was built for and declares an abstract
 * pair for getting and setting manager state as an object handle. A static counter tallies
 * constructions across all subclasses.
 */
namespace PdfMerging
{
    internal abstract class DocumentScopedBase
    {
        private Core.BelleTor.Merger.MergeDocument document;

        internal DocumentScopedBase(Core.BelleTor.Merger.MergeDocument document)
        {
            this.document = document;
            // The counter wraps to long.MinValue once it reaches long.MaxValue instead of
            // overflowing.
            if (instanceCount < 9223372036854775807L)
            {
                instanceCount += 1L;
                return;
            }
            instanceCount = -9223372036854775808L;
        }

        internal abstract Pdf.Parsing.ObjectHandle GetManagerState();

        internal abstract void SetManagerState(Pdf.Parsing.ObjectHandle handle);

        internal Core.BelleTor.Merger.MergeDocument Document
        {
            get
            {
                return this.document;
            }
        }

        private static long instanceCount;
    }
}
