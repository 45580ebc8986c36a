/*
 * Writes a file path as an indirect Filespec dictionary, putting the same path in both the F and
 * UF entries.
 */
namespace Units
{
    internal class FileSpecification : Graphics.BelleTor.PdfObjectBase
    {
        byte[] FName = new byte[] { 0x46 }; // "F"
        byte[] UFName = new byte[] { 0x55, 0x46 }; // "UF"
        static byte[] FilespecName = new byte[] { 0x46, 0x69, 0x6C, 0x65, 0x73, 0x70, 0x65, 0x63 }; // "Filespec"
        string filePath = "";

        internal FileSpecification (string fp) {
            this.filePath = fp;
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer) {

            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeText);
            writer.WriteName(FilespecName);
            // No conversion is made here; F and UF get the path exactly as passed to the
            // constructor.
            writer.WriteName(FName);
            writer.WriteText(this.filePath);
            writer.WriteName(UFName);
            writer.WriteText(this.filePath);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
    }

}
