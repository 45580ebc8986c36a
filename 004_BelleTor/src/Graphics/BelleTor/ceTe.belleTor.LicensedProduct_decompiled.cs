/*
 * Builds PDF output pieces: the outline tree, output intents, the page tree, open and close
 * actions, the structure parent tree, and the base class for laid-out page elements. Outlines and
 * intents collect items and later write them through a PdfWriter. PageCollection splits large page
 * sets into intermediate tree nodes of sixteen pages each. McidValueList grows a sparse array of
 * structure nodes, and ParentTree reads it to write a number-keyed array. DocumentElement carries
 * a license level built from bit flags, and it carries layout hooks that derived elements
 * override.
 */
using App.Pagination;
namespace Graphics.BelleTor
{
    /// <summary>
    /// Keeps top-level or child outlines in insertion order. Each added outline is told its index
    /// and this collection as its parent. Writing, numbering, counting and applying are passed on
    /// to every item in that order.
    /// </summary>
    internal class OutlineCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Set by the Outline attach path and by both OutlineEntry Add overloads. AddOutlineTree
        /// does not set it, because its attach goes through the TitledAnnotation overload.
        /// </summary>
        private bool licenseRequired;

        /// <summary>
        /// Holds whatever nextNumber was when AssignObjectNumbers last ran. It stays 0 until then.
        /// </summary>
        private int objectNumber;

        private System.Collections.ArrayList outlines = new System.Collections.ArrayList();

        internal OutlineCollection()
        {
        }

        public int Count
        {
            get
            {
                return outlines.Count;
            }
        }

        public Outline this[int index]
        {
            get
            {
                return (Outline)outlines[index];
            }
        }

        public Outline Add(string text)
        {
            return Add(text, null);
        }

        /// <summary>
        /// A null action is allowed and is passed straight to the Outline constructor. The new
        /// outline gets index Count before it is appended.
        /// </summary>
        public Outline Add(string text, PdfObject action)
        {
            Outline outline = new Outline(text, action);
            Attach(outline);
            return outline;
        }

        public Outline Add(Core.BelleTor.Merger.OutlineEntry outline)
        {
            return Add(outline, true);
        }

        /// <summary>
        /// Wraps the entry's underlying OutlineItem in a TitledAnnotation and attaches it here.
        /// With addChildOutline set and a first child present, it recurses through the entry's
        /// ChildOutlines list, which in turn calls this overload with true for each child.
        /// </summary>
        public Outline Add(Core.BelleTor.Merger.OutlineEntry outline, bool addChildOutline)
        {
            licenseRequired = true;
            PdfMerging.OutlineItem item = outline.OutlineItem;
            ImageCodecs.TitledAnnotation entry = new ImageCodecs.TitledAnnotation(item);
            // The variable is typed TitledAnnotation, so overload resolution picks the Attach that
            // leaves the flag alone. The flag was already set on the line above.
            Attach(entry);
            // The item's First link only decides whether recursion happens. The children
            // themselves come from the entry's ChildOutlines list.
            if (addChildOutline && (item.First != null))
            {
                entry.ChildOutlines.Add(outline.ChildOutlines);
            }

            return entry;
        }

        /// <summary>
        /// Adds each entry with its children in list order. An empty list still marks the
        /// collection as needing a license.
        /// </summary>
        public void Add(Core.BelleTor.Merger.OutlineEntryList outlines)
        {
            licenseRequired = true;
            for (int index = 0; index < outlines.Count; index++)
            {
                Add(outlines[index], true);
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return outlines.GetEnumerator();
        }

        internal bool LicenseRequired
        {
            get
            {
                return licenseRequired;
            }
        }

        internal int ObjectNumber
        {
            get
            {
                return objectNumber;
            }
        }

        internal void WriteItems(Core.BelleTor.IO.PdfWriter writer)
        {
            foreach (object outline in outlines)
            {
                ((Outline)(outline)).Write(writer);
            }
        }

        /// <summary>
        /// Records the current value without advancing it. Only the outlines advance nextNumber,
        /// through the shared ref, so a collection with no outlines consumes no numbers.
        /// </summary>
        internal void AssignObjectNumbers(ref int nextNumber)
        {
            objectNumber = nextNumber;
            foreach (object outline in outlines)
            {
                ((Outline)(outline)).AssignObjectNumbers(ref nextNumber);
            }
        }

        internal void ApplyToGraphics(Linearization.PdfDocumentWriter documentWriter)
        {
            foreach (object outline in outlines)
            {
                ((Outline)(outline)).ApplyToGraphics(documentWriter);
            }
        }

        /// <summary>
        /// Sums each outline's own count. An empty collection returns 0.
        /// </summary>
        internal int CountObjects()
        {
            int total = 0;
            foreach (Outline outline in outlines)
            {
                total += outline.CountObjects();
            }

            return total;
        }

        /// <summary>
        /// Walks one sibling chain at this level and recurses into each First child chain. For A
        /// with child C and next sibling B, it attaches A, puts C under A's ChildOutlines, then
        /// attaches B at index 1.
        /// </summary>
        internal void AddOutlineTree(PdfMerging.OutlineItem item)
        {
            ImageCodecs.TitledAnnotation entry = new ImageCodecs.TitledAnnotation(item);
            Attach(entry);
            if (item.First != null)
            {
                entry.ChildOutlines.AddOutlineTree(item.First);
            }

            PdfMerging.OutlineItem sibling = item.Next;
            ImageCodecs.TitledAnnotation siblingEntry = null;
            while (sibling != null)
            {
                siblingEntry = new ImageCodecs.TitledAnnotation(sibling);
                Attach(siblingEntry);
                if (sibling.First != null)
                {
                    siblingEntry.ChildOutlines.AddOutlineTree(sibling.First);
                }

                sibling = sibling.Next;
            }
        }

        /// <summary>
        /// Passes outlines.Count before the append, so the index handed to SetParent equals the
        /// position the outline will take. Reversing the two calls would shift every index by one.
        /// </summary>
        private void Attach(Outline outline)
        {
            licenseRequired = true;
            outline.SetParent(this, outlines.Count);
            outlines.Add(outline);
        }

        /// <summary>
        /// Same index rule as the other Attach, but the license flag is left unchanged.
        /// </summary>
        private void Attach(ImageCodecs.TitledAnnotation outline)
        {
            outline.SetParent(this, outlines.Count);
            outlines.Add(outline);
        }
    }

    /// <summary>
    /// Collects output intents for the document catalog and tracks whether any added intent is
    /// PDF/A.
    /// </summary>
    internal class OutputIntentCollection
    {
        /// <summary>
        /// Stays null until an intent arrives. Count treats null as 0, and WriteOutputIntents
        /// writes nothing while it is null.
        /// </summary>
        private System.Collections.ArrayList intents;

        private bool pdfAConformance;

        internal OutputIntentCollection()
        {
        }

        /// <summary>
        /// Resolves each array element to a dictionary and wraps it in an IccOutputIntent. Intents
        /// loaded this way do not set pdfAConformance; only Add does.
        /// </summary>
        internal OutputIntentCollection(PdfMerging.PdfArray outputIntents)
        {
            // An empty array leaves the list null, so the collection behaves like one built with
            // the default constructor.
            if (outputIntents.Length > 0)
            {
                intents = new System.Collections.ArrayList();
                for (int index = 0; index < outputIntents.Length; index++)
                {
                    intents.Add(new Units.IccOutputIntent((PdfMerging.PdfDictionary)outputIntents[index].Resolve()));
                }
            }
        }

        public int Count
        {
            get
            {
                if (intents == null)
                {
                    return 0;
                }

                return intents.Count;
            }
        }

        /// <summary>
        /// When intents is null, this indexer throws a NullReferenceException, so check Count
        /// first.
        /// </summary>
        public OutputIntent this[int index]
        {
            get
            {
                return (OutputIntent)intents[index];
            }
        }

        /// <summary>
        /// Setting the PDF/A flag is one-way. Later non-PDF/A intents never clear it.
        /// </summary>
        public void Add(OutputIntent outputIntent)
        {
            if (outputIntent.Version == PdfConformance.PDF_A)
            {
                pdfAConformance = true;
            }

            if (intents == null)
            {
                intents = new System.Collections.ArrayList();
            }

            intents.Add(outputIntent);
        }

        /// <summary>
        /// Writes a name key followed by an array holding each intent's Write output, in insertion
        /// order.
        /// </summary>
        internal void WriteOutputIntents(Core.BelleTor.IO.PdfWriter writer)
        {
            if (intents == null)
            {
                return;
            }

            writer.WriteName(outputIntentsName);
            writer.WriteArrayOpen();
            for (int index = 0; index < intents.Count; index++)
            {
                this[index].Write(writer);
            }

            writer.WriteArrayClose();
        }

        /// <summary>
        /// Returns 3 once a PDF/A intent has been added through Add, and 0 otherwise.
        /// </summary>
        internal int RequiredLicense
        {
            get
            {
                if (pdfAConformance)
                {
                    return 3;
                }

                return 0;
            }
        }

        /// <summary>
        /// Raw name bytes written as the key in front of the intents array.
        /// </summary>
        private static byte[] outputIntentsName = new byte[] {
            79,
            117,
            116,
            112,
            117,
            116,
            73,
            110,
            116,
            101,
            110,
            116,
            115
        };
    }

    [System.Serializable]
    internal abstract partial class DocumentElement : System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// The only field saved by serialization. All other fields come back at their initializer
        /// values after deserialization.
        /// </summary>
        private string id;

        private bool ignoreMargins;

        private bool newPage;

        private float? autoLayoutTopPadding;

        public abstract void Draw(Core.BelleTor.IO.ContentWriter writer);

        /// <summary>
        /// Starts at 1. ResetLicenseLevel sets it to 0, SetFullLicenseLevel sets it to 33, and
        /// AddLicenseLevel combines bits into it.
        /// </summary>
        private int requiredLicenseLevel = 1;

        private global::BelleTor.Forms.OutputMode outputBase = global::BelleTor.Forms.OutputMode.Inherit;

        private global::BelleTor.PageElements.RelativeAnchor relativeTo = global::BelleTor.PageElements.RelativeAnchor.TopLeft;

        protected DocumentElement()
        {
        }

        /// <summary>
        /// Field initializers still run for this constructor, so a deserialized element has level
        /// 1, TopLeft anchoring and Inherit output mode.
        /// </summary>
        protected DocumentElement(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            id = info.GetString("id");
        }

        public string ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal int RequiredLicenseLevel
        {
            get
            {
                return requiredLicenseLevel;
            }
        }

        public global::BelleTor.PageElements.RelativeAnchor RelativeTo
        {
            get
            {
                return relativeTo;
            }

            set
            {
                relativeTo = value;
            }
        }

        public bool IgnoreMargins
        {
            get
            {
                return ignoreMargins;
            }

            set
            {
                ignoreMargins = value;
            }
        }

        /// <summary>
        /// The base returns the smallest Length2 value. Elements with a real position override it.
        /// </summary>
        internal virtual Units.Length2 Top
        {
            get
            {
                return Units.Length2.MinValue;
            }
        }

        internal virtual App.Tables.ModeKind GetElementType()
        {
            return App.Tables.ModeKind.Other;
        }

        /// <summary>
        /// The base returns the largest Length2 value, the counterpart of Top.
        /// </summary>
        internal virtual Units.Length2 Bottom
        {
            get
            {
                return Units.Length2.MaxValue;
            }
        }

        internal virtual bool Splittable
        {
            get
            {
                return false;
            }
        }

        internal virtual bool HasSubReport
        {
            get
            {
                return false;
            }
        }

        internal virtual bool HasRelation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The base returns short.MinValue.
        /// </summary>
        internal virtual short RelationshipId
        {
            get
            {
                return -32768;
            }
        }

        internal virtual byte PageElementType
        {
            get
            {
                return 0;
            }
        }

        internal virtual bool IsTaggableElement
        {
            get
            {
                return false;
            }
        }

        internal global::BelleTor.Forms.OutputMode OutputBase
        {
            get
            {
                return outputBase;
            }

            set
            {
                outputBase = value;
            }
        }

        internal void ResetLicenseLevel()
        {
            requiredLicenseLevel = 0;
        }

        /// <summary>
        /// Replaces any earlier bits instead of combining with them.
        /// </summary>
        internal void SetFullLicenseLevel()
        {
            requiredLicenseLevel = 33;
        }

        /// <summary>
        /// Bitwise OR, so adding a level twice has no further effect. From the default 1, adding 2
        /// gives 3, and adding 1 again leaves 3.
        /// </summary>
        internal void AddLicenseLevel(int level)
        {
            requiredLicenseLevel |= level;
        }

        internal virtual void ApplyTop(Units.Length2 top)
        {
        }

        internal virtual void ApplyBottom(Units.Length2 bottom)
        {
        }

        internal virtual void ApplyState(App.Tables.DrawContext context)
        {
        }

        internal virtual void ApplyFormatting(App.Pagination.LayoutContext context)
        {
        }

        internal virtual DocumentElement CreateSplit(Units.Length2 height)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The base ignores the height and returns the defer value from LayoutPartBuilder.
        /// </summary>
        internal virtual Units.Length2 AdjustHeight(Units.Length2 height)
        {
            return LayoutPartBuilder.SplitActionDefer;
        }

        internal virtual void WriteTagging(ReportRendering.RecordBase record)
        {
        }

        internal virtual void LayoutElement(global::BelleTor.LayoutEngine.LayoutContext context, bool first, bool last)
        {
        }

        internal virtual DocumentElement Clone()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Stores only the id, under the same key the deserialization constructor reads.
        /// </summary>
        [System.Security.SecurityCritical]
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("id", id);
        }

        /// <summary>
        /// The base reports no remaining height whatever height is passed in.
        /// </summary>
        internal virtual float GetRemainingHeight(float height)
        {
            return 0;
        }

        internal virtual void SetRemainingHeight(float height)
        {
        }

        internal bool NewPage
        {
            get
            {
                return newPage;
            }

            set
            {
                newPage = value;
            }
        }

        internal float? AutoLayoutTopPadding
        {
            get
            {
                return autoLayoutTopPadding;
            }

            set
            {
                autoLayoutTopPadding = value;
            }
        }
    }

    /// <summary>
    /// Describes where a page comes from: either bare dimensions, or an existing page from a merge
    /// source plus that page's dimensions.
    /// </summary>
    internal class PageSource
    {
        private PageDimensions pageDimensions;

        private Core.BelleTor.Merger.ConditionalPdfPage inputPage;

        public PageSource(PageSize size, PageOrientation orientation)
        {
            pageDimensions = new PageDimensions(size, orientation);
        }

        public PageSource(float width, float height)
        {
            pageDimensions = new PageDimensions(width, height);
        }

        public PageSource(Core.BelleTor.Merger.ConditionalPdfPage inputPage)
        {
            this.inputPage = inputPage;
            // The dimensions come from the input page itself, so both fields describe the same
            // page.
            pageDimensions = inputPage.GetDimensions();
        }

        /// <summary>
        /// Opens a MergeDocument on the path and takes the page with the given number. Any failure
        /// to open or find the page comes from those calls.
        /// </summary>
        public PageSource(string filePath, int pageNumber)
        {
            inputPage = new Core.BelleTor.Merger.MergeDocument(filePath).GetPage(pageNumber);
            pageDimensions = inputPage.GetDimensions();
        }

        internal PageDimensions PageDimensions
        {
            get
            {
                return pageDimensions;
            }
        }

        internal Core.BelleTor.Merger.ConditionalPdfPage InputPage
        {
            get
            {
                return inputPage;
            }
        }
    }

    /// <summary>
    /// Ordered list of pages that also writes the page tree. With more than sixteen pages it writes
    /// a root node plus intermediate nodes.
    /// </summary>
    internal class PageCollection : System.Collections.IEnumerable
    {
        private bool appendedPages;

        private System.Collections.ArrayList pages = new System.Collections.ArrayList();

        public PageCollection()
        {
        }

        public PdfPage this[int index]
        {
            get
            {
                return (PdfPage)pages[index];
            }
        }

        public int Count
        {
            get
            {
                return pages.Count;
            }
        }

        /// <summary>
        /// Returns the index the page received, which is the count before the add.
        /// </summary>
        public int Add(PdfPage page)
        {
            return pages.Add(page);
        }

        /// <summary>
        /// Appends every source page in order and returns the index of the first one. It returns -1
        /// when the source is empty. With 3 existing pages and 2 appended, it returns 3.
        /// </summary>
        internal int AppendPages(PageCollection source)
        {
            int firstIndex = -1;
            bool isFirst = true;
            foreach (PdfPage page in source)
            {
                if (isFirst)
                {
                    firstIndex = pages.Add(page);
                    isFirst = false;
                }
                else
                {
                    pages.Add(page);
                }
            }

            return firstIndex;
        }

        public void Insert(int index, PdfPage page)
        {
            pages.Insert(index, page);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        internal bool IsAppendedPages
        {
            get
            {
                return appendedPages;
            }
        }

        /// <summary>
        /// Sixteen pages or fewer need one node. Otherwise it counts one root plus one node per
        /// sixteen pages, rounded up. For 40 pages, 2 + 39 / 16 = 4: the root and three
        /// intermediate nodes.
        /// </summary>
        internal int GetPageTreeNodeCount()
        {
            if (pages.Count <= 16)
            {
                return 1;
            }
            else
            {
                return (2 + (pages.Count - 1) / 16);
            }
        }

        /// <summary>
        /// firstPage to lastPage are page object numbers written as references. The Count entries
        /// use pages.Count, so the range is expected to cover the same number of pages.
        /// </summary>
        internal void WritePageTree(Core.BelleTor.IO.PdfWriter writer, int firstPage, int lastPage)
        {
            int step = 1;
            int rootNumber;
            int firstKid;
            int lastKid;
            int pageNumber;
            if (pages.Count > 16)
            {
                writer.WriteBeginObject();
                writer.WriteDictionaryOpen();
                writer.WriteName(typeName);
                writer.WriteName(pagesName);
                writer.WriteName(kidsName);
                writer.WriteArrayOpen();
                // The writer's current number, read while the root is open, is used as the root's
                // own number. Its kids are expected to take the following consecutive numbers, in
                // the same order they are written below.
                rootNumber = writer.GetObjectNumber();
                firstKid = rootNumber + 1;
                // One kid per sixteen pages, rounded up. For 40 pages, lastKid = firstKid + 2,
                // which gives three kids.
                lastKid = firstKid + (pages.Count - 1) / 16;
                for (int kid = firstKid; kid <= lastKid; kid++)
                {
                    writer.WriteReference(kid);
                }

                writer.WriteArrayClose();
                writer.WriteName(countName);
                writer.WriteNumber(pages.Count);
                writer.WriteDictionaryClose();
                writer.WriteEndObject();
                int kidCount = 0;
                pageNumber = firstPage;
                // Each pass writes one intermediate node that points back to the root and takes
                // the next run of page references.
                while (pageNumber <= lastPage)
                {
                    kidCount = 0;
                    writer.WriteBeginObject();
                    writer.WriteDictionaryOpen();
                    writer.WriteName(typeName);
                    writer.WriteName(pagesName);
                    writer.WriteName(parentName);
                    writer.WriteReference(rootNumber);
                    writer.WriteName(kidsName);
                    writer.WriteArrayOpen();
                    while (kidCount < pages.Count)
                    {
                        writer.WriteReference(pageNumber);
                        pageNumber += step;
                        kidCount++;
                        // A node closes after sixteen references or when the range runs out. For
                        // 40 pages the nodes hold 16, 16 and 8 pages.
                        if (((kidCount % 16) == 0) || (pageNumber > lastPage))
                        {
                            break;
                        }
                    }

                    writer.WriteArrayClose();
                    writer.WriteName(countName);
                    writer.WriteNumber(kidCount);
                    writer.WriteDictionaryClose();
                    writer.WriteEndObject();
                }

                return;
            }

            // With sixteen pages or fewer, a single node lists every page directly and has no
            // parent entry.
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(typeName);
            writer.WriteName(pagesName);
            writer.WriteName(kidsName);
            writer.WriteArrayOpen();
            for (int page = firstPage; page <= lastPage; page++)
            {
                writer.WriteReference(page);
            }

            writer.WriteArrayClose();
            writer.WriteName(countName);
            writer.WriteNumber(pages.Count);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Raw name bytes used as keys and values in the page tree dictionaries.
        /// </summary>
        private static byte[] typeName = new byte[] {
            84,
            121,
            112,
            101
        };

        private static byte[] pagesName = new byte[] {
            80,
            97,
            103,
            101,
            115
        };

        private static byte[] kidsName = new byte[] {
            75,
            105,
            100,
            115
        };

        private static byte[] parentName = new byte[] {
            80,
            97,
            114,
            101,
            110,
            116
        };

        private static byte[] countName = new byte[] {
            67,
            111,
            117,
            110,
            116
        };
    }
}

namespace Units
{
    /// <summary>
    /// Sparse array of structure nodes indexed by marked-content id. Slots that were never set stay
    /// null.
    /// </summary>
    internal class McidValueList
    {
        private StructureTree.StructureNode[] nodes;

        /// <summary>
        /// Counts SetValue calls, including ones that overwrite a slot. It only decides when to
        /// double the array.
        /// </summary>
        private int count;

        internal McidValueList()
        {
            nodes = new StructureTree.StructureNode[1];
        }

        internal McidValueList(int capacity)
        {
            nodes = new StructureTree.StructureNode[capacity];
        }

        /// <summary>
        /// Doubles the array when the call count reaches its length, then grows it to index + 1 if
        /// still too small. From the default capacity of 1, setting index 0 and then index 5
        /// doubles to 2, grows to 6, and leaves slots 1 to 4 null.
        /// </summary>
        internal void SetValue(StructureTree.StructureNode node, int index)
        {
            if (count == nodes.Length)
            {
                StructureTree.StructureNode[] doubled = new StructureTree.StructureNode[nodes.Length * 2];
                nodes.CopyTo(doubled, 0);
                nodes = doubled;
            }

            // An index already inside the array overwrites that slot without resizing.
            if (nodes.Length > index)
            {
                nodes[index] = node;
            }
            else
            {
                StructureTree.StructureNode[] grown = new StructureTree.StructureNode[index + 1];
                nodes.CopyTo(grown, 0);
                nodes = grown;
                nodes[index] = node;
            }

            count++;
        }

        internal StructureTree.StructureNode this[int index]
        {
            get
            {
                return nodes[index];
            }
        }

        /// <summary>
        /// Array capacity, not the number of values set, so callers iterating up to Length must
        /// skip null slots.
        /// </summary>
        internal int Length
        {
            get
            {
                return nodes.Length;
            }
        }
    }
}

namespace Graphics.BelleTor
{
    /// <summary>
    /// Holds optional open and close actions and writes them as one nested dictionary.
    /// </summary>
    internal class AdditionalActions
    {
        private PdfAction open;

        private PdfAction close;

        public PdfAction Open
        {
            get
            {
                return open;
            }

            set
            {
                open = value;
            }
        }

        public PdfAction Close
        {
            get
            {
                return close;
            }

            set
            {
                close = value;
            }
        }

        /// <summary>
        /// Writes nothing when both actions are null. Otherwise it opens the dictionary once,
        /// writes the open entry before the close entry, and closes the dictionary once.
        /// </summary>
        internal void WriteAdditionalActions(Core.BelleTor.IO.PdfWriter writer)
        {
            if (open != null)
            {
                writer.WriteName(additionalActionsName);
                writer.WriteDictionaryOpen();
                writer.WriteName(openName);
                open.Draw(writer);
                // With no close action, the dictionary ends right after the open entry.
                if (close == null)
                {
                    writer.WriteDictionaryClose();
                }
            }

            if (close != null)
            {
                // The dictionary was not opened above, so it is opened here before the close
                // entry.
                if (open == null)
                {
                    writer.WriteName(additionalActionsName);
                    writer.WriteDictionaryOpen();
                }

                writer.WriteName(closeName);
                close.Draw(writer);
                writer.WriteDictionaryClose();
            }
        }

        public AdditionalActions()
        {
        }

        /// <summary>
        /// Single-byte and two-byte name keys used for the entries and for the outer key.
        /// </summary>
        private static byte[] closeName = new byte[] {
            67
        };

        private static byte[] openName = new byte[] {
            79
        };

        private static byte[] additionalActionsName = new byte[] {
            65,
            65
        };
    }
}

namespace Units
{
    /// <summary>
    /// Writes a dictionary whose array pairs each marked-content id with the structure elements
    /// from the tree's McidValueList.
    /// </summary>
    internal class ParentTree : Graphics.BelleTor.PdfObjectBase
    {
        private StructureTree structureTree;

        internal ParentTree(StructureTree structureTree)
        {
            this.structureTree = structureTree;
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            McidValueList values;
            int elementCount;
            int objectNumber;
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(numsName);
            writer.WriteArrayOpen();
            // Iterates over the list's full capacity, so the null check below skips slots that
            // were never set.
            values = structureTree.PageMcidValueList;
            for (int mcid = 0; mcid < values.Length; mcid++)
            {
                // An id is written only when its node exists and lists at least one structure
                // element.
                if (values[mcid] != null)
                {
                    elementCount = values[mcid].StructureElementList.Count;
                    if (elementCount != 0)
                    {
                        writer.WriteNumber(mcid);
                        // When the node is flagged as an object reference, only element 0 is
                        // referenced, with no array. Elements that are null or numbered -1 produce
                        // no reference.
                        if (values[mcid].IsObjectReferencePresent)
                        {
                            if (structureTree.GetStructureElement(mcid, 0) != null)
                            {
                                objectNumber = structureTree.GetStructureElement(mcid, 0).ObjectNumber;
                                if (objectNumber != -1)
                                {
                                    writer.WriteReferenceShallow(objectNumber);
                                }
                            }
                        }
                        else
                        {
                            // Otherwise every element with an assigned object number goes into an
                            // inner array, in list order.
                            writer.WriteArrayOpen();
                            for (int element = 0; element < elementCount; element++)
                            {
                                if (structureTree.GetStructureElement(mcid, element) != null)
                                {
                                    objectNumber = structureTree.GetStructureElement(mcid, element).ObjectNumber;
                                    if (objectNumber != -1)
                                    {
                                        writer.WriteReferenceShallow(objectNumber);
                                    }
                                }
                            }

                            writer.WriteArrayClose();
                        }
                    }
                }
            }

            writer.WriteArrayClose();
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        private static byte[] numsName = new byte[] {
            78,
            117,
            109,
            115
        };
    }

    internal struct Point2D
    {
        internal float X;

        internal float Y;

        internal Point2D(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// Shared raw byte names for stream and cross-reference dictionary keys, used by writers that
    /// emit those keys directly.
    /// </summary>
    internal class PdfKeys
    {
        public PdfKeys()
        {
        }

        internal static readonly byte[] columnsKey = new byte[] {
            67,
            111,
            108,
            117,
            109,
            110,
            115
        };

        internal static readonly byte[] decodeParmsKey = new byte[] {
            68,
            101,
            99,
            111,
            100,
            101,
            80,
            97,
            114,
            109,
            115
        };

        internal static readonly byte[] encryptKey = new byte[] {
            69,
            110,
            99,
            114,
            121,
            112,
            116
        };

        internal static readonly byte[] filterKey = new byte[] {
            70,
            105,
            108,
            116,
            101,
            114
        };

        internal static readonly byte[] flateDecodeKey = new byte[] {
            70,
            108,
            97,
            116,
            101,
            68,
            101,
            99,
            111,
            100,
            101
        };

        internal static readonly byte[] idKey = new byte[] {
            73,
            68
        };

        internal static readonly byte[] indexKey = new byte[] {
            73,
            110,
            100,
            101,
            120
        };

        internal static readonly byte[] infoKey = new byte[] {
            73,
            110,
            102,
            111
        };

        internal static readonly byte[] lengthKey = new byte[] {
            76,
            101,
            110,
            103,
            116,
            104
        };

        internal static readonly byte[] predictorKey = new byte[] {
            80,
            114,
            101,
            100,
            105,
            99,
            116,
            111,
            114
        };

        internal static readonly byte[] prevKey = new byte[] {
            80,
            114,
            101,
            118
        };

        internal static readonly byte[] rootKey = new byte[] {
            82,
            111,
            111,
            116
        };

        internal static readonly byte[] sizeKey = new byte[] {
            83,
            105,
            122,
            101
        };

        internal static readonly byte[] typeKey = new byte[] {
            84,
            121,
            112,
            101
        };

        internal static readonly byte[] xrefKey = new byte[] {
            88,
            82,
            101,
            102
        };
    }

    /// <summary>
    /// Axis-aligned box given by minimum and maximum corners.
    /// </summary>
    internal struct BoundingBox2
    {
        internal float minX;

        internal float minY;

        internal float maxX;

        internal float maxY;

        internal BoundingBox2(float minX, float minY, float maxX, float maxY)
        {
            this.minX = minX;
            this.minY = minY;
            this.maxX = maxX;
            this.maxY = maxY;
        }

        /// <summary>
        /// Starts from the first point and widens each bound by comparing the other three. For
        /// (0,0), (2,1), (1,3) and (-1,2), the result is minX -1, minY 0, maxX 2 and maxY 3.
        /// </summary>
        internal static BoundingBox2 FromPoints(Point2D first, Point2D second, Point2D third, Point2D fourth)
        {
            float maxY;
            float minY;
            float maxX;
            float minX;
            minX = first.X;
            maxX = minX;
            minY = first.Y;
            maxY = minY;
            if (second.X < minX)
            {
                minX = second.X;
            }

            if (second.X > maxX)
            {
                maxX = second.X;
            }

            if (second.Y < minY)
            {
                minY = second.Y;
            }

            if (second.Y > maxY)
            {
                maxY = second.Y;
            }

            if (third.X < minX)
            {
                minX = third.X;
            }

            if (third.X > maxX)
            {
                maxX = third.X;
            }

            if (third.Y < minY)
            {
                minY = third.Y;
            }

            if (third.Y > maxY)
            {
                maxY = third.Y;
            }

            if (fourth.X < minX)
            {
                minX = fourth.X;
            }

            if (fourth.X > maxX)
            {
                maxX = fourth.X;
            }

            if (fourth.Y < minY)
            {
                minY = fourth.Y;
            }

            if (fourth.Y > maxY)
            {
                maxY = fourth.Y;
            }

            return new BoundingBox2(minX, minY, maxX, maxY);
        }
    }
}
