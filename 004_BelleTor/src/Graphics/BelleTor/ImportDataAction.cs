/*
 * Writes an import-data action as a dictionary placed inline in whatever the writer is currently
 * emitting, not as its own object. The file entry and its license requirement appear only when a
 * file path was given. The action type follows, and any chained action is drawn nested inside the
 * same dictionary.
 */
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
  class ImportDataAction : Graphics.BelleTor.PdfAction
  {
    // Fields
    private static byte fileKey = 70;
    private static byte[] importDataName = new byte[] { 73, 109, 112, 111, 114, 116, 68, 97, 116, 97 };

    // Methods
    public ImportDataAction()
    {
    }

    public ImportDataAction(string filePath)
    {
        this.filePath = filePath;
    }

    public override void  Draw(PdfWriter writer)
    {
        writer.WriteDictionaryOpen();
        if (this.filePath != null)
        {
            writer.Document.RequireLicense(3);
            writer.WriteName(fileKey);
            writer.WriteReferenceUnique(new Units.FileSpecification(this.filePath));
        }
        writer.WriteName(PdfObject.ActionTypeKey);
        writer.WriteName(importDataName);
        if (this.NextAction != null)
        {
            writer.WriteName(PdfObject.NextKey);
            this.NextAction.Draw(writer);
        }
        writer.WriteDictionaryClose();
    }
    #region Fields

    private string filePath;

    #endregion
  }
}
