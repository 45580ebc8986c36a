/*
 * Wraps one PDF object as a link action whose Draw writes the fixed DestKey name and then that
 * object, so the output is one key followed by its value.
 */
namespace Core.BelleTor.Merger
{
    internal class DestinationEntry : LinkAction
    {
        private PdfMerging.PdfObject2 destination;
        private static byte[] DestKey = { 0x44, 0x65, 0x73, 0x74 };
        private DestinationEntry() { }
        internal DestinationEntry(PdfMerging.PdfObject2 pdfObject) {
            destination = pdfObject;
            Identifier = 237062808;
        }
        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteName(DestKey);
            destination.WriteTo(writer);
        }
    }
}
