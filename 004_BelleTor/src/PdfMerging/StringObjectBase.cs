using System;

namespace PdfMerging
{
    internal abstract class StringObjectBase : PdfObject2
    {
        internal override CodeFlags PdfObjectType
        {
            get
            {
                return CodeFlags.String;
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
