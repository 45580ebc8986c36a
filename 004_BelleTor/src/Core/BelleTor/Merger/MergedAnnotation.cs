/*
 * Wraps one annotation dictionary read from a source page so it can be written into a merged
 * output document. The constructor walks the dictionary once, keeping selected values and clearing
 * the Include flag on entries that WriteAnnotation writes itself: the page entry, the structure
 * parent and an array destination. ParseAnnotation creates an AnnotationWrapper.
 * StructureAnnotationBuilder.AddReference may attach a structure element through
 * RelatedStructureElement. WriteAnnotation registers that element with the output structure tree
 * before writing the dictionary, and it reads the wrapper whenever the output has a structure
 * tree.
 */
using System.Collections;
using Core.BelleTor.IO;
using ceTe.BelleTor.Merger.Parser;
using Graphics.BelleTor;
using BelleTor.Forms;
using ImageCodecs;
using PdfMerging;

namespace Core.BelleTor.Merger;

internal class MergedAnnotation : IAnnotationInfo
{ 
        /// <summary>
        /// Owning list and this annotation's position in it; WriteAnnotation publishes both on the
        /// writer, and WriteObjectReference measures from annotationIndex.
        /// </summary>
        private PageAnnotations annotationList;

        private int annotationIndex;

        private PdfDictionary annotationDictionary;

        /// <summary>
        /// Set when the source held the page entry; that entry is left out of the copy and
        /// WriteAnnotation writes a reference to page.PageObjectNumber in its place.
        /// </summary>
        private bool hasPageReference;
        private bool hasStructParent;

        /// <summary>
        /// Stays -1 until the constructor finds the structure parent entry; AddReference copies
        /// this value into slot 0 of the linked element's StructParentNumber.
        /// </summary>
        private int structParentNumber = -1;

        private ConditionalPdfPage page;

        /// <summary>
        /// Created only by ParseAnnotation and null until one of its overloads builds it.
        /// </summary>
        private AnnotationWrapper annotationWrapper;

        /// <summary>
        /// Presence flags only; these entries keep their Include flag and stay in the copy.
        /// </summary>
        private bool hasParent;
        private bool isFormField;

        private bool hasAttachmentFile;

        /// <summary>
        /// Set by StructureAnnotationBuilder.AddReference when a structure element claims this
        /// annotation; once non-null, no other element claims it there.
        /// </summary>
        private ImageCodecs.StructureElement relatedStructureElement;

        /// <summary>
        /// Stays -1 until SetOriginalObjectNumber runs; AddReference finds annotations by comparing
        /// this number with an object reference's number.
        /// </summary>
        private int originalObjectNumber = -1;
        private string annotationName;

        private string modifiedDate;

        private string contents;

        /// <summary>
        /// Raw flag integer; each flag property below tests one bit of it, and it stays 0 when the
        /// entry is absent, making them all false.
        /// </summary>
        private int flags;

        private string subtype;

        private PdfObject2 fileSpecObject;

        /// <summary>
        /// Resolved destination, kept only when it is an array; otherwise null, and the source
        /// entry stays in the copy.
        /// </summary>
        private PdfObject2 annotationArray;

        int IAnnotationInfo.OriginalObjectNumber => originalObjectNumber;

        /// <summary>
        /// This class always reports itself as neither a widget nor a note annotation.
        /// </summary>
        bool IAnnotationInfo.IsWidgetAnnotation => false;

        bool IAnnotationInfo.IsNoteAnnotation => false;

        internal MergedAnnotation(PageAnnotations list, int index, PdfDictionary dictionary, ConditionalPdfPage pdfPage)
        {
                annotationList = list;
                annotationIndex = index;
                annotationDictionary = dictionary;
                page = pdfPage;
                // Single pass over the entry chain; keys are matched by object number, and
                // unmatched entries keep their Include flag as it was.
                for (EntryNode entry = dictionary.Head; entry != null; entry = entry.Next)
                {
                        switch (entry.Key.GetObjectNumber())
                        {
                        case 16:
                                hasPageReference = true;
                                // Cleared so the copy leaves this key out; WriteAnnotation writes
                                // a reference to the output page instead.
                                entry.Include = false;
                                break;
                        case 663829106:
                                hasStructParent = true;
                                // Read straight from the entry value without Resolve, unlike the
                                // string and flag entries below.
                                structParentNumber = ((NumberObjectBase)entry.Value).GetIntValue();
                                entry.Include = false;
                                break;
                        case 277293402:
                                hasParent = true;
                                break;
                        case 404:
                                isFormField = true;
                                break;
                        case 403:
                                // The file specification value is kept unresolved and exposed
                                // through FSObject.
                                fileSpecObject = entry.Value;
                                hasAttachmentFile = true;
                                break;
                        case 909:
                                // String entries are resolved first, so an indirect string yields
                                // its target's text.
                                annotationName = ((StringObjectBase)entry.Value.Resolve()).GetText();
                                break;
                        case 13:
                                modifiedDate = ((StringObjectBase)entry.Value.Resolve()).GetText();
                                break;
                        case 62652438:
                                contents = ((StringObjectBase)entry.Value.Resolve()).GetText();
                                break;
                        case 6:
                                flags = ((NumberObjectBase)entry.Value.Resolve()).GetIntValue();
                                break;
                        case 332800284:
                                subtype = ((NameObjectBase)entry.Value.Resolve()).GetName();
                                break;
                        case 1203444:
                                annotationArray = entry.Value.Resolve();
                                // Only an array destination is rewritten. For any other kind the
                                // entry stays in the copy, and the field is reset to null so
                                // WriteAnnotation writes no destination of its own.
                                if (annotationArray.PdfObjectType == PdfObjectKind.Array)
                                {
                                        entry.Include = false;
                                }
                                else
                                {
                                        annotationArray = null;
                                }
                                break;
                        }
                }
        }

        /// <summary>
        /// Records the object number the annotation had in its source document; AddReference
        /// compares it with the number of an OBJR object reference to find this annotation.
        /// </summary>
        internal void SetOriginalObjectNumber(int actionuid)
        {
                originalObjectNumber = actionuid;
        }

        internal ImageCodecs.StructureElement RelatedStructureElement
        {
                get
                {
                        return relatedStructureElement;
                }
                set
                {
                        relatedStructureElement = value;
                }
        }

        internal int StructParentNumber => structParentNumber;

        internal bool AnnotationFormField => isFormField;

        internal bool AttachmentFilePresent => hasAttachmentFile;

        PdfObjectBase IAnnotationInfo.ParseAnnotation(PdfResources annotationActionProcessor, FieldCollection formFields, bool toBeAddedInStructTree, bool copyMCIDChecked, int numberOfStructElementForThisAnnot, bool copyStructElementForThisAnnot)
        {
                // The wrapper is built only when copyMCIDChecked is set; otherwise the call
                // returns the wrapper an earlier call left, which is null if none did. The
                // structure parent is marked as required only when the source had one and the
                // caller asks to copy its element.
                if (copyMCIDChecked)
                {
                        annotationWrapper = new AnnotationWrapper(this);
                        if (hasStructParent && copyStructElementForThisAnnot)
                        {
                                annotationWrapper.SetStructParentRequired(true);
                        }
                }
                return annotationWrapper;
        }

        PdfObjectBase IAnnotationInfo.ParseAnnotation(bool toBeAddedInStructTree, int numberOfStructElementForThisAnnot, bool copyStructElementForThisAnnot)
        {
                // This overload builds a wrapper only for Link annotations that go into the
                // structure tree, with the same structure-parent rule as the other overload.
                if (toBeAddedInStructTree)
                {
                        if (subtype.Equals("Link"))
                        {
                                annotationWrapper = new AnnotationWrapper(this);
                                if (hasStructParent && copyStructElementForThisAnnot)
                                {
                                        annotationWrapper.SetStructParentRequired(true);
                                }
                        }
                }
                return annotationWrapper;
        }

        public string Contents => contents;

        public string Name => annotationName;

        public string ModifiedDate => modifiedDate;

        /// <summary>
        /// Each flag property masks one bit of flags; for example flags = 6 makes Hidden and
        /// Printable true and every other one false.
        /// </summary>
        public bool Invisible => (flags & 1) == 1;

        public bool Hidden => (flags & 2) == 2;

        public bool Printable => (flags & 4) == 4;

        public bool NoZoom => (flags & 8) == 8;

        public bool NoRotate => (flags & 0x10) == 16;

        public bool NoView => (flags & 0x20) == 32;

        public bool ReadOnly => (flags & 0x40) == 64;

        public bool Locked => (flags & 0x80) == 128;

        public bool ToggleNoView => (flags & 0x100) == 256;

        public bool LockedContents => (flags & 0x200) == 512;

        internal void WriteAnnotation(PdfWriter writer)
        {
                // The structure element is linked and added to the output tree before any bytes
                // are written. This happens only when the source had a structure parent entry and
                // AddReference attached an element.
                if (relatedStructureElement != null && writer.Document.StructureTreeRoot != null && hasStructParent)
                {
                        annotationWrapper.StructureElement = relatedStructureElement;
                        relatedStructureElement.OnEvent(annotationWrapper, page.PageIndex);
                        writer.Document.StructureTreeRoot.AddElement(relatedStructureElement);
                }
                writer.WriteDictionaryOpen();
                // The list and index are exposed while the copied entries are written, which is
                // what WriteObjectReference measures against; afterwards only the list is cleared,
                // and CurrentAnnotationIndex keeps its value.
                writer.CurrentAnnotationList = annotationList;
                writer.CurrentAnnotationIndex = annotationIndex;
                annotationDictionary.WriteEntries(writer);
                writer.CurrentAnnotationList = null;
                // Entries held by the MergedAnnotation2 subclass are written after the copied
                // entries, each only when set.
                if (this is MergedAnnotation2 && ((MergedAnnotation2)this).Author != null)
                {
                        writer.WriteName(84);
                        writer.WriteText(((MergedAnnotation2)this).Author);
                }
                if (this is MergedAnnotation2 && ((MergedAnnotation2)this).Name != null)
                {
                        writer.WriteName(EncryptionDictionaryFilter.nameKey);
                        writer.WriteName(((MergedAnnotation2)this).Name);
                }
                // Stands in for the page entry removed in the constructor, pointing at the object
                // number of the page given to the constructor.
                if (hasPageReference)
                {
                        writer.WriteName(80);
                        writer.WriteReferenceShallow(page.PageObjectNumber);
                }
                // The structure parent is written only when the wrapper carries a number other
                // than -1 and has an element.
                if (writer.Document.StructureTreeRoot != null && annotationWrapper.StructParent != -1 && annotationWrapper.StructureElement != null)
                {
                        annotationWrapper.StructureElement.WriteStructParent(writer, annotationWrapper.StructParent);
                }
                if (annotationArray != null)
                {
                        PdfArray array = (PdfArray)annotationArray;
                        writer.WriteName("Dest");
                        writer.WriteArrayOpen();
                        ObjectStore objectStore = null;
                        // When the first element is an indirect reference whose target is stored
                        // as an object stream entry, null is written in its place; the remaining
                        // elements are copied as they are.
                        if (array[0].PdfObjectType == PdfObjectKind.IndirectReference)
                        {
                                objectStore = ((IndirectReference)array[0]).IndirectObject;
                        }
                        if (objectStore != null && objectStore.Reference is ObjectStreamEntry)
                        {
                                writer.WriteNull();
                        }
                        else
                        {
                                array[0].WriteTo(writer);
                        }
                        for (int i = 1; i < array.Length; i++)
                        {
                                array[i].WriteTo(writer);
                        }
                        writer.WriteArrayClose();
                }
                writer.WriteDictionaryClose();
        }

        internal void WriteObjectReference(PdfWriter writer)
        {
                // Passes the distance between this annotation's index and the index of the
                // annotation being written; index 5 while annotation 3 is being written passes 2.
                writer.WriteReferenceShallow(writer.GetObjectNumber(annotationIndex - writer.CurrentAnnotationIndex));
        }

        internal void WriteMappedReference(PdfWriter writer)
        {
                // Linear scan of the writer's resource map for the key equal to the wrapper's Uid.
                // The first match writes a reference to the mapped number, and no match writes
                // null. A wrapper from ParseAnnotation must exist first.
                IEnumerator enumerator = writer.Resources.ResourceList.GetEnumerator();
                while (enumerator.MoveNext())
                {
                        if ((long)((DictionaryEntry)enumerator.Current).Key == annotationWrapper.Uid)
                        {
                                int num = (int)((DictionaryEntry)enumerator.Current).Value;
                                writer.WriteReferenceShallow(num);
                                return;
                        }
                }
                writer.WriteNull();
        }

        internal PdfDictionary Dictionary => annotationDictionary;

        internal bool HasParent => hasParent;

        bool IAnnotationInfo.Is3DAnnotation
        {
                get
                {
                        // An exact, case-sensitive comparison; a subtype that was never read gives
                        // false.
                        if (subtype == "3D")
                        {
                                return true;
                        }
                        return false;
                }
        }

        internal PdfObject2 FSObject => fileSpecObject;
}
