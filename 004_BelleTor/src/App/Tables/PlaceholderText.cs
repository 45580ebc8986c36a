using System.Globalization;
using Graphics.BelleTor;

namespace App.Tables
{
    /// <summary>
    /// A page-number placeholder of HTML text, such as %%CP%%: replaced when the page is drawn by
    /// the current page number (CP), the document's page count (TP), the page number within the
    /// section (SP) or the section's page count (ST). Text that is not a known placeholder is kept
    /// as it is.
    /// </summary>
    internal class PlaceholderText
    {
        private readonly string token;

        /// <summary>
        /// text from start holds the placeholder with its %% delimiters; numbers are written in
        /// decimal, the style ' ' the HTML text passes.
        /// </summary>
        internal PlaceholderText(char[] text, int start, char style)
        {
            string marker = new string(text, start, text.Length - start);
            if (marker.Length >= 4 && marker.StartsWith("%%") && marker.EndsWith("%%"))
            {
                token = marker.Substring(2, marker.Length - 4).Trim().ToUpperInvariant();
            }
            else
            {
                token = marker;
            }
        }

        /// <summary>
        /// Whether the text needs the page count of the section.
        /// </summary>
        internal bool UsesSectionTotals
        {
            get { return token == "ST"; }
        }

        /// <summary>
        /// The text for a page; length receives its length.
        /// </summary>
        internal char[] GetText(PageSection section, ref int length, int pageNumber, int pageCount, int sectionPageNumber)
        {
            return GetText(section, ref length, pageNumber, pageCount, sectionPageNumber, section != null ? section.TotalPages : pageCount);
        }

        internal char[] GetText(PageSection section, ref int length, int pageNumber, int pageCount, int sectionPageNumber, int sectionPageCount)
        {
            string text;
            switch (token)
            {
                case "CP":
                    text = FormatNumber(pageNumber);
                    break;
                case "TP":
                    text = FormatNumber(pageCount);
                    break;
                case "SP":
                    text = FormatNumber(sectionPageNumber);
                    break;
                case "ST":
                    text = FormatNumber(sectionPageCount);
                    break;
                default:
                    text = "%%" + token + "%%";
                    break;
            }
            length = text.Length;
            return text.ToCharArray();
        }

        private string FormatNumber(int number)
        {
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
