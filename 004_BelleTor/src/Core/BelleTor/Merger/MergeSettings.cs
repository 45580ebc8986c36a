using ImageCodecs;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// What is taken over from a source PDF when its pages are appended. Everything is taken by
    /// default; Resources maps the source's object numbers to the copies already written.
    /// </summary>
    internal class MergeSettings
    {
        internal MergeSettings(MergeDocument document)
        {
            Document = document;
        }

        internal MergeDocument Document { get; }

        public bool FormFields { get; set; } = true;

        public bool PageAnnotations { get; set; } = true;

        public bool LogicalStructure { get; set; } = true;

        public bool PageLevelJavaScript { get; set; } = true;

        public bool AllOtherData { get; set; } = true;

        internal ObjectIndex Resources { get; } = new ObjectIndex();
    }
}
