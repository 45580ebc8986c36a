namespace Linearization
{
    /// <summary>
    /// A content segment whose bytes are encrypted with the key of the object that holds it; the
    /// writer hands each such segment its object number once numbers are final.
    /// </summary>
    internal interface IEncryptableSegment
    {
        void SetEncryption(PdfDocumentWriter writer, int objectNumber);
    }
}
