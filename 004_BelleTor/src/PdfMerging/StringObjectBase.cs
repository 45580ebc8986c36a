/*
 * Base for PDF string objects. It fixes the kind as String and declares access to decoded text, to
 * decrypted and undecrypted bytes, and to the token's length and start offset in the source.
 */
using System;

namespace PdfMerging
{
    internal abstract class StringObjectBase : PdfObject2
    {
        internal override PdfObjectKind PdfObjectType
        {
            get
            {
                return PdfObjectKind.String;
            }
        }

        internal abstract string GetText();

        internal abstract byte[] GetRawBytes();

        internal abstract byte[] GetUndecryptedBytes();

        internal abstract int Length { get; }

        internal abstract int StartOffset { get; }

        internal abstract long LastEofPosition { get; }
    }
}
