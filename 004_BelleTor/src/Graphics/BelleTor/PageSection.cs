using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
    /// <summary>
    /// A run of pages that share a page-label style, prefix and starting number; written as one
    /// entry of the catalog's /PageLabels number tree.
    /// </summary>
    internal class PageSection
    {
        private int pageIndex;
        private SectionNumberStyle numberingStyle = SectionNumberStyle.Numeric;
        private string prefix = string.Empty;
        private int startingPageNumber = 1;
        private int totalPages;
        private PageElementContainer template;

        /// <summary>
        /// The default section that holds the pages added before the first section began.
        /// </summary>
        internal PageSection()
        {
        }

        internal PageSection(int pageIndex, SectionNumberStyle numberingStyle, string prefix, PageElementContainer template)
        {
            this.pageIndex = pageIndex;
            this.numberingStyle = numberingStyle;
            this.prefix = prefix ?? string.Empty;
            this.template = template;
        }

        internal PageSection(int pageIndex, SectionNumberStyle numberingStyle, string prefix, int startingPageNumber)
            : this(pageIndex, numberingStyle, prefix, (PageElementContainer)null)
        {
            this.startingPageNumber = startingPageNumber;
        }

        public string Prefix
        {
            get { return prefix; }
            set { prefix = value ?? string.Empty; }
        }

        public SectionNumberStyle NumberingStyle
        {
            get { return numberingStyle; }
            set { numberingStyle = value; }
        }

        public int StartingPageNumber
        {
            get { return startingPageNumber; }
            set { startingPageNumber = value; }
        }

        public PageElementContainer Template
        {
            get { return template; }
            set { template = value; }
        }

        /// <summary>
        /// Elements stamped over the section's pages, as the document's StampTemplate is over all
        /// pages.
        /// </summary>
        public PageElementContainer StampTemplate { get; set; }

        internal int PageIndex
        {
            get { return pageIndex; }
        }

        internal int TotalPages
        {
            get { return totalPages; }
            set { totalPages = value; }
        }

        private static readonly byte[] StyleKey = { (byte)'S' };
        private static readonly byte[] PrefixKey = { (byte)'P' };
        private static readonly byte[] StartKey = { (byte)'S', (byte)'t' };

        /// <summary>
        /// Writes "index &lt;&lt; /S style /P (prefix) /St start &gt;&gt;"; a section without a style
        /// writes no /S, so its pages are labelled by the prefix alone.
        /// </summary>
        internal void Draw(PdfWriter writer)
        {
            writer.WriteNumber(pageIndex);
            writer.WriteDictionaryOpen();
            byte style = StyleCode(numberingStyle);
            if (style != 0)
            {
                writer.WriteName(StyleKey);
                writer.WriteName(style);
            }
            if (prefix.Length > 0)
            {
                writer.WriteName(PrefixKey);
                writer.WriteText(prefix);
            }
            if (startingPageNumber != 1)
            {
                writer.WriteName(StartKey);
                writer.WriteNumber(startingPageNumber);
            }
            writer.WriteDictionaryClose();
        }

        private static byte StyleCode(SectionNumberStyle style)
        {
            switch (style)
            {
                case SectionNumberStyle.Numeric: return (byte)'D';
                case SectionNumberStyle.RomanUpperCase: return (byte)'R';
                case SectionNumberStyle.RomanLowerCase: return (byte)'r';
                case SectionNumberStyle.AlphabeticUpperCase: return (byte)'A';
                case SectionNumberStyle.AlphabeticLowerCase: return (byte)'a';
                default: return 0;
            }
        }
    }
}
