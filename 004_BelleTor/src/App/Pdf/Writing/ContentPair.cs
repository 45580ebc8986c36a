namespace App.Pdf.Writing
{
    /// <summary>
    /// A finished content segment together with the source it is written into.
    /// </summary>
    internal class ContentPair
    {
        internal ContentPair(StreamSource content, StreamSource target)
        {
            Content = content;
            Target = target;
        }

        internal StreamSource Content { get; }

        internal StreamSource Target { get; }
    }
}
