using System;
using System.Globalization;
using PdfMerging;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// What the incremental-update writer (App.Pdf.Writing.PdfDocumentWriter) asks of the opened
    /// document: its encryption level and its creation date.
    /// </summary>
    internal partial class MergeDocument
    {
        private static readonly int CreationDateKey = NameObjectBase.ComputeKey("CreationDate");

        private DateTime? creationDate;

        /// <summary>
        /// The encryption of the file as its security handler reads it; None when it is not
        /// encrypted.
        /// </summary>
        internal EncryptionAlgorithm SecurityInfo
        {
            get { return security == null ? EncryptionAlgorithm.None : security.GetAlgorithm(); }
        }

        /// <summary>
        /// The /CreationDate string of the file's info dictionary; null when there is none.
        /// </summary>
        internal StringObjectBase CreationDateString
        {
            get
            {
                PdfDictionary info = indirectObjects.Info == null ? null : indirectObjects.Info.Resolve() as PdfDictionary;
                PdfObject2 value = info == null ? null : info.FindValue(CreationDateKey);
                return value == null ? null : value.Resolve() as StringObjectBase;
            }
        }

        /// <summary>
        /// The creation date of the document an update is appended to: the info dictionary's
        /// /CreationDate, or, when the file gives none that can be read, the time of the first
        /// call, so that every date of one update agrees.
        /// </summary>
        internal DateTime GetCreationDate()
        {
            if (creationDate == null)
            {
                StringObjectBase text = CreationDateString;
                creationDate = (text == null ? null : ParseDate(text.GetText())) ?? DateTime.Now;
            }
            return creationDate.Value;
        }

        /// <summary>
        /// A PDF date string, D:YYYYMMDDHHmmSSOHH'mm' (everything after the year optional), as
        /// local time; null when it is not one.
        /// </summary>
        private static DateTime? ParseDate(string text)
        {
            if (text == null)
            {
                return null;
            }
            text = text.Trim();
            if (text.StartsWith("D:", StringComparison.Ordinal))
            {
                text = text.Substring(2);
            }
            int[] parts = { 0, 1, 1, 0, 0, 0 };
            int[] widths = { 4, 2, 2, 2, 2, 2 };
            int position = 0;
            for (int i = 0; i < parts.Length && position + widths[i] <= text.Length && char.IsDigit(text[position]); i++)
            {
                if (!int.TryParse(text.Substring(position, widths[i]), NumberStyles.None, CultureInfo.InvariantCulture, out parts[i]))
                {
                    return null;
                }
                position += widths[i];
            }
            if (position < 4)
            {
                return null;
            }
            try
            {
                DateTime value = new DateTime(parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]);
                if (position >= text.Length || text[position] == 'Z' && position + 1 == text.Length)
                {
                    return position < text.Length ? DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime() : value;
                }
                char sign = text[position];
                if (sign != '+' && sign != '-' && sign != 'Z')
                {
                    return value;
                }
                string[] offset = text.Substring(position + 1).Split(new[] { '\'' }, StringSplitOptions.RemoveEmptyEntries);
                int hours = offset.Length > 0 ? int.Parse(offset[0], CultureInfo.InvariantCulture) : 0;
                int minutes = offset.Length > 1 ? int.Parse(offset[1], CultureInfo.InvariantCulture) : 0;
                TimeSpan shift = new TimeSpan(hours, minutes, 0);
                DateTime utc = sign == '-' ? value + shift : value - shift;
                return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
