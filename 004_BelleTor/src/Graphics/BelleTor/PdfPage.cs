using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using BelleTor.PageElements;

namespace Graphics.BelleTor
{
    /// <summary>
    /// What a content writer knows of the page it draws on (writer.Page): geometry, rotation,
    /// structure key and, for a copied page, its source page.
    /// </summary>
    internal abstract class Page
    {
        private readonly PageDimensions dimensions;
        private int rotate;
        private int structParent = -1;

        protected Page(PageDimensions dimensions)
        {
            this.dimensions = dimensions;
        }

        public PageDimensions Dimensions
        {
            get { return dimensions; }
        }

        public int Rotate
        {
            get { return rotate; }
            set { rotate = value; }
        }

        /// <summary>
        /// The rotation the page had before Rotate was changed for drawing; 0 for a new page.
        /// </summary>
        internal int OriginalRotate { get; set; }

        internal int StructParent
        {
            get { return structParent; }
            set { structParent = value; }
        }

        /// <summary>
        /// The page of an existing PDF this page copies, or null for a new page.
        /// </summary>
        internal virtual ConditionalPdfPage PdfPage
        {
            get { return null; }
        }

        /// <summary>
        /// Whether content drawn on this page is tagged; only a copied page that is taggable says so.
        /// </summary>
        internal virtual bool IsPageTaggable
        {
            get { return false; }
        }
    }

    /// <summary>
    /// A page of the output document. Draw writes the page object; the page's own entries
    /// (contents, resources, annotations) come from WritePageEntries, which subclasses such as
    /// PageMerger (a page copied from another PDF) replace.
    /// </summary>
    internal class PdfPage : Page
    {
        internal static readonly byte[] PageName = Name("Page");
        internal static readonly byte[] ParentName = Name("Parent");
        internal static readonly byte[] RotateName = Name("Rotate");
        internal static readonly byte[] ContentsName = Name("Contents");
        internal static readonly byte[] ContentsKey = ContentsName;
        internal static readonly byte[] AnnotsName = Name("Annots");
        internal static readonly byte[] AnnotsKey = AnnotsName;
        internal static readonly byte[] StructParentsName = Name("StructParents");
        internal static readonly byte[] StructParentsKey = StructParentsName;
        internal static readonly byte[] TabsName = Name("Tabs");

        private readonly ElementCollection elements = new ElementCollection();
        private bool applyDocumentTemplate = true;
        private bool applySectionTemplate = true;

        public PdfPage(PageDimensions dimensions) : base(dimensions)
        {
        }

        private static byte[] Name(string name)
        {
            return System.Text.Encoding.ASCII.GetBytes(name);
        }

        public ElementCollection Elements
        {
            get { return elements; }
        }

        public bool ApplyDocumentTemplate
        {
            get { return applyDocumentTemplate; }
            set { applyDocumentTemplate = value; }
        }

        public bool ApplySectionTemplate
        {
            get { return applySectionTemplate; }
            set { applySectionTemplate = value; }
        }

        /// <summary>
        /// Object number the writer gave this page.
        /// </summary>
        internal int PageObjectNumber { get; set; }

        /// <summary>
        /// Writes the page object. parentObjectNumber is the page-tree node holding the page,
        /// pageIndex the 1-based position and pageNumber the number within its section.
        /// </summary>
        internal void Draw(PdfWriter writer, int parentObjectNumber, int pageIndex, int pageNumber)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(PdfObjectBase.TypeKey);
            writer.WriteName(PageName);
            writer.WriteName(ParentName);
            writer.WriteReference(parentObjectNumber);
            Dimensions.Draw(writer);
            if (Rotate != 0)
            {
                writer.WriteName(RotateName);
                writer.WriteNumber(Rotate);
            }
            WritePage(writer, pageNumber, writer.Document.Pages.Count);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        internal virtual void WritePage(PdfWriter writer, int pageNumber, int pageCount)
        {
            WritePageEntries(writer, pageNumber, pageCount);
        }

        internal virtual void WritePageEntries(PdfWriter writer, int pageIndex, int pageCount)
        {
            DrawPage(writer, pageIndex, pageCount);
        }

        /// <summary>
        /// Draws the page's elements into one content stream and writes /Contents and /Resources.
        /// An unlicensed feature makes the page a trial page, which gets the trial watermark.
        /// </summary>
        internal virtual void DrawPage(PdfWriter writer, int pageNumber, int pageTotal)
        {
            // The page takes the document's next StructParents key before its tagged content is
            // drawn; the counter is advanced once the key is written below.
            if (writer.Document.StructureTreeRoot != null)
            {
                StructParent = writer.Document.StructParentCount;
                writer.Document.StructureTreeRoot.AddParentTreeEntry(StructParent, writer.GetObjectNumber());
            }
            ContentStream resources = new ContentStream();
            ContentWriter contentWriter = new ContentWriter(this, resources, writer, writer.ContentBuffer, pageNumber, pageTotal);
            BeginPage(contentWriter);
            DrawPageContent(contentWriter);
            writer.Document.RequireLicense(contentWriter.RequiredLicenseLevel);
            if (writer.Document.IsTrial())
            {
                contentWriter.WriteTrialWatermark();
            }
            FinishPage(contentWriter);
            writer.WriteName(ContentsName);
            writer.WriteReferenceUnique(contentWriter);
            resources.Draw(writer);
            if (contentWriter.PageGroup != null)
            {
                contentWriter.PageGroup.Draw(writer);
            }
            // The annotations the elements added while drawing (form fields, 3D models, links).
            if (contentWriter.Annotations.Count > 0)
            {
                writer.WriteName(AnnotsName);
                writer.WriteArrayOpen();
                contentWriter.Annotations.WriteReferences(writer);
                writer.WriteArrayClose();
            }
            if (contentWriter.IsStructParentsRequired || writer.Document.Tag != null)
            {
                writer.Document.StructParentCount = StructParent + 1;
                writer.WriteName(StructParentsName);
                writer.WriteNumber(StructParent);
            }
        }

        internal virtual void BeginPage(ContentWriter writer)
        {
            DrawBackground(writer);
        }

        internal virtual void DrawBackground(ContentWriter writer)
        {
        }

        internal virtual void DrawPageContent(ContentWriter writer)
        {
            elements.Draw(writer);
            DrawForeground(writer);
        }

        internal virtual void DrawForeground(ContentWriter writer)
        {
        }

        internal virtual void FinishPage(ContentWriter writer)
        {
            writer.Finish();
        }

        internal virtual bool HasContent(PdfWriter writer, int pageIndex)
        {
            return elements.Count > 0;
        }

        internal virtual void PrepareSignature(ContentWriter writer)
        {
        }

        internal virtual void ApplyTemplate(object part)
        {
        }
    }
}
