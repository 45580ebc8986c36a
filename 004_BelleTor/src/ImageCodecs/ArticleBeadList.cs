/*
 * Gathers the beads referenced from an array and writes them as a named array of references to
 * their objects.
 */
using Core.BelleTor.IO;
using PdfMerging;

namespace ImageCodecs;

internal class ArticleBeadList
{
        private ArticleBead[] beads;

        internal ArticleBeadList(PdfArray parentTreeArray)
        {
                // Slots keep source positions; any element that is not an indirect reference
                // leaves its slot null.
                beads = new ArticleBead[parentTreeArray.Length];
                for (int i = 0; i < parentTreeArray.Length; i++)
                {
                        if (parentTreeArray[i].PdfObjectType == PdfObjectKind.IndirectReference)
                        {
                                beads[i] = ((IndirectReference)parentTreeArray[i]).IndirectObject.GetFieldInfo();
                        }
                }
        }

        internal void WriteBeads(PdfWriter writer)
        {
                writer.WriteName(66);
                writer.WriteArrayOpen();
                for (int i = 0; i < beads.Length; i++)
                {
                        // Null slots are skipped, so the input [reference, direct value,
                        // reference] writes two references.
                        if (beads[i] != null)
                        {
                                beads[i].GetObjectStore().Reference.WriteFull(writer);
                        }
                }
                writer.WriteArrayClose();
        }
}
