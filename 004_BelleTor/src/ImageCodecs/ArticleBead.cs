/*
 * Holds the entries of one bead dictionary from a source document and writes them back as an
 * indirect object in the output. The constructor picks entries by key object number. Draw writes
 * them in a fixed order: the next bead, rectangle and previous bead are always written, while the
 * type, page and thread are written only when the source had them. ArticleBeadList gathers these
 * objects and lists references to them.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using PdfMerging;

namespace ImageCodecs;

internal class ArticleBead : PdfObjectBase
{
        /// <summary>
        /// Store given at construction; ArticleBeadList writes its Reference when it lists beads.
        /// </summary>
        private ObjectStore objectStore;

        private static byte[] beadTypeName = new byte[4] { 66, 101, 97, 100 };

        private IndirectReference nextBead;

        private IndirectReference thread;

        private IndirectReference previousBead;

        private IndirectReference pageReference;

        private PdfArray rectangle;

        /// <summary>
        /// Records only that a type entry existed; Draw writes the fixed beadTypeName bytes rather
        /// than the source value.
        /// </summary>
        private bool hasType;

        internal ArticleBead(PdfDictionary structElemDict, ObjectStore parentTreeNextObject)
        {
                objectStore = parentTreeNextObject;
                for (EntryNode entry = structElemDict.Head; entry != null; entry = entry.Next)
                {
                        // Values are cast without resolving, so the link and page entries must be
                        // indirect references and the rectangle must be a direct array.
                        switch (entry.Key.GetObjectNumber())
                        {
                        case 5479461:
                                hasType = true;
                                break;
                        case 14:
                                nextBead = (IndirectReference)entry.Value;
                                break;
                        case 20:
                                thread = (IndirectReference)entry.Value;
                                break;
                        case 22:
                                previousBead = (IndirectReference)entry.Value;
                                break;
                        case 16:
                                pageReference = (IndirectReference)entry.Value;
                                break;
                        case 18:
                                rectangle = (PdfArray)entry.Value;
                                break;
                        }
                }
        }

        internal ObjectStore GetObjectStore()
        {
                return objectStore;
        }

        public override void Draw(PdfWriter writer)
        {
                writer.WriteBeginObject();
                writer.WriteDictionaryOpen();
                if (hasType)
                {
                        writer.WriteName(PdfObjectBase.TypeKey);
                        writer.WriteName(beadTypeName);
                }
                // Draw writes the next bead, rectangle and previous bead without checks, so all
                // three must have been found by the constructor.
                writer.WriteName(78);
                nextBead.WriteRaw(writer);
                if (pageReference != null)
                {
                        writer.WriteName(80);
                        pageReference.WriteRaw(writer);
                }
                writer.WriteName(82);
                rectangle.WriteTo(writer);
                if (thread != null)
                {
                        writer.WriteName(84);
                        thread.WriteRaw(writer);
                }
                writer.WriteName(86);
                previousBead.WriteRaw(writer);
                writer.WriteDictionaryClose();
                writer.WriteEndObject();
        }
}
