/*
 * Copies a byte range straight from a parsed source file into the output as an encrypted stream,
 * between two shared marker arrays. The constructor remembers the parser's current offset and
 * WriteTo seeks back to it, so the parser may move elsewhere in between. SetEncryption must run
 * before WriteTo or Length.
 */
using Core.BelleTor.IO;
using System.IO;
using Pdf.Parsing;
using App.Pdf.Writing;

namespace Linearization
{
    internal class FileStreamSegment : ContentSegment, IEncryptableSegment
    {
        private PdfStreamParser parser;
        private long offset;
        private int length;
        private int objectNumber = -1;
        private Rc4Encryption encrypter;

        internal FileStreamSegment(PdfStreamParser parser, int length)
        {
            this.parser = parser;
            this.offset = parser.CurrentOffset;
            this.length = length;
        }

        void IEncryptableSegment.SetEncryption(PdfDocumentWriter writer, int objectNumber)
        {
            this.encrypter = writer.Encrypter;
            this.objectNumber = objectNumber;
        }

        internal override void WriteTo(Stream stream)
        {
            stream.Write(StreamMarkers.StreamKeyword, 0, StreamMarkers.StreamKeyword.Length);
            this.encrypter.Reset(this.objectNumber);
            this.parser.Seek(this.offset);
            this.parser.CopyEncryptedTo(stream, this.length, this.encrypter);
            stream.Write(StreamMarkers.EndStreamKeyword, 0, StreamMarkers.EndStreamKeyword.Length);
        }

        internal override int Length
        {
            get
            {
                if (this.encrypter.Encryption == EncryptionMethod.AESV2)
                {
                    // Same arithmetic as in EncryptableStreamSegment: length 32 gives 32 + 16 + 16
                    // + 17 = 81, and the full extra block comes from 32 % 16 being 0.
                    return this.length + 16 + (16 - this.length % 16) + 17;
                }
                return this.length + 17;
            }
        }
    }
}
