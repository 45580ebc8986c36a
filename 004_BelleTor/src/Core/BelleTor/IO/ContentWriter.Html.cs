namespace Core.BelleTor.IO
{
    /// <summary>
    /// Page numbering by section, for the page-number placeholders of HTML text.
    /// </summary>
    internal partial class ContentWriter
    {
        /// <summary>
        /// The number of this page within its section (counted from the section's starting
        /// number); the page number when the document has no sections.
        /// </summary>
        internal int SectionPageNumber
        {
            get
            {
                Graphics.BelleTor.PageSection section = DocumentWriter.CurrentSection;
                if (section == null)
                {
                    return PageNumber;
                }
                return PageNumber - 1 - section.PageIndex + section.StartingPageNumber;
            }
        }
    }
}
