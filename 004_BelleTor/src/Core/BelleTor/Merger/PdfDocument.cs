using Graphics.BelleTor;
using PdfMerging;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// An output document that pages of existing PDF files are appended to. Each appended page is
    /// copied as it stands (a PageMerger wrapping the source page); the catalog entries a source
    /// hands on (DocumentCatalog.Apply...) are kept here.
    /// </summary>
    internal class PdfDocument : PdfResources
    {
        private PdfArray fileIds;

        /// <summary>
        /// Appends every page of a PDF file; a file that is not a readable PDF throws
        /// MergeException.
        /// </summary>
        public void Append(string filePath)
        {
            Append(new MergeDocument(filePath));
        }

        public void Append(MergeDocument document)
        {
            Append(document, 1, document.Pages.Count);
        }

        /// <summary>
        /// Appends pageCount pages starting at the 1-based startPage.
        /// </summary>
        public void Append(MergeDocument document, int startPage, int pageCount)
        {
            if (startPage < 1 || pageCount < 0 || startPage + pageCount - 1 > document.Pages.Count)
            {
                throw new MergeException("Invalid page range.");
            }
            MergeSettings settings = new MergeSettings(this);
            for (int i = startPage; i < startPage + pageCount; i++)
            {
                Pages.Add(new PageMerger(document.GetPage(i), settings));
            }
            // The source form's appearance and signature flags and calculation order carry over.
            if (settings.FormFields && document.Form != null)
            {
                document.Form.ApplyFormSettings(this, settings.Resources, false);
            }
        }

        internal OptionalContentProperties OCProperties { get; } = new OptionalContentProperties();

        internal ImportedDictionary JavaScripts { get; } = new ImportedDictionary();

        internal ImportedDictionary EmbeddedFiles { get; } = new ImportedDictionary();

        internal ImportedDictionary ViewerPreferences { get; } = new ImportedDictionary();

        internal PdfDictionary RootDictionary { get; set; }

        internal PdfDictionary RootNamesDictionary { get; set; }

        public string Language { get; set; }

        public PageLayoutMode InitialPageLayout { get; set; }

        public PageModeOption InitialPageMode { get; set; }

        internal bool HasPageLayout { get; set; } = true;

        internal PdfObject2 OpenAction { get; set; }

        internal IndirectReference Metadata { get; set; }

        internal StringObjectBase FirstFileIdentifier { get; private set; }

        internal StringObjectBase SecondFileIdentifier { get; private set; }

        /// <summary>
        /// The file identifiers of a source, with its /ID array.
        /// </summary>
        internal void SetFileIdentifiers(StringObjectBase first, StringObjectBase second, PdfArray ids)
        {
            FirstFileIdentifier = first;
            SecondFileIdentifier = second;
            fileIds = ids;
        }
    }

    /// <summary>
    /// Combines existing PDF files into one document (Append each file, add outlines and page-label
    /// sections, then Draw).
    /// </summary>
    internal class PDFCombiner : PdfDocument
    {
        public PDFCombiner()
        {
        }
    }

    /// <summary>
    /// A document made of a range of pages of an open PDF, for writing single pages or page ranges.
    /// </summary>
    internal class PageDocument : PdfDocument
    {
        public PageDocument(MergeDocument document, int startPage, int pageCount)
        {
            Append(document, startPage, pageCount);
        }
    }
}
