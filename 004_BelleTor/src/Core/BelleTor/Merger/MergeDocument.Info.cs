using PdfMerging;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// The entries of the document information dictionary (/Info) of the opened file, which an
    /// incremental update (SignableDocument) writes again.
    /// </summary>
    internal partial class MergeDocument
    {
        /// <summary>
        /// The text of an /Info entry; null when the file has no info dictionary or no such entry.
        /// </summary>
        private string GetInfoText(string key)
        {
            PdfDictionary info = indirectObjects.Info == null ? null : indirectObjects.Info.Resolve() as PdfDictionary;
            PdfObject2 value = info == null ? null : info.FindValue(NameObjectBase.ComputeKey(key));
            StringObjectBase text = value == null ? null : value.Resolve() as StringObjectBase;
            return text == null ? null : text.GetText();
        }

        internal string Author
        {
            get { return GetInfoText("Author"); }
        }

        internal string Creator
        {
            get { return GetInfoText("Creator"); }
        }

        internal string Keywords
        {
            get { return GetInfoText("Keywords"); }
        }

        internal string Subject
        {
            get { return GetInfoText("Subject"); }
        }

        internal string Title
        {
            get { return GetInfoText("Title"); }
        }
    }
}
