using System.Collections.Generic;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// What the HTML layout keeps per written document: one font object per font, and the page
    /// count of the current section.
    /// </summary>
    internal abstract partial class PdfWriter
    {
        private Dictionary<int, Layout.FontSet> htmlFontResourceTracker;

        /// <summary>
        /// The fonts of HTML text by font key: the first FontSet written for a key is used for
        /// every later run in that font, so the document holds each font once.
        /// </summary>
        internal Dictionary<int, Layout.FontSet> HtmlFontResourceTracker
        {
            get
            {
                if (htmlFontResourceTracker == null)
                {
                    htmlFontResourceTracker = new Dictionary<int, Layout.FontSet>();
                }
                return htmlFontResourceTracker;
            }
        }

        /// <summary>
        /// The number of pages of the current section; the document's page count when it has no
        /// sections.
        /// </summary>
        internal int GetSectionPageCount()
        {
            Graphics.BelleTor.PageSection section = CurrentSection;
            if (section == null)
            {
                return document.Pages.Count;
            }
            return section.TotalPages;
        }
    }
}
