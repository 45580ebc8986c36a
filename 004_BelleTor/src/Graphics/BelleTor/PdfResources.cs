using System;
using System.IO;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
    /// <summary>
    /// Format of the written file.
    /// </summary>
    internal enum PdfFormat
    {
        Default,
        Linearized
    }

    /// <summary>
    /// Which parts of the output are optimized.
    /// </summary>
    internal class OptimizationOptions
    {
        public bool Images { get; set; }

        public bool Fonts { get; set; }
    }

    /// <summary>
    /// The output document (the callers name it PdfResources, OutputDocument or writer.Document):
    /// its pages, outlines, page-label sections, security, version and licence level, and the
    /// catalog and info objects the writer asks it to draw.
    /// </summary>
    internal partial class PdfResources
    {
        private static readonly byte[] CatalogName = Name("Catalog");
        private static readonly byte[] PagesKey = Name("Pages");
        private static readonly byte[] OutlinesKey = Name("Outlines");
        private static readonly byte[] PageModeKey = Name("PageMode");
        private static readonly byte[] UseOutlinesName = Name("UseOutlines");
        private static readonly byte[] StructTreeRootKey = Name("StructTreeRoot");
        private static readonly byte[] FirstKey = Name("First");
        private static readonly byte[] LastKey = Name("Last");
        private static readonly byte[] CountKey = Name("Count");
        private static readonly byte[] TitleKey = Name("Title");
        private static readonly byte[] AuthorKey = Name("Author");
        private static readonly byte[] SubjectKey = Name("Subject");
        private static readonly byte[] KeywordsKey = Name("Keywords");
        private static readonly byte[] CreatorKey = Name("Creator");
        private static readonly byte[] ProducerKey = Name("Producer");
        private static readonly byte[] CreationDateKey = Name("CreationDate");

        private readonly PageCollection pages = new PageCollection();
        private readonly OutlineCollection outlines = new OutlineCollection();
        private readonly PageSections sections;
        private SecuritySettings security;
        private PdfVersion pdfVersion = PdfVersion.v1_7;
        private PdfFormat pdfFormat = PdfFormat.Default;
        private int requiredLicenseLevel;

        public PdfResources()
        {
            sections = new PageSections(this);
        }

        private static byte[] Name(string name)
        {
            return System.Text.Encoding.ASCII.GetBytes(name);
        }

        public PageCollection Pages
        {
            get { return pages; }
        }

        public OutlineCollection Outlines
        {
            get { return outlines; }
        }

        public PageSections Sections
        {
            get { return sections; }
        }

        public SecuritySettings Security
        {
            get { return security; }
            set { security = value; }
        }

        public PdfVersion PdfVersion
        {
            get { return pdfVersion; }
            set { pdfVersion = value; }
        }

        public PdfFormat PdfFormat
        {
            get { return pdfFormat; }
            set { pdfFormat = value; }
        }

        public PdfAConformance? PDFAStandard { get; set; }

        public string Title { get; set; }

        public string Author { get; set; }

        public string Subject { get; set; }

        public string Keywords { get; set; }

        public string Creator { get; set; }

        public string Producer { get; set; }

        /// <summary>
        /// The producer written when a document gives none: the library's assembly name.
        /// </summary>
        internal static string ProducerName
        {
            get { return typeof(PdfResources).Assembly.GetName().Name; }
        }

        public DateTime CreationDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Image and font optimization of the output; null leaves both off.
        /// </summary>
        internal OptimizationOptions Optimization { get; set; }

        /// <summary>
        /// The document's form: its fields and how fields are output (flattened, removed, kept).
        /// </summary>
        internal global::BelleTor.Forms.Form Form
        {
            get { return form ?? (form = new global::BelleTor.Forms.Form(this)); }
            set { form = value; }
        }

        private global::BelleTor.Forms.Form form;

        internal global::BelleTor.Forms.Form GetFormSettings()
        {
            return Form;
        }

        /// <summary>
        /// The structure tree of a tagged document; null for an untagged one.
        /// </summary>
        internal Units.StructureTree StructureTreeRoot { get; set; }

        /// <summary>
        /// Elements drawn on every page: the template behind the page content and the stamp
        /// template in front of it.
        /// </summary>
        public PageElementContainer Template { get; set; }

        public PageElementContainer StampTemplate { get; set; }

        /// <summary>
        /// Set when the document is signed while it is written.
        /// </summary>
        internal Units.SignatureRequest SigningCertificateInformation { get; set; }

        internal int StructParentCount { get; set; }

        internal bool IsMarked { get; set; }

        internal bool HasSuspects { get; set; }

        internal bool HasMarkInfo { get; set; }

        // Licence level: each feature that needs a licence adds its bits; the licence store then
        // decides whether the document is drawn as licensed or as a trial.

        internal int RequiredLicenseLevel
        {
            get { return requiredLicenseLevel; }
        }

        internal void RequireLicense(int level)
        {
            requiredLicenseLevel |= level;
        }

        /// <summary>
        /// True when a feature that needs a licence is used and the licence store does not grant
        /// it; the library then draws its trial marking.
        /// </summary>
        internal bool IsTrial()
        {
            return requiredLicenseLevel != 0 && !bn.LicenseInfo.IsLicensed(requiredLicenseLevel);
        }

        internal bool HasLicenseRestriction()
        {
            return IsTrial();
        }

        /// <summary>
        /// PageMerger's test for whether a copied page must be rewritten with the trial marking
        /// (its branches mirror the licence-restriction branches of the other page writers).
        /// </summary>
        internal bool HasSecurity()
        {
            return HasLicenseRestriction();
        }

        public void Draw(string filePath)
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Draw(stream);
            }
        }

        /// <summary>
        /// Writes the document. The library's serializer writes linearized output; the other
        /// format is written by the same writer.
        /// </summary>
        public virtual void Draw(Stream stream)
        {
            if (pages.Count == 0)
            {
                throw new EmptyDocumentException("Document has no pages.");
            }
            new Linearization.PdfDocumentWriter(stream, this).Draw();
        }

        /// <summary>
        /// The document information dictionary, as its own object.
        /// </summary>
        internal void DrawInfo(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            WriteInfoText(writer, TitleKey, Title);
            WriteInfoText(writer, AuthorKey, Author);
            WriteInfoText(writer, SubjectKey, Subject);
            WriteInfoText(writer, KeywordsKey, Keywords);
            WriteInfoText(writer, CreatorKey, Creator);
            WriteInfoText(writer, ProducerKey, Producer);
            writer.WriteName(CreationDateKey);
            writer.WriteText("D:" + CreationDate.ToString("yyyyMMddHHmmss"));
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        private static void WriteInfoText(PdfWriter writer, byte[] key, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                writer.WriteName(key);
                writer.WriteText(value);
            }
        }

        /// <summary>
        /// The catalog. The outline root and the outlines are one resource of the writer (drawn
        /// with the other resources): the root takes its number, the outlines the numbers after
        /// it in tree order.
        /// </summary>
        internal void DrawCatalog(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(PdfObjectBase.TypeKey);
            writer.WriteName(CatalogName);
            writer.WriteName(PagesKey);
            writer.WriteReference(writer.PagesObjectNumber);
            if (outlines.Count > 0)
            {
                writer.WriteName(OutlinesKey);
                writer.WriteReference(new OutlineTree(outlines));
                writer.WriteName(PageModeKey);
                writer.WriteName(UseOutlinesName);
            }
            sections.WritePageLabels(writer);
            if (StructureTreeRoot != null)
            {
                writer.WriteName(StructTreeRootKey);
                writer.WriteReference(StructureTreeRoot);
            }
            if (form != null && form.Fields.Count > 0 && form.Output == global::BelleTor.Forms.DocumentOutputMode.Retain)
            {
                writer.WriteName("AcroForm");
                form.WriteDictionary(writer);
            }
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        /// <summary>
        /// The outline root (/Type /Outlines) followed by every outline, as one block of objects.
        /// </summary>
        private class OutlineTree : PdfObjectBase
        {
            private readonly OutlineCollection outlines;

            internal OutlineTree(OutlineCollection outlines)
            {
                this.outlines = outlines;
            }

            public override int RequiredPdfObjects
            {
                get { return 1 + outlines.CountObjects(); }
            }

            public override void Draw(PdfWriter writer)
            {
                int next = writer.WriteBeginObject();
                outlines.AssignObjectNumbers(ref next);
                writer.WriteDictionaryOpen();
                writer.WriteName(PdfObjectBase.TypeKey);
                writer.WriteName(OutlinesKey);
                writer.WriteName(FirstKey);
                writer.WriteReference(outlines[0].ObjectNumber);
                writer.WriteName(LastKey);
                writer.WriteReference(outlines[outlines.Count - 1].ObjectNumber);
                // The open outlines at all levels: every top-level one and the visible descendants
                // of the expanded ones.
                int open = 0;
                foreach (Outline outline in outlines)
                {
                    open += 1 + (outline.Expanded ? outline.VisibleCount() : 0);
                }
                writer.WriteName(CountKey);
                writer.WriteNumber(open);
                writer.WriteDictionaryClose();
                writer.WriteEndObject();
                outlines.WriteItems(writer);
            }
        }
    }
}
