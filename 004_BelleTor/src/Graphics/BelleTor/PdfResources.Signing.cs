namespace Graphics.BelleTor
{
    internal partial class PdfResources
    {
        /// <summary>
        /// The DocMDP permission of a certifying signature; 0 (none) for an approval signature.
        /// </summary>
        internal DocumentPermission CertifyingPermission { get; set; }
    }
}
