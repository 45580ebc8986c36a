/*
 * Every public constructor feeds a data source (a file, bytes or a stream) into the private
 * constructor. That constructor links the source back to this document, parses the cross-reference
 * data through a handle, and then builds the catalog and the page walker. Outlines and the
 * interactive form are built on first access and cached. A named destination is found by walking
 * the catalog's Dests name tree, and its page reference becomes a 1-based page number. Parse
 * failures that show up as index or cast exceptions are rethrown as MergeException, with the
 * original as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pdf.Parsing;
using PdfMerging;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// An existing PDF opened for reading: its cross-reference table, catalog, pages and
    /// outlines. Small files are read into memory, larger ones in segments from the file.
    /// A file that is not a readable PDF throws MergeException.
    /// </summary>
    internal partial class MergeDocument
    {
        private readonly PdfDataSource manager;
        private readonly CrossReferenceTable indirectObjects;
        private readonly DocumentCatalog catalog;
        private readonly PageTreeWalker pages;
        private readonly string password;
        private OutlineEntryList outlines;
        private ImageCodecs.SecurityHandler security;
        private global::BelleTor.Merger.Forms.AcroForm form;
        /// <summary>
        /// Stays 14 unless SetVersion replaces it.
        /// </summary>
        private int version = 14;

        public MergeDocument(string filePath) : this(filePath, null)
        {
        }

        /// <summary>
        /// Only this path constructor takes a password; the byte-array and stream constructors pass
        /// null.
        /// </summary>
        public MergeDocument(string filePath, string password) : this(PdfDataSource.FromFile(filePath), password)
        {
        }

        public MergeDocument(byte[] pdfData) : this(new InMemoryDataSource(pdfData), null)
        {
        }

        public MergeDocument(Stream stream) : this(PdfDataSource.FromStream(stream), null)
        {
        }

        private MergeDocument(PdfDataSource source, string password)
        {
            this.password = password;
            manager = source;
            manager.PdfDocument = this;
            indirectObjects = new CrossReferenceTable(this);
            ObjectHandle handle = manager.GetHandle();
            try
            {
                handle.Parse();
                // The check runs after parsing, so a file without a catalog is rejected before
                // DocumentCatalog or PageTreeWalker is created.
                if (indirectObjects.Root == null)
                {
                    throw new MergeException("Invalid PDF File. Document catalog not found.");
                }
                catalog = new DocumentCatalog(handle, indirectObjects.Root, this);
                pages = new PageTreeWalker(this);
            }
            catch (IndexOutOfRangeException e)
            {
                // Reading past the end of truncated data shows up as an index error.
                throw new MergeException("Invalid PDF File. Unexpected end of data.", e);
            }
            catch (InvalidCastException e)
            {
                // A cast fails when an object has a different type than the reader expects, for
                // instance a number where a dictionary is needed.
                throw new MergeException("Invalid PDF File. Unexpected object type.", e);
            }
        }

        internal PdfDataSource Manager
        {
            get { return manager; }
        }

        internal CrossReferenceTable IndirectObjects
        {
            get { return indirectObjects; }
        }

        internal DocumentCatalog Catalog
        {
            get { return catalog; }
        }

        public PageTreeWalker Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// The outlines (bookmarks) of the file, top level first; an empty list when it has none.
        /// </summary>
        public OutlineEntryList Outlines
        {
            get
            {
                // The list is built once and then cached. A missing /Outlines entry, or one that
                // does not resolve to a dictionary, hands null to OutlineRoot.
                if (outlines == null)
                {
                    PdfObject2 root = catalog.Outlines == null ? null : catalog.Outlines.Resolve();
                    OutlineRoot outlineRoot = new OutlineRoot(manager.GetHandle(), root as PdfDictionary);
                    outlines = new OutlineEntryList(this, outlineRoot.First);
                }
                return outlines;
            }
        }

        /// <summary>
        /// The page at a 1-based page number.
        /// </summary>
        public ConditionalPdfPage GetPage(int pageNumber)
        {
            // With 10 pages, numbers 1 to 10 are accepted and 10 maps to index 9; 0 and 11 throw.
            if (pageNumber < 1 || pageNumber > pages.Count)
            {
                throw new MergeException("Invalid page number.");
            }
            return pages[pageNumber - 1];
        }

        internal string Password
        {
            get { return password; }
        }

        internal ImageCodecs.SecurityHandler Security
        {
            get { return security; }
            set { security = value; }
        }

        /// <summary>
        /// True when the newest cross-reference section is a table, false for a stream.
        /// </summary>
        internal bool XrefTable { get; set; }

        internal bool InputFromIncremental { get; set; }

        internal bool CheckActionEntry { get; set; }

        internal int Version
        {
            get { return version; }
        }

        internal void SetVersion(int value)
        {
            version = value;
        }

        internal byte[] Data
        {
            get { return manager.Data; }
        }

        internal DocumentCollectionType CollectionType { get; set; }

        /// <summary>
        /// The embedded files listed in the catalog's names dictionary.
        /// </summary>
        internal List<EmbeddedFile> AttachmentFiles { get; } = new List<EmbeddedFile>();

        private static readonly int DestsKey = NameObjectBase.ComputeKey("Dests");
        private static readonly int NamesKey = NameObjectBase.ComputeKey("Names");
        private static readonly int KidsKey = NameObjectBase.ComputeKey("Kids");
        private static readonly int DKey = NameObjectBase.ComputeKey("D");

        /// <summary>
        /// The document's interactive form (the catalog's AcroForm dictionary); null without one.
        /// </summary>
        internal global::BelleTor.Merger.Forms.AcroForm Form
        {
            get
            {
                // The form is cached only once a dictionary is found. When /AcroForm is absent or
                // does not resolve to a dictionary, the field stays null and every later get
                // checks the catalog again.
                if (form == null && catalog.AcroForm != null)
                {
                    PdfDictionary dictionary = catalog.AcroForm.Resolve() as PdfDictionary;
                    if (dictionary != null)
                    {
                        form = new global::BelleTor.Merger.Forms.AcroForm(dictionary);
                    }
                }
                return form;
            }
        }

        /// <summary>
        /// The 1-based page a named destination (the Dests name tree) points at; -1 when the name
        /// is not found or does not point at a page.
        /// </summary>
        internal int GetNamedDestinationPage(StringObjectBase name)
        {
            PdfDictionary names = catalog.GetNamesDictionary();
            PdfDictionary tree = names == null ? null : names.FindValue(DestsKey)?.Resolve() as PdfDictionary;
            // The visited set compares by reference, so a tree whose Kids lead back to an already
            // seen node stops there instead of recursing without end.
            PdfObject2 destination = FindInNameTree(tree, name.GetText(), new HashSet<object>(ReferenceEqualityComparer.Instance));
            PdfDictionary wrapper = destination as PdfDictionary;
            // A destination may be a dictionary whose /D entry holds the destination array.
            if (wrapper != null)
            {
                destination = wrapper.FindValue(DKey)?.Resolve();
            }
            PdfArray array = destination as PdfArray;
            // Only arrays whose first element is an indirect reference are mapped to a page. For
            // example, [5 0 R /Fit] gives the page of object 5, while an array starting with an
            // integer returns -1.
            if (array != null && array.Length > 0 && array[0].PdfObjectType == PdfObjectKind.Indirect)
            {
                // PageIndex is 0-based, so a page at index 2 returns 3.
                return indirectObjects[(IndirectReference)array[0]].GetPage().PageIndex + 1;
            }
            return -1;
        }

        private static PdfObject2 FindInNameTree(PdfDictionary node, string key, HashSet<object> visited)
        {
            // A node already in visited makes Add return false, which ends this branch.
            if (node == null || !visited.Add(node))
            {
                return null;
            }
            PdfArray pairs = node.FindValue(NamesKey)?.Resolve() as PdfArray;
            if (pairs != null)
            {
                // The Names array alternates key and value. The bound i + 1 < Length drops an
                // unpaired last key: with length 5, only the pairs at 0 and 2 are read.
                for (int i = 0; i + 1 < pairs.Length; i += 2)
                {
                    StringObjectBase entryKey = pairs[i].Resolve() as StringObjectBase;
                    // Keys are matched by exact text equality in a linear scan; /Limits is not
                    // used to skip nodes.
                    if (entryKey != null && entryKey.GetText() == key)
                    {
                        return pairs[i + 1].Resolve();
                    }
                }
            }
            PdfArray kids = node.FindValue(KidsKey)?.Resolve() as PdfArray;
            if (kids != null)
            {
                // Kids are searched depth-first in array order, and the first match in that order
                // is returned.
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfObject2 found = FindInNameTree(kids[i].Resolve() as PdfDictionary, key, visited);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Whether the file is a PDF package (portable collection) and of which kind.
    /// </summary>
    internal enum DocumentCollectionType
    {
        None,
        Package,
        AdobePortfolio
    }
}
